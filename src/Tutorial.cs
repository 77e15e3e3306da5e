/*
 * Moves the Waypoint object through four fixed positions in order. Start places it at the first,
 * then NextPoint waits for the child TutorialWaypoint to report Triggered, re-arms it and moves it
 * to the next position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
    public RawImage WKey, AKey, SKey, DKey;

    public GameObject Waypoint;

    private TutorialWaypoint _waypointScript;

    private List<Vector3> _waypoints;

    private void Start() {
        _waypoints = new List<Vector3>() {
            new Vector3(20,  2.7f,  12.7f),
            new Vector3(20,  2.7f,  -98f),
            new Vector3(-42.7f,  2.7f,  -42.7f),
            new Vector3(69, 2.7f,  -42.7f)
        };

        SetNextWaypoint();

        _waypointScript = Waypoint.GetComponentInChildren<TutorialWaypoint>();

        StartCoroutine(NextPoint());
    }

    private IEnumerator NextPoint() {
        yield return new WaitUntil(_waypointScript.Triggered);

        // Once the last position has been used, the final trigger ends the chain without re-arming
        // the waypoint.
        if (_waypoints.Count > 0) {
            _waypointScript.Untrigger();
            SetNextWaypoint();
            StartCoroutine(NextPoint());
        }
    }

    private void SetNextWaypoint() {
        Waypoint.transform.position = _waypoints[0];
        // Removing the used entry leaves only positions not yet shown; after Start, three remain.
        _waypoints.RemoveAt(0);

        if (_waypoints.Count == 0) {
            StartCoroutine(ActivateIndicatorText());
        }
    }

    private IEnumerator ActivateIndicatorText() {
        yield return new WaitForSeconds(.5f);
    }
}
