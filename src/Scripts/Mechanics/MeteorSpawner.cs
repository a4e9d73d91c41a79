/*
 * Drops meteors from random points across a spawning area and speeds up how often they come. Start
 * launches SpawnMeteorsRepeatedly, which waits, spawns the first meteor, starts
 * ReduceSpawnTimeEveryTenSeconds and then spawns in a loop. The two coroutines share
 * timeBetweenMeteorSpawns: the spawn loop reads it and the reduction coroutine lowers it. Both
 * coroutines are started by string name, so renaming either method stops it from running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeteorSpawner : MonoBehaviour
{
    public GameObject meteorPrefab;
    public GameObject meteorSpawningArea;
    public float timeBetweenMeteorSpawns;
    public float timeTillFirstMeteor;
    /// <summary>
    /// Taken off timeBetweenMeteorSpawns once every 10 seconds until the interval reaches
    /// minimumTimeBetweenMeteorSpawns.
    /// </summary>
    public float reductionInTimeBetweenSpawnsPer10Seconds;
    public float minimumTimeBetweenMeteorSpawns;
    public float spawningSpeed;
    public float meteorLifetime;
    
    // Start is called before the first frame update
    public void Start()
    {
        StartCoroutine("SpawnMeteorsRepeatedly");
    }

    IEnumerator SpawnMeteorsRepeatedly()
    {
        yield return new WaitForSeconds(timeTillFirstMeteor);
        SpawnMeteor();
        // Started only after the first spawn, so the first reduction happens timeTillFirstMeteor +
        // 10 seconds after Start.
        StartCoroutine("ReduceSpawnTimeEveryTenSeconds");


        while (true)
        {
            // The interval is read again on each pass, so a reduction takes effect at the next
            // wait.
            yield return new WaitForSeconds(timeBetweenMeteorSpawns);
            SpawnMeteor();
        }
    }

    void SpawnMeteor()
    {
        Mesh  spawningMesh = meteorSpawningArea.GetComponent<MeshFilter>().mesh;
        Bounds spawningBounds = spawningMesh.bounds;

        // The limits are half the mesh bounds times the area's scale, centred on the area's
        // position. For example, a mesh size of 10 with a scale of 2 gives offsets from -10 to 10.
        float leftSpawnLimit = -meteorSpawningArea.transform.localScale.x * spawningBounds.size.x / 2;
        float bottomSpawnLimit = -meteorSpawningArea.transform.localScale.z * spawningBounds.size.z / 2;
        float rightSpawnLimit = meteorSpawningArea.transform.localScale.x * spawningBounds.size.x / 2;
        float topSpawnLimit = meteorSpawningArea.transform.localScale.z * spawningBounds.size.z / 2;

        float randomX = Random.Range(leftSpawnLimit, rightSpawnLimit);
        float randomZ = Random.Range(bottomSpawnLimit, topSpawnLimit);
        Vector3 spawnPosition = meteorSpawningArea.transform.position;
        // Offsets follow the area's right and forward axes, so a rotated area still spawns across
        // its own surface.
        spawnPosition += randomX * meteorSpawningArea.transform.right;
        spawnPosition += randomZ * meteorSpawningArea.transform.forward;

        GameObject theMeteorInstance = Instantiate(meteorPrefab,spawnPosition,Quaternion.identity);
        Rigidbody meteorRigidbody=theMeteorInstance.GetComponent<Rigidbody>();
        // Meteors fly along the area's down axis and are turned to face that direction.
        meteorRigidbody.velocity =-meteorSpawningArea.transform.up * spawningSpeed;
        meteorRigidbody.transform.forward = meteorRigidbody.velocity;
        meteorRigidbody.angularVelocity = Vector3.forward * 10f;
        // The prefab needs Rigidbody and Lifetime components. The value is set before
        // Lifetime.Start runs, so it replaces the default.
        theMeteorInstance.GetComponent<Lifetime>().lifeTime = meteorLifetime;
    }
    
    IEnumerator ReduceSpawnTimeEveryTenSeconds()
    {
        while (true)
        {
            yield return new WaitForSeconds(10f);
            // Example: interval 2, reduction 0.3, minimum 1 gives 1.7, 1.4, 1.1, then 0.8, which
            // is clamped to 1 and ends the loop.
            timeBetweenMeteorSpawns-= reductionInTimeBetweenSpawnsPer10Seconds;
            Debug.Log("Reducing meteor spawn time to "+ timeBetweenMeteorSpawns);
            if(timeBetweenMeteorSpawns< minimumTimeBetweenMeteorSpawns)
            {
                timeBetweenMeteorSpawns = minimumTimeBetweenMeteorSpawns;
                break;
            }
        }
    }
}
