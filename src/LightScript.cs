/*
 * Moves this object each frame to a fixed offset from the object tagged Player. Awake looks up
 * that object once; if none is found, the object stays put until SetTarget is called.
 */
using UnityEngine;

public class LightScript : MonoBehaviour {
    //for following the player
    private Transform _target;
    private Transform _transform;
    public GameObject Player;
    public Vector3 _lightDistance = new Vector3 (0.0f,13.0f, -20.0f);

    // Use this for initialization
    void Awake(){
        Player = GameObject.FindGameObjectWithTag("Player");
        _transform = this.transform;
        if(Player != null)
        {
            SetTarget(Player.transform);
        }
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        FollowTarget();
	}

    void FollowTarget()
    {
        if(_target != null)
        {
            // The offset is in world space and ignores the target's rotation: a player at (5, 0,
            // 0) puts the light at (5, 13, -20).
            _transform.position = _target.position + _lightDistance;
        }
    }

    public void SetTarget (Transform target)
    {
        _target = target;
    }
}
