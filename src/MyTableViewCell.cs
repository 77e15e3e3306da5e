using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class MyTableViewCell : TableViewCell {
    /// <summary>
    /// Hides the inherited Object.name, so name here means this Text.
    /// </summary>
    public Text name;
    public Text score;

    public void SetName(string name) {
        this.name.text = name;
    }

    public void SetScore(string score) {
        this.score.text = score;
    }
}
