using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	/// <summary>
	/// While enabled, reads the walking keys each physics step and hands the move, relative to the
	/// camera, to the IBzThirdPerson on this object.
	/// </summary>
	public class BzThirdPersonControl : MonoBehaviour
	{
		private IBzThirdPerson _character;
		private Transform _camTransform;

		private void Awake()
		{
			_character = GetComponent<IBzThirdPerson>();
		}

		public void SetCameraTransform(Transform camTransform)
		{
			_camTransform = camTransform;
		}

		public IBzRagdoll GetRagdoll()
		{
			return GetComponent<IBzRagdoll>();
		}

		private void FixedUpdate()
		{
			float h = InputManager.Instance.GetAxis(InputType.Horizontal, false);
			float v = InputManager.Instance.GetAxis(InputType.Vertical, false);

			// Until a camera transform is given, the main camera is used.
			Transform cam = _camTransform != null ? _camTransform : (Camera.main != null ? Camera.main.transform : null);
			Vector3 forward = Vector3.forward;
			Vector3 right = Vector3.right;
			if (cam != null)
			{
				// Flattened onto the ground, so a camera looking down does not slow the walk.
				forward = new Vector3(cam.forward.x, 0f, cam.forward.z).normalized;
				right = new Vector3(cam.right.x, 0f, cam.right.z).normalized;
			}

			_character.Move(v * forward + h * right, false, false);
		}
	}
}
