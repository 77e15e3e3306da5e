/*
 * Contract for a third-person controller moved by a direction with crouch and jump flags.
 */
using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	public interface IBzThirdPerson
	{
		void Move(Vector3 move, bool crouch, bool jump);
	}
}
