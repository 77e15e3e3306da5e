// Plain stand-in for Standard Assets' FollowTarget, written for this project: its object keeps
// the target's position plus an offset, every LateUpdate.
using UnityEngine;

namespace UnityStandardAssets.Utility {
    public class FollowTarget : MonoBehaviour {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        private void LateUpdate() {
            if (target) transform.position = target.position + offset;
        }
    }
}
