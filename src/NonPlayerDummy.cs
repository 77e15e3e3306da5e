/*
 * Keeps a dummy character un-ragdolled once physics starts, and on request ragdolls it and
 * attaches it to a grabber after a delay.
 */
using WelnoLio.RagdollTemplate.Scripts.Charachter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NonPlayerDummy : MonoBehaviour
{
    public bool Editable;

    private void Start()
    {
            StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        // Clears the ragdoll only after the first physics step.
        yield return new WaitForFixedUpdate();
        IBzRagdoll ragdol = GetComponent<BzThirdPersonControl>().GetRagdoll();
        ragdol.IsRagdolled = false;
    }

    /// <summary>
    /// Runs only when the caller starts it as a coroutine.
    /// </summary>
    internal IEnumerator ToGrabber(Grabber grabber)
    {
        yield return new WaitForSeconds(3f);
        IBzRagdoll ragdol = GetComponent<BzThirdPersonControl>().GetRagdoll();
        ragdol.IsRagdolled = true;
        // Passing true keeps the dummy's world position while reparenting.
        transform.SetParent(grabber.gameObject.transform, true);
    }
}
