using UnityEngine;


/// <summary>
/// Empty scene component; both methods do nothing.
/// </summary>
public class Scene1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
