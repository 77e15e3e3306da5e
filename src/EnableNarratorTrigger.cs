/*
 * Keeps the scene's NarratorFeedback disabled until the player enters this trigger, then enables
 * it, resets its stopwatch and removes this object.
 */
using UnityEngine;

public class EnableNarratorTrigger : MonoBehaviour
{
    private NarratorFeedback _narratorFeedback;

    private void OnEnable()
    {
        _narratorFeedback = FindObjectOfType<NarratorFeedback>();
        _narratorFeedback.enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            _narratorFeedback.enabled = true;
            _narratorFeedback.ResetStopwatch();
            Destroy(gameObject);
        }
    }
}
