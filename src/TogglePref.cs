/*
 * Keeps a toggle in step with a 0/1 player preference named after its setting type. On enable, an
 * unset preference takes the toggle's current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TogglePref : MonoBehaviour {

    public SettingType type;

    Toggle checkBox;

    private void OnEnable() {
        checkBox = GetComponent<Toggle>();

        if (!PlayerPrefs.HasKey(type.ToString()))
            PlayerPrefs.SetInt(type.ToString(), checkBox.isOn ? 1 : 0);

        checkBox.isOn = PlayerPrefs.GetInt(type.ToString()) == 1;
    }

    public void changePref() {
        PlayerPrefs.SetInt(type.ToString(), checkBox.isOn ? 1 : 0);

        // Only FULLSCREEN also changes the screen at once; other types are just saved.
        if (type == SettingType.FULLSCREEN)
            Screen.fullScreen = checkBox.isOn;
    }
}
