using UnityEngine;

/// <summary>
/// Loops the wind sound at the SFX volume and pauses it with the game.
/// </summary>
public class SoftWindSound : MonoBehaviour
{
    public AudioSource SoftWind;
    /// <summary>
    /// Tracks state so Play and Pause are called only on a change, not every frame.
    /// </summary>
    private bool _audioPlaying;

    // Start is called before the first frame update
    void Start()
    {
        SoftWind.volume = SoundManager.Instance.GetFinalVolume(AudioType.SFX);
        SoftWind.Play();
        _audioPlaying = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.GamePaused && _audioPlaying)
        {
            _audioPlaying = false;
            SoftWind.Pause();
        }
        else if (!GameManager.Instance.GamePaused && !_audioPlaying)
        {
            _audioPlaying = true;
            SoftWind.Play();
        }
    }
}
