/*
 * Keeps one scene-level manager that picks where the player appears, creates the player and
 * connects the camera, lantern UI, light and snow effects to it. Start picks the respawn point. It
 * first looks for the waypoint whose Region matches the saved checkpoint, and otherwise takes the
 * first waypoint of start type. It spawns the player only when the saved intro is finished.
 * SpawnPlayer needs that chosen point, so it cannot work before one is set. Respawn removes the
 * lantern, waits, resets the narrator stopwatch and spawns again. SetWaypoint moves the respawn
 * point, toggles waypoint animators and records the new checkpoint in the saved state.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    [HideInInspector]
    public NarratorFeedback Narrator;

    private GameObject _respawnPoint;

    [SerializeField]
    public GameObject[] playerPrefabs;
    [SerializeField]
    public GameObject LightPrefab;

    public bool GamePaused = false;

    /// <summary>
    /// Last type passed to SpawnPlayer, read back through GetPlayerType.
    /// </summary>
    private DummyType _playerType;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
        }

        // Looked up on each enable and stays null if the scene has no NarratorFeedback, which
        // Respawn checks before using it.
        Narrator = FindObjectOfType<NarratorFeedback>();

        //Hide Mouse
        Cursor.visible = false;
    }

    private void OnDisable()
    {
        Cursor.visible = true;
    }

    private void Start()
    {
        //Spawn player at start point
        WaypointTrigger[] WaypointList = FindObjectsOfType<WaypointTrigger>();
        //Set spawn point to checkpoint
        foreach(var waypoint in WaypointList)
        {
            if (GameState.Instance.Data.Checkpoint == waypoint.Region)
            {
                _respawnPoint = waypoint.gameObject;
                break;
            }
        }
        //If Checkpoint not found, use standard start point
        if(_respawnPoint == null)
        {
            foreach (var waypoint in WaypointList)
            {
                if (waypoint.type == WaypointType.WAYPOINT_START)
                {
                    _respawnPoint = waypoint.gameObject;
                    break;
                }
            }
        }

        if(_respawnPoint == null)
        {
            Debug.LogError("Couldn not spawn the player - spawn point not found");
            return;
        }

        //Don't spawn player if intro has been skipped or not finished.
        if (GameState.Instance.Data.IntroFinished)
        {
            SpawnPlayer(GameState.Instance.Data.DummyType);
        }
    }

    /// <summary>
    /// Runs as a coroutine, so callers must start it with StartCoroutine. The 1.5 second pause
    /// falls between removing the old lantern and spawning the new player, which brings its own
    /// lantern.
    /// </summary>
    public IEnumerator Respawn(DummyType type)
    {
        //Remove Lantern
        Destroy(GameObject.FindGameObjectWithTag("PlayerLight"));
        yield return new WaitForSeconds(1.5f);
        //Reset narrator stopwatch
        if (Narrator != null && Narrator.enabled)
        {
            Narrator.ResetStopwatch();
        }
        //Spawn Player
        SpawnPlayer(type);
    }

    public DummyType GetPlayerType()
    {
        return _playerType;
    }

    public GameObject SpawnPlayer(DummyType type)
    {
        _playerType = type;

        GameObject old = GameObject.FindGameObjectWithTag("Player");
        if (old != null)
        {
            Destroy(old);
        }
        // The prefab index is the enum's integer value, so playerPrefabs must hold one entry per
        // DummyType in the same order.
        GameObject player = Instantiate(playerPrefabs[(int)type], _respawnPoint.GetComponent<WaypointTrigger>().GetSpawnPointPosition(), _respawnPoint.transform.rotation);

        //Set particle target to player
        if (FindObjectOfType<LightScript>() != null)
        {
            FindObjectOfType<LightScript>().SetTarget(player.gameObject.transform);
        }
        //Set snow fall target to player
        if (FindObjectOfType<SnowFallScript>() != null)
        {
            FindObjectOfType<SnowFallScript>().SetTarget(player.gameObject.transform);
        }
        //Set Camera Target
        var cam = FindObjectOfType<WelnoLio.RagdollTemplate.Scripts.Tools.BzFreeLookCam>();
        // Requires the prefab to have at least two children; the second one becomes the camera
        // pivot.
        cam.Pivot = player.transform.GetChild(1).transform;
        cam.enabled = true;

        //Instantiate Lantern UI
        GameObject lightGO = Instantiate(LightPrefab);
        var targetChildren = lightGO.GetComponentsInChildren<UnityStandardAssets.Utility.FollowTarget>();
        lightGO.GetComponentInChildren<ManageLight>().InitialisePlayer(player);
        foreach (var target in targetChildren)
        {
            target.target = player.transform;
        }

        StartCoroutine(SetSnowFall());

        return player;
    }

    private IEnumerator SetSnowFall()
    {
        yield return new WaitForSeconds(1);
        var sf = FindObjectOfType<SnowFallScript>();
        if (sf != null)
        {
            sf.ResetPlayerTarget();
        }
    }

    public void SetWaypoint(GameObject waypoint)
    {
        // Only a different previous waypoint is switched off, so activating the current waypoint
        // again keeps its animator on and leaves the saved checkpoint (the Region that Start
        // matches on the next load) unchanged.
        if(_respawnPoint && !waypoint.Equals(_respawnPoint))
        {
            _respawnPoint.GetComponentInChildren<Animator>().SetBool("Active", false);
        }
        waypoint.GetComponentInChildren<Animator>().SetBool("Active", true);

        if (!waypoint.Equals(_respawnPoint))
        {
            _respawnPoint = waypoint;
            if(GameState.Instance != null)
            {
                GameState.Instance.Data.Checkpoint = _respawnPoint.GetComponent<WaypointTrigger>().Region;
            }
        }
    }
}
