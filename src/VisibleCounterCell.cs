/*
 * A table cell that fills three Text fields from strings and counts how often it is told it became
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class VisibleCounterCell : TableViewCell {
    public Text name;
    public Text score;
    public Text number;
    /// <summary>
    /// How many times this cell became visible.
    /// </summary>
    public int visibleCount;

    public void SetName(string name) {
        // Here, name is the Text field declared in this class, which hides the inherited object
        // name, so this sets the label's text.
        this.name.text = name;
    }

    public void SetScore(string score) {
        this.score.text = score;
    }

    public void SetNumber(string number) {
        this.number.text = number;
    }

    public void NotifyBecameVisible() {
        visibleCount++;
    }
}
