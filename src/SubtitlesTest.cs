/*
 * Test harness for subtitles. In each frame, the keys Q, W, E, R and T each show one sample
 * subtitle through the subtitles UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubtitlesTest : MonoBehaviour {

    public GameObject subtitleBigPrefab;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // GetKeyDown is true only in the frame the key goes down, so holding a key adds just one
        // subtitle.
        if (Input.GetKeyDown(KeyCode.Q))
            ShowText(0);

        if (Input.GetKeyDown(KeyCode.W))
            ShowText(1);

        if (Input.GetKeyDown(KeyCode.E))
            ShowText(2);

        if (Input.GetKeyDown(KeyCode.R))
            ShowText(3);

        if (Input.GetKeyDown(KeyCode.T))
            ShowText(4);
    }

    public void ShowText(int i) {
        // Cases 0 to 3 vary the text length and show for 3 or 10 seconds. Case 4 also passes
        // subtitleBigPrefab to AddText. Any other value shows nothing.
        switch (i) {
            case 0:
                // The seconds passed to AddText match the duration written in each sample text.
                SubtitlesUI.Get().AddText("<color=#00ffffff>Short: </color>Short text (3 sec)", 3f);
                break;
            case 1:
                SubtitlesUI.Get().AddText("<color=#008000ff>Short: </color>Short text (10 sec)", 10f);
                break;
            case 2:
                SubtitlesUI.Get().AddText("<color=#ffa500ff>Long: </color>Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry's standard dummy text ever since the 1500s, when an unknown the cake is a lie of type and scrambled it to make a type specimen book. (3 sec)", 3f);
                break;
            case 3:
                SubtitlesUI.Get().AddText("<color=#a52a2aff>Long: </color>Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry's standard dummy text ever since the 1500s, when an unknown printer took a galley of type and scrambled it to make a type specimen book. (10 sec)", 10f);
                break;
            case 4:
                SubtitlesUI.Get().AddText(subtitleBigPrefab, "<color=#00ffffff>Big: </color>Short text (3 sec)", 3f);
                break;
        }

    }
}
