/*
 * Copies the player's lane changes as soon as MovementCube raises them. A left event moves this
 * object up by distance and a right event moves it down, then its own matching event is raised for
 * SlowMirrorEnemy. posCounter starts at 1, and the checks keep it within 0..2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowMirrorEnemyMC : MonoBehaviour
{
    private int posCounter = 1;
    public delegate void SlowMirrorEnemyMCEventHandler();
    public static event SlowMirrorEnemyMCEventHandler OnMoveLeft;
    public static event SlowMirrorEnemyMCEventHandler OnMoveRight;
    /// <summary>
    /// Vertical step in world units; SetDistance changes it for later moves.
    /// </summary>
    private int distance = 3;

    void Start()
    {
        MovementCube.OnMoveLeft += MoveLeft;
        MovementCube.OnMoveRight += MoveRight; 
    }

    void OnDestroy()
    {
        MovementCube.OnMoveLeft -= MoveLeft;
        MovementCube.OnMoveRight -= MoveRight;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void MoveLeft()
    {
        // A left move is allowed only from lane 1 or 2, so posCounter never falls below 0.
        if (posCounter >= 1)
        {
            transform.Translate(new Vector3(0, distance, 0), Space.World);
            posCounter -= 1;
            if (OnMoveLeft != null)
                OnMoveLeft();
        }
    }

    void MoveRight()
    {
        if (posCounter <= 1)
        {
            transform.Translate(new Vector3(0, -distance, 0), Space.World);
            posCounter += 1;
            if(OnMoveRight != null)
                OnMoveRight();
        }
    }

    void SetDistance(int Distance)
    {
        distance = Distance;
    }

    /// <summary>
    /// Delayed variant: it waits 0.2 s of scaled time, then moves by the distance it is given, so
    /// the caller chooses the sign.
    /// </summary>
    IEnumerator MoveRightwithDelay(int distance)
    {
        yield return new WaitForSeconds(0.2f);
        transform.Translate(new Vector3(0, distance, 0), Space.World);
        posCounter += 1;
        if(OnMoveRight != null)
            OnMoveRight();
    }

    /// <summary>
    /// The same 0.2 s delayed step, except that it lowers posCounter and raises OnMoveLeft.
    /// </summary>
    IEnumerator MoveLeftwithDelay(int distance)
    {
        yield return new WaitForSeconds(0.2f);
        transform.Translate(new Vector3(0, distance, 0), Space.World);
        posCounter -= 1;
        if (OnMoveLeft != null)
            OnMoveLeft();
    }
}
