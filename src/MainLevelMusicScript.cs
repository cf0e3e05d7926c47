using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Music hooks with empty bodies; nothing here plays audio.
/// </summary>
public class MainLevelMusicScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void StartMusic()
    {

    }

    void StopMusic()
    {

    }

    void RestartMusic()
    {

    }
}
