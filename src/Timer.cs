/*
 * Counts play time in milliseconds in the game state during physics steps, while the intro is
 * finished and the game is unpaused. Each frame it shows the time as minutes, seconds and
 * hundredths.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Timer : MonoBehaviour {

    public Text timerText;

    void Update() {
        TimeSpan t = TimeSpan.FromMilliseconds(GameState.Instance.Data.Timer);
        // For example, 83456 ms shows as 1:23:45.
        timerText.text = string.Format("{0:0}:{1:00}:{2:00}", Math.Floor(t.TotalMinutes), t.Seconds, t.Milliseconds / 10);
    }

    void FixedUpdate() {
        if (!GameState.Instance.Data.IntroFinished || GameManager.Instance.GamePaused)
            return;

        GameState.Instance.Data.Timer += Time.fixedDeltaTime * 1000;
    }
}
