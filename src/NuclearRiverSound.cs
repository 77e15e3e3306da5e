using UnityEngine;

/// <summary>
/// Loops the river sound at the SFX volume and pauses it with the game.
/// </summary>
public class NuclearRiverSound : MonoBehaviour
{
    [SerializeField]
    private AudioSource _river;

    /// <summary>
    /// Tracks state so Play and Pause are called only on a change, not every frame.
    /// </summary>
    private bool _audioPlaying;
    // Start is called before the first frame update
    void Start()
    {
        _river.volume = SoundManager.Instance.GetFinalVolume(AudioType.SFX);
        _river.Play();
        _audioPlaying = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.GamePaused && _audioPlaying)
        {
            _audioPlaying = false;
            _river.Pause();
        }
        else if (!GameManager.Instance.GamePaused && !_audioPlaying)
        {
            _audioPlaying = true;
            _river.Play();
        }

    }
}
