/*
 * Hides the child Text until GameState reports the intro finished, then shows it and destroys this
 * object five seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Explaination : MonoBehaviour
{
    private Text _text;

    private void OnEnable()
    {
        _text = GetComponentInChildren<Text>();
        _text.enabled = false;
    }

    private void Update()
    {
        if (GameState.Instance.Data.IntroFinished)
        {
            _text.enabled = true;
            Destroy(gameObject, 5f);
        }
    }
}
