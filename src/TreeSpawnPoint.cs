/*
 * Spawns a tree here and moves it through the waypoints, each at its own speed. After the last
 * waypoint the tree is destroyed and respawned at the start. While fewer than three spawn points
 * exist at start, it creates another spawn point after 8 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class TreeSpawnPoint : MonoBehaviour
{
    public GameObject TreeSpawn;
    public GameObject Tree;
    public SpawnPoint[] SpawnPoints;

    private int _index;

    private GameObject _tree;

    void Start()
    {
        if (FindObjectsOfType<TreeSpawnPoint>().Length < 3)
        {
            StartCoroutine(SpawnTreeSpawnPoint());
        }

        _tree = Instantiate(Tree, transform.position, Tree.transform.rotation);
    }

    private IEnumerator SpawnTreeSpawnPoint()
    {
        yield return new WaitForSeconds(8);
        Instantiate(TreeSpawn, transform.position, transform.rotation);
    }

    void Update()
    {
        _tree.transform.position = Vector3.MoveTowards(_tree.transform.position, SpawnPoints[_index].EndPosition, SpawnPoints[_index].Speed * Time.deltaTime);

        // Exact equality works because MoveTowards lands exactly on the target once it is within
        // one step.
        if (_tree.transform.position == SpawnPoints[_index].EndPosition)
        {
            _index++;

            if (_index >= SpawnPoints.Length)
            {
                _index = 0;
                Destroy(_tree);
                _tree = Instantiate(Tree, transform.position, Tree.transform.rotation);
            }
        }
    }

    [Serializable]
    public class SpawnPoint
    {
        public Vector3 EndPosition;
        public float Speed;
    }
}
