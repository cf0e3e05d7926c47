/*
 * Copies the player's lane changes immediately. Each MovementCube left or right event moves this
 * object down or up by distance world units and raises its own matching event. posCounter starts
 * at 1, and the checks keep it within 0..2, following MovementCube's lane counter.
 */
using UnityEngine;

public class RevertedMirrorEnemyMC : MonoBehaviour
{
    private int posCounter = 1;
    public delegate void RevertedMirrorEnemyMCEventHandler();
    public static event RevertedMirrorEnemyMCEventHandler OnMoveLeft;
    public static event RevertedMirrorEnemyMCEventHandler OnMoveRight;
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
        if (posCounter >= 1)
        {
            // Left maps to down here, the opposite of MirrorEnemyMC, where a left move steps up
            // after a delay.
            transform.Translate(new Vector3(0, -distance, 0), Space.World);
            posCounter -= 1;
            if(OnMoveLeft != null)
                OnMoveLeft();
        }
    }

    void MoveRight()
    {
        if (posCounter <= 1)
        {
        transform.Translate(new Vector3(0, distance, 0), Space.World);
        // Changes in step with the move, so a second event in the same frame already sees the new
        // lane.
        posCounter += 1;
        if(OnMoveRight != null)
            OnMoveRight();
        }
    }

    void SetDistance(int Distance)
    {
        distance = Distance;
    }
}
