using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Tools
{
	/// <summary>
	/// Follows Pivot each frame and keeps the camera behind and above it, looking at it, at a
	/// distance within MinDistance..MaxDistance. The distances move toward their targets.
	/// </summary>
	public class BzFreeLookCam : MonoBehaviour
	{
		public Transform Pivot;
		public float MinDistance = 3f;
		public float MaxDistance = 6f;
		public float MinDistanceTarget;
		public float MaxDistanceTarget;
		/// <summary>
		/// Units per second at which the distances move toward their targets.
		/// </summary>
		public float DistanceChangeSpeed = 2f;
		/// <summary>
		/// Height of the camera direction per unit behind the pivot.
		/// </summary>
		public float HeightRatio = 0.5f;

		private Transform _cameraTransform;

		private void Awake()
		{
			MinDistanceTarget = MinDistance;
			MaxDistanceTarget = MaxDistance;
			// The rig's own camera until SetCameraTransform gives another.
			Camera cam = GetComponentInChildren<Camera>();
			if (cam != null)
			{
				_cameraTransform = cam.transform;
			}
		}

		public void SetCameraTransform(Transform cameraTransform)
		{
			_cameraTransform = cameraTransform;
		}

		private void LateUpdate()
		{
			MinDistance = Mathf.MoveTowards(MinDistance, MinDistanceTarget, DistanceChangeSpeed * Time.deltaTime);
			MaxDistance = Mathf.MoveTowards(MaxDistance, MaxDistanceTarget, DistanceChangeSpeed * Time.deltaTime);

			if (Pivot == null)
			{
				return;
			}
			transform.position = Pivot.position;

			if (_cameraTransform == null)
			{
				return;
			}
			Vector3 direction = (-transform.forward + Vector3.up * HeightRatio).normalized;
			_cameraTransform.position = Pivot.position + direction * MaxDistance;
			_cameraTransform.rotation = Quaternion.LookRotation(Pivot.position - _cameraTransform.position);
		}
	}
}
