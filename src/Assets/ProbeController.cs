using UnityEngine;

public class ProbeController : MonoBehaviour
{
    public LevelManager levelManager;
    public string boostUpwardsAxis;
    public Vector3 boostVelocity;

    public GameObject deathActivatedUIComponent;
    private Rigidbody probeBody;

    public LayerMask detectObstacleMask;
    public LayerMask detectSightMask;
    public bool forcePhoto;
    public PhotographyHandler photographyHandler;
    public GameObject photographyHandlerPrefab;
    private bool isDying;

    // Start is called before the first frame update
    void Start()
    {
        if (!probeBody) probeBody = GetComponent<Rigidbody>();
        // PhotographyHandler doesn't get recreated by Unity when we reset from the death loop, but other things get recreated.
        photographyHandler = FindObjectOfType<PhotographyHandler>();
        if (photographyHandler == null) {
            GameObject handlerObject = Instantiate(photographyHandlerPrefab);
            photographyHandler = handlerObject.GetComponent<PhotographyHandler>();
        }

        levelManager.photoHandler = photographyHandler;
    }

    void Update()
    {
        // When we're already dying, don't let the player keep going.
        if (isDying) {
            return;
        }

        if (Input.GetButtonUp(boostUpwardsAxis) || Input.GetMouseButtonUp(0))
        {
            this.probeBody.velocity = boostVelocity;
        }
    } // Update()

    public void TryToPhotograph(bool forceThrough) {
        // Site forward direction represents the way built into the textures of the spawner.
        GameObject spawnedSite = GameObject.FindGameObjectWithTag("SpawnedSite");

        levelManager.AddSightsScore(
            photographyHandler.TakePhoto(gameObject, spawnedSite)
        );
    }

    public void OnTriggerEnter(Collider other) {
        print("TriggerEnter");

        this.deathActivatedUIComponent.SetActive(true);
        isDying = true;

        // only the asteroid surface and obstacles freeze the game.
        if (other.tag.Equals("AsteroidSurface") ||
                other.tag.Equals("SpawnedObstacle")) {
            Time.timeScale = 0f;
        } else {
            Time.timeScale = .5f;
            probeBody.useGravity = false;
            this.probeBody.constraints = RigidbodyConstraints.None;
            this.probeBody.velocity = new Vector3(-.5f, 1, 0);
        }

        levelManager.ProbeDied();
    }
}
