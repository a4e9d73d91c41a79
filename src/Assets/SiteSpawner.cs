/*
 * Spawns copies of the site prefab under the asteroid object every secondsBetweenSpawns and shows
 * an incoming sign for incomingSightSignDuration after each spawn. Start hides the sign and starts
 * the spawn loop. Each copy gets a random scale and is placed at the spawner, raised along the
 * spawner's up axis. Its rotation combines the spawner's and the prefab's rotations, and its
 * Lifetime is set when that component is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SiteSpawner : MonoBehaviour
{
    public GameObject sitePrefab;
    public float secondsBetweenSpawns;
    public float secondsTillFirstSpawn;
    public float featureHeightVariability = 0;
    public float featureSizeVariability = 0;
    public GameObject asteroidObject;
    public float obstacleLifetime;

    public GameObject incomingSightDisplay;
    public float incomingSightSignDuration;

    // Start is called before the first frame update
    public void Start()
    {
        this.incomingSightDisplay.SetActive(false);

        // Start the coroutine and its heartbeat (SpawnSitesRepeatedly).
        StartCoroutine("SpawnSitesRepeatedly");
    }


    /* 
     * Spawns a new site after every secondsBetweenSpawns.
     */
    IEnumerator SpawnSitesRepeatedly()
    {
        while (true)
        {
            // The wait comes before the spawn, so the first site appears after one full interval,
            // not at start.
            yield return new WaitForSeconds(this.secondsBetweenSpawns);
            this.SpawnNextFeature();
        }
    }

    private void SpawnNextFeature()
    {
        this.incomingSightDisplay.SetActive(true);
        // Restarting the hide timer keeps the sign on for a full duration after the latest spawn,
        // even if spawns overlap.
        StopCoroutine("DisableSiteDisplay");
        StartCoroutine("DisableSiteDisplay");

        // Modifications resource: https://answers.unity.com/questions/1523649/instantiate-with-parent-doesnt-work.html
        GameObject newObstacle = Instantiate(
                this.sitePrefab, 
                Vector3.zero,
                this.sitePrefab.transform.rotation);

        newObstacle.transform.parent = this.asteroidObject.transform;

        // With a variability of 0.2 the factor lies between 0.8 and 1.2, so the prefab's scale
        // changes by at most 20 percent either way.
        float randomScaleFactor = Random.Range(1 - this.featureSizeVariability,1 + this.featureSizeVariability);
        newObstacle.transform.localScale = newObstacle.transform.localScale * randomScaleFactor;

        newObstacle.transform.position = transform.position;

        // The height is never below 0.5; with a variability of 1 it lies between 0.5 and 1.5.
        float spawnHeight = 0.5f + UnityEngine.Random.Range(0f, this.featureHeightVariability);
        newObstacle.transform.position += transform.up * spawnHeight;

        // Adds Euler angles component by component, so (0,0,30) plus (90,0,0) gives (90,0,30).
        newObstacle.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + this.sitePrefab.transform.rotation.eulerAngles);

        // Instance lifetime code...
        Lifetime lifeController = newObstacle.GetComponent<Lifetime>();
        if (lifeController) {
            lifeController.lifeTime = this.obstacleLifetime;
        }
    }


    IEnumerator DisableSiteDisplay()
    {
        yield return new WaitForSeconds(this.incomingSightSignDuration);
        this.incomingSightDisplay.SetActive(false);
    }
}
