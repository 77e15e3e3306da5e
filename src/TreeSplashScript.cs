/*
 * Keeps a river sound in step with the game-wide paused flag. When a collider tagged Tree enters
 * the trigger, it plays particles and a splash sound.
 */
using UnityEngine;

public class TreeSplashScript : MonoBehaviour
{

    ParticleSystem _ps;

    public AudioSource Splash;
    public AudioSource River;


    private bool _audioPlaying;

    void Start()
    {
        _ps = GetComponent<ParticleSystem>();

        River.volume = SoundManager.Instance.GetFinalVolume(AudioType.SFX);
        River.Play();
        _audioPlaying = true;
    }

    private void Update()
    {
        // _audioPlaying makes Pause and Play run only when the paused flag changes, not every
        // frame.
        if (GameManager.Instance.GamePaused && _audioPlaying)
        {
            _audioPlaying = false;
            River.Pause();
        }
        else if (!GameManager.Instance.GamePaused && !_audioPlaying)
        {

            _audioPlaying = true;
            River.Play();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Tree")
        {
            _ps.Play();

            Splash.volume = SoundManager.Instance.GetFinalVolume(AudioType.SFX);
            Splash.Play();
        }
    }
}
