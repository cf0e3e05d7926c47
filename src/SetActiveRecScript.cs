/*
 * Reactivates this object and all its children whenever PlayerMain raises OnGameRestart, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class SetActiveRecScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		PlayerMain.OnGameRestart += new PlayerMain.PlayerEventHandler(SetAllActive);
	}
	
	void OnDestroy () {
		PlayerMain.OnGameRestart -= new PlayerMain.PlayerEventHandler(SetAllActive);
	}
	
	
	void SetAllActive()
	{
		gameObject.SetActiveRecursively(true);
	}
	
}
