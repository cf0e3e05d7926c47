/*
 * Unparents the camera when the player wins. On restart it restores the world position and
 * rotation saved in Start and parents the camera to player again. The pose is captured only once,
 * in Start, so each restart returns the camera to its pose at scene start.
 */
using UnityEngine;

public class PlayerCameraScript : MonoBehaviour
{
    public GameObject player;
    private Vector3 cameraLocation;
    private Quaternion cameraRotation;
    void Start()
    {
        PlayerMain.OnPlayerWon += DetachCamera;
        PlayerMain.OnGameRestart += AttachCamera;
        cameraLocation = this.transform.position;
        cameraRotation = this.transform.rotation;
    }

    void OnDestroy()
    {
        PlayerMain.OnPlayerWon -= DetachCamera;
        PlayerMain.OnGameRestart -= AttachCamera;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void DetachCamera()
    {
        transform.parent = null;
    }

    void AttachCamera()
    {
        transform.position = cameraLocation;
        transform.rotation = cameraRotation;
        transform.SetParent(player.transform);
    }
}
