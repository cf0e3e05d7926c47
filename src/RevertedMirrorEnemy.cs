/*
 * Moves this object toward target every frame at 10 world units per second, following the target
 * as it moves and stopping exactly on it. Start subscribes to both RevertedMirrorEnemyMC move
 * events and OnDestroy removes the handlers, so the static events keep no reference after
 * destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RevertedMirrorEnemy : MonoBehaviour
{
    public Transform source;
    public Transform target;
    public float fract;
    public float overtime = 60;
    private float speed = 10;
    

    // Start is called before the first frame update
    void Start()
    {
        RevertedMirrorEnemyMC.OnMoveLeft += Move;
        RevertedMirrorEnemyMC.OnMoveRight += Move;
    }

    void OnDestroy()
    {
        RevertedMirrorEnemyMC.OnMoveLeft -= Move;
        RevertedMirrorEnemyMC.OnMoveRight -= Move;
    }

    // Update is called once per frame
    void Update()
    {
        float step = speed * Time.deltaTime;
        // Scaling by deltaTime makes the speed independent of frame rate, and MoveTowards never
        // overshoots. Example: at 60 fps each step is about 0.17 units.
        transform.position = Vector3.MoveTowards(transform.position, target.position, step);
    }

    private void Move()
    {
    }

    IEnumerator MoveMirrorEnemy()
    {
        var startTime = Time.time;
        while(Time.time < startTime + overtime)
        {
                transform.position = Vector3.Lerp(source.position, target.position, fract);
            yield return null;
        }
        transform.position = target.position;
    }
}
