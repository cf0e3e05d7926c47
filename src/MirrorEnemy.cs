/*
 * Responds to both MirrorEnemyMC move events by starting a coroutine. For overtime seconds the
 * coroutine places this object at the fract point between source and target, then snaps it onto
 * target. Start subscribes to the static events and OnDestroy removes the handlers, so the events
 * keep no reference to a destroyed object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class MirrorEnemy : MonoBehaviour
{
    public Transform source;
    public Transform target;
    public float fract;

    /// <summary>
    /// Length in seconds of the lerp phase before the final snap to target.
    /// </summary>
    private float overtime = 60;
    
    // Start is called before the first frame update
    void Start()
    {
        MirrorEnemyMC.OnMoveLeft += Move;
        MirrorEnemyMC.OnMoveRight += Move;
    }

    void OnDestroy()
    {
        MirrorEnemyMC.OnMoveLeft -= Move;
        MirrorEnemyMC.OnMoveRight -= Move;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void Move()
    {
        // Each event starts another coroutine, and earlier ones keep running alongside it.
        StartCoroutine(nameof(MoveMirrorEnemy));
    }

    IEnumerator MoveMirrorEnemy()
    {
        var startTime = Time.time;
        while(Time.time < startTime + overtime)
        {
                // source, target and fract are re-read every frame, so a moving target or a
                // changed fract shifts the object during the window.
                transform.position = Vector3.Lerp(source.position, target.position, fract);
            yield return null;
        }
        transform.position = target.position;
    }
}
