/*
 * Ties a UI slider to scene brightness. On Start it loads the saved value into the slider, or 0 if
 * none is saved. After that, each change saves the value and sets the ambient light to a grey of
 * that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeBrighness : MonoBehaviour {
    Slider brighnessSlider;

    // Start is called before the first frame update
    private void Start() {
        brighnessSlider = GetComponent<Slider>();
        // This runs before the listener is attached, so the loaded value is neither saved again
        // nor applied as ambient light.
        InitializeValue();
        brighnessSlider.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
    }

    void ValueChangeCheck() {
        PlayerPrefs.SetFloat(SettingType.BRIGHTNESS.ToString(), brighnessSlider.value);
        RenderSettings.ambientLight = new Color(brighnessSlider.value, brighnessSlider.value, brighnessSlider.value, 1.0f);
    }

    void InitializeValue() {
        brighnessSlider.value = PlayerPrefs.HasKey(SettingType.BRIGHTNESS.ToString()) ? PlayerPrefs.GetFloat(SettingType.BRIGHTNESS.ToString()) : 0.0f;
    }
}
