/*
 * Builds a resolution dropdown on each enable from the screen's supported modes. It keeps only
 * modes at the highest refresh rate that are at least 800 by 600, ordered by width. The saved
 * index is selected before the listener is attached, so opening does not resize the screen.
 * Afterwards, each choice sets the resolution with the saved fullscreen flag and stores the index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionChange : MonoBehaviour {
    Resolution[] resolutions;
    Dropdown dropdownMenu;

    private void OnEnable() {
        List<Resolution> list = new List<Resolution>(Screen.resolutions);
        // A descending sort puts the highest rate first; for example, rates 60, 144 and 75 become
        // 144, 75 and 60, so list[0] holds 144.
        list.Sort((a, b) => b.refreshRate.CompareTo(a.refreshRate));
        int highestRefreshRate = list[0].refreshRate;
        List<Resolution> list2 = list.Where(x => x.refreshRate == highestRefreshRate).ToList();
        list2 = list2.Where(x => x.width >= 800 && x.height >= 600).ToList();
        list2.Sort((a, b) => a.width.CompareTo(b.width));
        resolutions = list2.ToArray();

        dropdownMenu = GetComponent<Dropdown>();
        // The listener of an earlier enable goes, so each change is applied and saved once.
        dropdownMenu.onValueChanged.RemoveAllListeners();
        dropdownMenu.options.Clear();

        for (int i = 0; i < resolutions.Length; i++) {
            dropdownMenu.options.Add(new Dropdown.OptionData(ResToString(resolutions[i])));
        }

        // The saved value is an index into this filtered, width-sorted list, not a width and
        // height pair.
        dropdownMenu.value = PlayerPrefs.HasKey(SettingType.RESOLUTION.ToString()) ? PlayerPrefs.GetInt(SettingType.RESOLUTION.ToString()) : resolutions.Length - 1;

        dropdownMenu.onValueChanged.AddListener(delegate {
            // With no stored preference, fullscreen defaults to true; a stored 1 means fullscreen.
            bool isFullscreen = PlayerPrefs.HasKey(SettingType.FULLSCREEN.ToString()) ? PlayerPrefs.GetInt(SettingType.FULLSCREEN.ToString()) == 1 : true;
            Screen.SetResolution(resolutions[dropdownMenu.value].width, resolutions[dropdownMenu.value].height, isFullscreen);
            PlayerPrefs.SetInt(SettingType.RESOLUTION.ToString(), dropdownMenu.value);
        });
    }

    /// <summary>
    /// For example, a 1920 by 1080 mode shows as 1920 x 1080.
    /// </summary>
    string ResToString(Resolution res) {
        return res.width + " x " + res.height;
    }
}
