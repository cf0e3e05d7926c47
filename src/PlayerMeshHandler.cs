/*
 * Blinks the attached skinned mesh off and on when PlayerMain reports damage, raising
 * StartInvunerability before the blinks and EndInvuberability after them.
 */
using UnityEngine;
using System.Collections;

public class PlayerMeshHandler : MonoBehaviour {
	
	public delegate void PlayerMeshHandlerEvents();
	
	public static event PlayerMeshHandlerEvents StartInvunerability;
	public static event PlayerMeshHandlerEvents EndInvuberability;
	// Use this for initialization
	void Start () {
		PlayerMain.OnTakenDamage += new PlayerMain.PlayerEventHandler(TakenDamage);

	}
	
	void OnDestroy () {
		PlayerMain.OnTakenDamage -= new PlayerMain.PlayerEventHandler(TakenDamage);
	}
	
	void TakenDamage()
	{
		// A hit during a blink starts a second, overlapping coroutine.
		StartCoroutine("RenderOnOfLoop");
	}
	IEnumerator RenderOnOfLoop()
	{
		if(StartInvunerability != null)
		{
			StartInvunerability();
		}
		
		// Three passes of 0.1 s hidden then 0.1 s shown make the blink about 0.6 s long.
		for(int i =0; i < 3;i++)
		{
			GetComponent<SkinnedMeshRenderer>().enabled = false;
			yield return new WaitForSeconds(0.1f);
			GetComponent<SkinnedMeshRenderer>().enabled = true;
			yield return new WaitForSeconds(0.1f);
			
		}
		
		if(EndInvuberability != null)
		{
			EndInvuberability();
		}
	}
}
