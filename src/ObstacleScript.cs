/*
 * Kills a Player-tagged body that collides with this object, using the death type set in the
 * inspector.
 */
using WelnoLio.RagdollTemplate.Scripts.Charachter;
using UnityEngine;

public class ObstacleScript : MonoBehaviour
{
    public DeathType deathType;

    private void OnCollisionEnter(Collision other)
    {
        if (other.collider.tag == "Player")
        {
            other.gameObject.GetComponent<BzThirdPersonRigid>().Die(deathType);
        }
    }
}
