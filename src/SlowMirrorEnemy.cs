/*
 * Moves this object toward target every frame at 10 world units per second, following the target
 * and stopping exactly on it. Start subscribes to both SlowMirrorEnemyMC move events and OnDestroy
 * removes the handlers, so the static events keep no reference after destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowMirrorEnemy : MonoBehaviour
{
    public Transform source;
    public Transform target;
    public float fract;
    public float overtime = 60;
    private float speed = 10;
    
    // Start is called before the first frame update
    void Start()
    {
        SlowMirrorEnemyMC.OnMoveLeft += Move;
        SlowMirrorEnemyMC.OnMoveRight += Move;
    }

    void OnDestroy()
    {
        SlowMirrorEnemyMC.OnMoveLeft -= Move;
        SlowMirrorEnemyMC.OnMoveRight -= Move;
    }

    // Update is called once per frame
    void Update()
    {
        float step = speed * Time.deltaTime;
        // Scaling by deltaTime makes the speed independent of frame rate. MoveTowards never
        // overshoots, so once on target the object stays there until the target moves.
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
