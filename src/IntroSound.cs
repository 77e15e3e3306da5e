/*
 * Serialized narration entry; GetAudioClip returns Clip unless TimeAlternatives is set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IntroSound 
{
    public AudioClip Clip;
    public bool PlayOnGrabber;
    public bool TimeAlternatives;

    public AudioClip MorningAlternative;
    public AudioClip AfternoonAlternative;
    public AudioClip EveningAlternative;
    
    public AudioClip GetAudioClip() {
        if (!TimeAlternatives) {
            return Clip;
        }
        // Local hours 0 to 11 give the morning clip, 12 to 17 the afternoon clip and 18 to 23 the
        // evening one; e.g. 17:59 is afternoon and 18:00 is evening.
        if (DateTime.Now.Hour >= 00) if (DateTime.Now.Hour < 12) return MorningAlternative;
        if (DateTime.Now.Hour >= 12) if (DateTime.Now.Hour < 18) return AfternoonAlternative;
        
        return EveningAlternative;
    }
}
