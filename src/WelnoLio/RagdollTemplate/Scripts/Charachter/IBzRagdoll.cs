/*
 * Contract for a body that toggles its ragdoll state, can be raycast and accepts extra movement.
 */
using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	public interface IBzRagdoll
	{
		bool IsRagdolled { get; set; }
		bool Raycast(Ray ray, out RaycastHit hit, float distance);
		void AddExtraMove(Vector3 move);
	}
}
