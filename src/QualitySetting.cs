/*
 * On each enable, fills a dropdown with the engine's quality level names. Each later choice is
 * applied, with expensive changes allowed, and saved as an index.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySetting : MonoBehaviour {
    string[] qualities;
    Dropdown dropdownMenu;

    private void OnEnable() {
        qualities = QualitySettings.names;
        dropdownMenu = GetComponent<Dropdown>();
        // The listener of an earlier enable goes, so each change is applied and saved once.
        dropdownMenu.onValueChanged.RemoveAllListeners();
        dropdownMenu.options.Clear();

        dropdownMenu.onValueChanged.AddListener(delegate {
            QualitySettings.SetQualityLevel(dropdownMenu.value, true);
            PlayerPrefs.SetInt(SettingType.QUALITY.ToString(), dropdownMenu.value);
        });

        dropdownMenu.options.Clear();

        for (int i = 0; i < qualities.Length; i++) {
            dropdownMenu.options.Add(new Dropdown.OptionData(qualities[i]));
        }

        // Selects the saved level, or the last level if none is saved. The listener is already
        // attached, so this can apply and save the level when it differs from the current value.
        dropdownMenu.value = PlayerPrefs.HasKey(SettingType.QUALITY.ToString()) ? PlayerPrefs.GetInt(SettingType.QUALITY.ToString()) : qualities.Length - 1;
    }
}
