/*
 * Keeps one persistent audio manager with three AudioSources, used for background music, one-shot
 * effects and narration in that order. Volumes are stored per AudioType in PlayerPrefs and in the
 * Volumes dictionary. Each source plays at its own setting times the master setting. Narration
 * clips go through a queue that the PlayQueue coroutine plays one after another, optionally with
 * subtitles. EmptyQueue and Reset stop that coroutine and clear the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    private List<AudioSource> _sources;
    private Queue<AudioClip> _queue;

    public Dictionary<string, float> Volumes;

    private AudioClip _activeClip;
    /// <summary>
    /// Index 0 is music, 1 is effects and 2 is narration; AddMissingAudioSources guarantees at
    /// least three entries.
    /// </summary>
    private AudioSource _bgm { get { return _sources[0]; } }
    private AudioSource _sfx { get { return _sources[1]; } }
    public AudioSource Narrator { get { return _sources[2]; } }

    private float _defaultVolume = 1;
    private float _sfxVolume;
    private float _musicVolume;
    private float _storyVolume;
    private float _masterVolume;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);

        _queue = new Queue<AudioClip>();
        _sources = new List<AudioSource>();
        _sources.AddRange(GetComponents<AudioSource>());
        AddMissingAudioSources();

        // All four keys must exist before SetVolume runs, since it reads the master entry and
        // every channel entry.
        Volumes = new Dictionary<string, float>();

        HandlePlayerPrefsVolume();
        Volumes.Add(AudioType.Master.ToString(), _masterVolume);
        Volumes.Add(AudioType.Background.ToString(), _musicVolume);
        Volumes.Add(AudioType.SFX.ToString(), _sfxVolume);
        Volumes.Add(AudioType.Story.ToString(), _storyVolume);

        SetVolume(AudioType.Background, _musicVolume);
        SetVolume(AudioType.SFX, _sfxVolume);
        SetVolume(AudioType.Story, _storyVolume);
    }

    //Only supports up to 3
    private void AddMissingAudioSources()
    {
        // Existing sources are kept and only the shortfall is added, so an object with one source
        // gets two more.
        if (_sources.Count < 3)
        {
            for (int i = _sources.Count; i < 3; ++i)
            {
                _sources.Add(gameObject.AddComponent<AudioSource>() as AudioSource);
            }
        }
    }

    private void HandlePlayerPrefsVolume()
    {
        _sfxVolume = GetVolumePlayerPrefs(AudioType.SFX);
        _musicVolume = GetVolumePlayerPrefs(AudioType.Background);
        _masterVolume = GetVolumePlayerPrefs(AudioType.Master);
        _storyVolume = GetVolumePlayerPrefs(AudioType.Story);
    }

    private float GetVolumePlayerPrefs(AudioType type)
    {
        if (PlayerPrefs.HasKey(type.ToString()))
        {
            return PlayerPrefs.GetFloat(type.ToString());
        }

        // A key absent from PlayerPrefs falls back to 1, full volume.
        return _defaultVolume;
    }

    public void SetVolume(AudioType type, float value)
    {
        // Writes the value to PlayerPrefs so it survives restarts, then recomputes all three
        // source volumes; master 0.5 with music 0.8 gives 0.4 on the music source.
        PlayerPrefs.SetFloat(type.ToString(), value);
        Volumes[type.ToString()] = value;

        _bgm.volume = Volumes[AudioType.Master.ToString()] * Volumes[AudioType.Background.ToString()];
        _sfx.volume = Volumes[AudioType.Master.ToString()] * Volumes[AudioType.SFX.ToString()];
        Narrator.volume = Volumes[AudioType.Master.ToString()] * Volumes[AudioType.Story.ToString()];
    }

    public float GetFinalVolume(AudioType type)
    {
        // Only Master, Background, SFX and Story have entries, so any other type makes this lookup
        // throw.
        return Volumes[type.ToString()] * Volumes[AudioType.Master.ToString()];
    }

    public void PlaySFX(AudioClip clip, float multiplier)
    {
        _sfx.PlayOneShot(clip, multiplier);
    }

    public void Add(AudioClip clip, AudioType type)
    {
        switch (type)
        {
            case (AudioType.Background):
                _bgm.clip = clip;
                _bgm.loop = true;
                _bgm.Play();
                break;
            case (AudioType.SFX):
                _sfx.PlayOneShot(clip, 1);
                break;
            case (AudioType.Story):
                _queue.Enqueue(clip);
                // Starts the coroutine only when nothing is playing; otherwise the running
                // PlayQueue reaches this clip after the earlier ones finish.
                if (_activeClip == null)
                {
                    StartCoroutine(PlayQueue());
                }
                break;
            case (AudioType.StoryExtra):
                // StoryExtra is dropped rather than queued while any narration is active.
                if (_activeClip == null)
                {
                    _queue.Enqueue(clip);
                    StartCoroutine(PlayQueue());
                }
                break;

        }
    }

    private IEnumerator PlayQueue()
    {
        // The front clip stays in the queue while it plays, and a non-null _activeClip tells Add
        // the queue is busy.
        _activeClip = _queue.Peek();
        Narrator.clip = _activeClip;
        Narrator.Play();

        // An unset setting reads as 0, so subtitles appear only when it was saved as 1.
        if (PlayerPrefs.GetInt(SettingType.SUBTITLES.ToString()) == 1)
        {
            SubtitlesUI ui = SubtitlesUI.Get();
            if (ui != null)
            {
                ui.AddText(Subtitles.GetSubtitle(_activeClip.name), _activeClip.length);
            }
        }
        // Waits the clip's full length in scaled time; the clip is dequeued only afterwards.
        yield return new WaitForSeconds(_activeClip.length);

        _queue.Dequeue();
        Narrator.Stop();

        if (_queue.Count > 0)
        {
            StartCoroutine(PlayQueue());
        }
        else
        {
            _activeClip = null;
        }
    }

    public float NarratorTimeLeft()
    {
        if (Narrator.clip == null)
        {
            // With no clip assigned, returns 1000 instead of a remaining time.
            return 1000;
        }
        return Narrator.clip.length - Narrator.time;
    }

    public bool QueueActive()
    {
        // Reports whether the narration source is playing, not whether clips are still waiting.
        return Narrator.isPlaying;
    }

    public void MuteSounds(bool mute)
    {
        _bgm.mute = mute;
        _sfx.mute = mute;
        Narrator.mute = mute;
    }

    public void EmptyQueue()
    {
        Narrator.Stop();
        Narrator.clip = null;
        StopAllCoroutines();
        _activeClip = null;
        _queue = new Queue<AudioClip>();

        if (PlayerPrefs.GetInt(SettingType.SUBTITLES.ToString()) == 1)
        {
            SubtitlesUI ui = SubtitlesUI.Get();
            if (ui != null)
            {
                foreach(SubtitleTextUI su in ui.subtitles)
                {
                    su.Show(false);
                }
            }
        }
    }

    public void Reset()
    {
        // Every AudioSource on the object is destroyed and three new ones are added, so clip, loop
        // and mute settings are lost while the stored volumes are reapplied.
        var tempSources = GetComponents<AudioSource>();
        for (int i = 0; i < tempSources.Length; ++i)
        {
            Destroy(tempSources[i]);
        }

        if (PlayerPrefs.GetInt(SettingType.SUBTITLES.ToString()) == 1)
        {
            SubtitlesUI ui = SubtitlesUI.Get();
            if (ui != null)
            {
                foreach (SubtitleTextUI su in ui.subtitles)
                {
                    su.Show(false);
                }
            }
        }

        // As in EmptyQueue: a running PlayQueue would dequeue from the new queue and leave the
        // narration stuck.
        StopAllCoroutines();
        _activeClip = null;
        _queue = new Queue<AudioClip>();
        _sources.Clear();
        AddMissingAudioSources();

        SetVolume(AudioType.Background, _musicVolume);
        SetVolume(AudioType.SFX, _sfxVolume);
        SetVolume(AudioType.Story, _storyVolume);
    }
}
