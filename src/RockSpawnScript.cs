/*
 * Launches a rock every RespawnAfter seconds, starting at Start. Each rock is a clone of the
 * prefab placed at this object's position. It gets an instant velocity, low sliding friction, and
 * is destroyed after DestroyAfterSeconds. With the defaults of 15 and 7, two or three rocks exist
 * at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RockSpawnScript : MonoBehaviour
{
    public GameObject Rock;
    public float ForceX;
    public float ForceY;
    public float ForceZ;
    public float DestroyAfterSeconds = 15f;
    public float RespawnAfter = 7f;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SpawnRock());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator SpawnRock()
    {
        GameObject _spawnedRock = Instantiate(Rock, transform.position, Rock.transform.rotation);
        // VelocityChange ignores mass, so (ForceX, ForceY, ForceZ) is added straight to the
        // velocity.
        _spawnedRock.GetComponent<Rigidbody>().AddForce(ForceX, ForceY, ForceZ, ForceMode.VelocityChange);
        // Reading Collider.material gives this collider its own material copy, so the shared
        // physics material is not changed.
        _spawnedRock.GetComponent<Collider>().material.dynamicFriction = 0.01f;
        Destroy(_spawnedRock.GetComponent<Collider>().material, DestroyAfterSeconds);
        // The copied material is destroyed along with its rock.
        Destroy(_spawnedRock, DestroyAfterSeconds);
        yield return new WaitForSeconds(RespawnAfter);
        StartCoroutine(SpawnRock());
    }
}
