/*
 * Destroys its own GameObject as soon as any collider enters its trigger.
 */
using UnityEngine;

public class IceCube : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Destroy(gameObject);
    }

}
