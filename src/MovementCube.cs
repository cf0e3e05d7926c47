/*
 * Reads the A and D keys and shifts this object one lane sideways per press. It keeps counter
 * within 0..2, with 1 as the middle lane, and raises its static move events for the mirror enemy
 * controllers. PlayerMain's static events drive the rest: they turn input on or off, recentre the
 * object, or launch it upward on a TNT hit. Each move turns input off until WaitAndEnableMovement
 * runs 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementCube : MonoBehaviour
{
    /// <summary>
    /// Gate for key input. It stays false until PlayerMain raises OnGameStarted or
    /// OnEnableMovement.
    /// </summary>
    private bool canMove;
    public float delaytime = 1f;
    /// <summary>
    /// Sideways step per lane change, in world units along x.
    /// </summary>
    public int distance = 1;
    /// <summary>
    /// Lane index, starting at 1 (the middle). Example: one A press from 1 gives 0, and A is then
    /// ignored until D is pressed.
    /// </summary>
    public int counter = 1;
    public int resetPosition;
    /// <summary>
    /// Height of the lift on a TNT hit; LunchTimer lowers the object by the same amount afterwards.
    /// </summary>
    public int lunchDistance = 3;
    private int applyStartMovement = 1;
    private GameObject Armature;
    private PlayerMain playerMain;

    public delegate void MovementCubeEventHandler();
    public static event MovementCubeEventHandler OnMoveLeft;
    public static event MovementCubeEventHandler OnMoveRight;
    
    public delegate void MovementCubeVarSender(int var);
    public static event MovementCubeVarSender SendDistanceVar;

    void Start()
    {   
        PlayerMain.OnResetPosition += ResetPosition;    
        PlayerMain.OnPlayerLost += PlayerLost;
        PlayerMain.OnGameStarted += GameStarted;
        PlayerMain.OnTNTCollided += LunchPlayer;
        PlayerMain.OnDisableMovement += DisableMovement;
        PlayerMain.OnEnableMovement += EnableMovement;
        // Requires a scene object named Armature that carries a PlayerMain component.
        Armature = GameObject.Find("Armature");
        playerMain = Armature.GetComponent<PlayerMain>();
    }

    void OnDestroy()
    {
        PlayerMain.OnResetPosition -= ResetPosition;
        PlayerMain.OnPlayerLost -= PlayerLost;
        PlayerMain.OnGameStarted -= GameStarted;
        PlayerMain.OnTNTCollided -= LunchPlayer;
        PlayerMain.OnDisableMovement -= DisableMovement;
        PlayerMain.OnEnableMovement -= EnableMovement;
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true once per press. The counter checks stop moves past the outer lanes.
        if(Input.GetKeyDown("a") && counter >= 1 && canMove == true)
        {
            MoveLeft();
        }
        if(Input.GetKeyDown("d") && counter <= 1 && canMove == true)
        {
            MoveRight();
        }
    }

    void SendDistance()
    {
        if(SendDistanceVar != null)
            SendDistanceVar(distance);
    }

    void EnableMovement()
    {
        canMove = true;
    }

    void DisableMovement()
    {
        // A pending WaitAndEnableMovement would turn moves back on after this later disable.
        StopCoroutine("WaitAndEnableMovement");
        canMove = false;
    }

    void MoveLeft()
    {
        // Each move locks input for 0.3 s via WaitAndEnableMovement, so one key press moves exactly
        // one lane.
        DisableMovement();
        transform.Translate(new Vector3(-distance,0,0), Space.World);
        counter -= 1;
        StartCoroutine("WaitAndEnableMovement");
        if(OnMoveLeft != null)
        OnMoveLeft();
    }

    void MoveRight()
    {
        DisableMovement();
        transform.Translate(new Vector3(distance, 0, 0), Space.World);
        counter += 1;
        StartCoroutine("WaitAndEnableMovement");
        if(OnMoveRight != null)
        OnMoveRight();
    }

    /// <summary>
    /// Returns to the middle lane; the DisableMovement below also stops the move's
    /// WaitAndEnableMovement, so input stays off until the game enables it.
    /// </summary>
    void ResetPosition()
    {
        if(counter == 0)
        {
            // Recentres through MoveRight/MoveLeft so the move events fire and the mirror
            // controllers recentre as well.
            MoveRight();
        }
        if(counter == 2)
        {
            MoveLeft();
        }
        DisableMovement();
    }

    /// <summary>
    /// Lifts the object by lunchDistance and turns input off; LunchTimer brings both back.
    /// </summary>
    void LunchPlayer()
    {
        DisableMovement();
        transform.Translate(new Vector3(0,lunchDistance,0), Space.World);
        // DisableMovement does not stop this coroutine, so input returns 0.6 s after the hit.
        StartCoroutine("LunchTimer");
    }

    void GameStarted()
    {
        EnableMovement();
    }

    void PlayerLost()
    {
        DisableMovement();
    }        

    IEnumerator WaitAndEnableMovement()
    {
        // Started by name so that DisableMovement can cancel it with StopCoroutine using the same
        // string.
        yield return new WaitForSeconds(0.3f);
        EnableMovement();
    }

    IEnumerator LunchTimer()
    {
        yield return new WaitForSeconds(0.5f);
        // Lowers by the same amount, so the net vertical change of a launch is zero.
        transform.Translate(new Vector3(0,-lunchDistance,0), Space.World);
        yield return new WaitForSeconds(0.1f);
        EnableMovement();
    }
}
