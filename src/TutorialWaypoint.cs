/*
 * Latching trigger: entry sets the child animator's Active flag, disables the collider and sets
 * Triggered one second later. Untrigger clears both and re-enables the collider.
 */
using System.Collections;
using UnityEngine;

public class TutorialWaypoint : MonoBehaviour {

    private bool _triggered;

    void Start() {
        this.GetComponentInChildren<Animator>().SetBool("Active", false);
    }

    /// <summary>
    /// Any collider can fire it, with no tag check; disabling the collider stops repeat entries
    /// from restarting the delay.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        this.GetComponentInChildren<Animator>().SetBool("Active", true);
        this.GetComponent<Collider>().enabled = false;
        StartCoroutine(EnableTrigger());
    }

    private IEnumerator EnableTrigger() {
        yield return new WaitForSeconds(1);
        _triggered = true;
    }

    public bool Triggered() {
        return _triggered;
    }

    public void Untrigger() {
        _triggered = false;
        this.GetComponentInChildren<Animator>().SetBool("Active", false);
        this.GetComponent<Collider>().enabled = true;
    }
}
