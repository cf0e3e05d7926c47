/*
 * Passes the player's lane changes on to a second object after a delay. After each MovementCube
 * left or right event it waits 0.2 s, then steps vertically by distance world units and raises its
 * own matching event, which MirrorEnemy listens for. posCounter tracks the lane, with 1 as the
 * middle. The checks keep posCounter within 0..2, but it changes only when the delayed coroutine
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MirrorEnemyMC : MonoBehaviour
{
        /// <summary>
        /// Lane index that follows MovementCube.counter, starting at the middle lane.
        /// </summary>
        private int posCounter = 1;
        public delegate void MirrorEnemyMCEventHandler();
        public static event MirrorEnemyMCEventHandler OnMoveLeft;
        public static event MirrorEnemyMCEventHandler OnMoveRight;
        /// <summary>
        /// Vertical step in world units that each delayed move applies.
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
            if (posCounter >= 1)
            {
                // A left move steps up by +distance; MoveRight passes -distance, so a right move
                // steps down.
                StartCoroutine(MoveLeftwithDelay(distance));
            }
        }

        void MoveRight()
        {
            // A right move is allowed only from lane 0 or 1, so posCounter never rises above 2.
            if (posCounter <= 1)
            {
                StartCoroutine(MoveRightwithDelay(-distance));
            }
        }

        /// <summary>
        /// Affects only moves started after the call, because a waiting coroutine already holds the
        /// value it was given.
        /// </summary>
        void SetDistance(int Distance)
        {
            distance = Distance;
        }
        IEnumerator MoveRightwithDelay(int distance)
        {
            // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the step is held back.
            yield return new WaitForSeconds(0.2f);
            transform.Translate(new Vector3(0, distance, 0), Space.World);
            // The counter changes after the wait, so the lane checks see the old lane until then.
            posCounter += 1;
            if(OnMoveRight != null)
                OnMoveRight();
        }

        IEnumerator MoveLeftwithDelay(int distance)
        {
            yield return new WaitForSeconds(0.2f);
            transform.Translate(new Vector3(0, distance, 0), Space.World);
            posCounter -= 1;
            if (OnMoveLeft != null)
                OnMoveLeft();
        }

}
