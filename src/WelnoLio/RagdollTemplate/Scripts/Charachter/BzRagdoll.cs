using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	/// <summary>
	/// Switches the body between animated and limp; while limp, BzThirdPersonRigid takes no moves.
	/// </summary>
	public class BzRagdoll : MonoBehaviour, IBzRagdoll
	{
		private bool _isRagdolled;

		public bool IsRagdolled
		{
			get { return _isRagdolled; }
			set
			{
				_isRagdolled = value;
				Animator animator = GetComponent<Animator>();
				if (animator != null)
				{
					animator.enabled = !value;
				}
			}
		}

		/// <summary>
		/// Tests only this body's own colliders and gives the nearest hit.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider part in GetComponentsInChildren<Collider>())
			{
				RaycastHit partHit;
				if (part.Raycast(ray, out partHit, distance))
				{
					hit = partHit;
					found = true;
					// Shortened to this hit, so any later hit is nearer.
					distance = partHit.distance;
				}
			}
			return found;
		}

		public void AddExtraMove(Vector3 move)
		{
			Rigidbody body = GetComponent<Rigidbody>();
			body.velocity += move;
		}
	}
}
