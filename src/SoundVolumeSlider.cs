/*
 * Binds a slider to one audio type's volume in the sound manager. Start copies the stored volume
 * into the slider, and each later change is passed on to the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundVolumeSlider : MonoBehaviour {
    public AudioType type;
    Slider volumeSlider;

    // Start is called before the first frame update
    private void Start() {
        volumeSlider = GetComponent<Slider>();
        InitializeValue();
        volumeSlider.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
    }

    void ValueChangeCheck() {
        SoundManager.Instance.SetVolume(type, volumeSlider.value);
    }

    void InitializeValue() {
        // Volumes is keyed by the audio type's name.
        volumeSlider.value = SoundManager.Instance.Volumes[type.ToString()];
    }
}
