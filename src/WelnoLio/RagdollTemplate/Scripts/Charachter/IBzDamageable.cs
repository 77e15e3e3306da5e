/*
 * Contract for objects with health that can be shot along a ray and checked for death or full
 * health.
 */
using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	public interface IBzDamageable
	{
		float Health { get; set; }
		void Shot(Ray ray, float impact, float maxDistance);
		bool IsDead();
		bool IsFullHealth();
	}
}
