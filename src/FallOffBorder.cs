/*
 * Kills a Player-tagged collider entering this trigger, using the cliff death type through its
 * BzThirdPersonRigid.
 */
using WelnoLio.RagdollTemplate.Scripts.Charachter;
using UnityEngine;

public class FallOffBorder : MonoBehaviour {
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            other.gameObject.GetComponent<BzThirdPersonRigid>().Die(DeathType.CLIFF);
        }
    }
}
