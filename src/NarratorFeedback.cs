/*
 * While enabled, this component queues a narrator clip through SoundManager every 20 to 30
 * seconds. The clip's mood depends on the time since ResetStopwatch was last called. Under 5
 * seconds gives a negative clip, under 10 seconds a neutral one, and anything longer a positive
 * one.
 */
using WelnoLio.RagdollTemplate.Scripts.Charachter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class NarratorFeedback : MonoBehaviour
{
    #region VARIABLES
    private Stopwatch _stopWatch;
    [SerializeField] private List<AudioClip> _positiveFeedback = default;
    [SerializeField] private List<AudioClip> _neutralFeedback = default;
    [SerializeField] private List<AudioClip> _negativeFeedback = default;
    #endregion

    private void OnEnable()
    {
        // A new stopwatch on each enable, so time from an earlier enable does not count.
        _stopWatch = new Stopwatch();
        _stopWatch.Start();
        StartCoroutine(GiveFeedback());
    }

    private void OnDisable()
    {
        _stopWatch.Stop();
        // Each pass starts a new coroutine, so all are stopped; OnEnable starts the loop again.
        StopAllCoroutines();
    }

    IEnumerator GiveFeedback()
    {
        // The int overload excludes its upper bound, so the wait is a whole 20 to 30 seconds.
        yield return new WaitForSeconds(Random.Range(20, 31));

        AudioClip clip = null;

        // Because every wait lasts at least 20 seconds, a clip below 10 seconds needs a
        // ResetStopwatch during the wait; a reset 3 seconds before this check gives a negative
        // clip.
        if (_stopWatch.ElapsedMilliseconds < 5000)
        {
            // Picks an index from 0 to Count - 1; each of the three lists must hold at least one
            // clip, or indexing throws.
            clip = _negativeFeedback[Random.Range(0, _negativeFeedback.Count)];
        }
        else if (_stopWatch.ElapsedMilliseconds < 10000)
        {
            clip = _neutralFeedback[Random.Range(0, _neutralFeedback.Count)];
        }
        else
        {
            clip = _positiveFeedback[Random.Range(0, _positiveFeedback.Count)];
        }

        // Without a SoundManager the clip is chosen but not played, and the loop still continues.
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.Add(clip, AudioType.StoryExtra);
        }
        StartCoroutine(GiveFeedback());
    }

    public void ResetStopwatch()
    {
        // Stopwatch.Reset also stops the watch, so it is started again here to keep counting from
        // zero.
        _stopWatch.Reset();
        if (!_stopWatch.IsRunning)
        {
            _stopWatch.Start();
        }
    }
}
