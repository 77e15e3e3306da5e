using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	/// <summary>
	/// Walks the body by its Rigidbody's horizontal velocity, and kills it once: the death is
	/// counted, the body goes ragdoll and GameManager respawns a new player.
	/// </summary>
	public class BzThirdPersonRigid : MonoBehaviour, IBzThirdPerson
	{
		public float MaxSpeed = 3f;
		/// <summary>
		/// Change of horizontal speed per second, in units per second.
		/// </summary>
		public float Acceleration = 10f;
		/// <summary>
		/// Degrees per second.
		/// </summary>
		public float TurnSpeed = 360f;

		private Rigidbody _rigidbody;
		private BzRagdoll _ragdoll;
		private bool _dead;

		private void Awake()
		{
			_rigidbody = GetComponent<Rigidbody>();
			_ragdoll = GetComponent<BzRagdoll>();
		}

		public void Move(Vector3 move, bool crouch, bool jump)
		{
			if (_dead || (_ragdoll != null && _ragdoll.IsRagdolled))
			{
				return;
			}

			Vector3 velocity = _rigidbody.velocity;
			Vector3 target = Vector3.ClampMagnitude(new Vector3(move.x, 0f, move.z), 1f) * MaxSpeed;
			Vector3 horizontal = Vector3.MoveTowards(new Vector3(velocity.x, 0f, velocity.z), target, Acceleration * Time.deltaTime);
			// The vertical velocity is left to gravity.
			_rigidbody.velocity = new Vector3(horizontal.x, velocity.y, horizontal.z);

			if (target != Vector3.zero)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target), TurnSpeed * Time.deltaTime);
			}
		}

		public float GetRatioMaximumHorizontalVelocity()
		{
			Vector3 velocity = _rigidbody.velocity;
			return new Vector3(velocity.x, 0f, velocity.z).magnitude / MaxSpeed;
		}

		public void Die(DeathType type)
		{
			if (_dead)
			{
				return;
			}
			_dead = true;

			StatisticsState.Instance.AddDeath(type);
			if (_ragdoll != null)
			{
				_ragdoll.IsRagdolled = true;
			}
			Vector3 velocity = _rigidbody.velocity;
			_rigidbody.velocity = new Vector3(0f, velocity.y, 0f);

			// Run on GameManager, which outlives this body: SpawnPlayer destroys it.
			GameManager.Instance.StartCoroutine(GameManager.Instance.Respawn(GameManager.Instance.GetPlayerType()));
		}
	}
}
