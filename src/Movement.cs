using UnityEngine;

/// <summary>
/// Places this object every frame at fract between the two targets, e.g. 0.5 is the midpoint.
/// </summary>
public class Movement : MonoBehaviour
{
    public Transform target01;
    public Transform target02;
    public float fract;
    private GameObject Armature;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.Lerp(target01.position, target02.position, fract);
    }
}
