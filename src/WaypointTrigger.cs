/*
 * Marks a checkpoint. When a collider tagged Player enters its trigger, it registers itself with
 * GameManager as the current waypoint and updates the active regions. At the End region it also
 * uploads the saved timer as the player's leaderboard score. Respawn position comes from a child
 * named Spawnpoint. In the editor, OnValidate counts start waypoints and logs the result.
 */
using Steamworks;
using UnityEngine;

public class WaypointTrigger : MonoBehaviour
{
    private Transform spawnpoint;
    private string spawnpointName = "Spawnpoint";

    public Region Region;
    [Tooltip("Only have one waypoint of type Start per level!")]
    public WaypointType type;


    private void Awake()
    {
        FindSpawnpoint();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("Player has reached a new waypoint");
            GameManager.Instance.SetWaypoint(gameObject);
            RegionManager.Instance.UpdateRegionLoadings(Region);

            // The upload runs after UpdateRegionLoadings has opened the end panel.
            if (Region == Region.End)
            {
                // The timer is rounded up to whole units, so 83.2 becomes 84.
                LeaderboardManager.Instance.PushLeaderboard(OnUpload, Mathf.CeilToInt(GameState.Instance.Data.Timer));
            }

        }
    }

    /// <summary>
    /// biofailure is true when the Steam call itself failed.
    /// </summary>
    void OnUpload (LeaderboardScoreUploaded_t param, bool biofailure)
    {
        Debug.Log("OnUpload");
        if(biofailure)
        {
            Debug.Log("Score could not be uploaded to Steam");
        }
    }

    private void FindSpawnpoint()
    {
        // Transform.Find matches a direct child by name, not deeper descendants.
        spawnpoint = transform.Find(spawnpointName);

        if (spawnpoint == null)
        {
            Debug.LogError("Can't find a spawnpoint in this waypoint object");
        }
    }

    public Vector3 GetSpawnPointPosition()
    {
        if(spawnpoint == null)
        {
            FindSpawnpoint();
        }
        // Retries the search in case Awake has not run yet; if the child is still missing, reading
        // position throws.
        return spawnpoint.position;
    }

    /// <summary>
    /// Runs in the editor when values change, and scans every object tagged Waypoint.
    /// </summary>
    private void OnValidate()
    {
        GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
        int amountOfStart = 0;

        foreach (GameObject waypoint in waypoints)
        {
            // Each Waypoint-tagged object needs a WaypointTrigger, or GetComponent returns null
            // and this line throws.
            if(waypoint.GetComponent<WaypointTrigger>().type == WaypointType.WAYPOINT_START)
            {
                amountOfStart++;
            }
        }

        if(amountOfStart == 0)
        {
            Debug.Log("There is no start waypoint in this scene!");
        }
        else if (amountOfStart > 1)
        {
            Debug.Log("There are multiple start waypoints in this scene: " + amountOfStart);
        }
        else
        {
            Debug.Log("There is one start waypoint in this scene");
        }
        
    }
}
