/*
 * Contract for a character that exposes its velocity and can be enabled or disabled.
 */
using UnityEngine;

namespace WelnoLio.RagdollTemplate.Scripts.Charachter
{
	public interface IBzRagdollCharacter
	{
		Vector3 CharacterVelocity { get; }
		void CharacterEnable(bool enable);
	}
}
