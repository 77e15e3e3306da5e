/*
 * Keeps this object at a fixed offset from the object tagged Player, updated every frame.
 */
using UnityEngine;

public class SnowFallScript : MonoBehaviour {
    //for following the player
    public GameObject Player;
    public Vector3 _snowDistance = new Vector3(0.0f, 13.0f, -20.0f);

    private Transform _target;
    private Transform _transform;

	// Use this for initialization
	void Awake()
    {
        ResetPlayerTarget();
	}

    /// <summary>
    /// Can be called again to search for the Player-tagged object anew; when none is found, the old
    /// target stays.
    /// </summary>
    public void ResetPlayerTarget()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        _transform = this.transform;
        if (Player != null)
        {
            SetTarget(Player.transform);
        }
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        FollowTarget();
	}

    void FollowTarget()
    {
        if (_target != null)
        {
            // The offset is in world space, so a player at (5, 0, 0) places the snow at (5, 13,
            // -20).
            _transform.position = _target.position + _snowDistance;
        }
    }

    public void SetTarget(Transform target)
    {
        _target = target;
    }
}
