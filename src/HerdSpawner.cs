using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns temporary bot cows for the cowbell and removes them after herd seconds.
/// </summary>
public class HerdSpawner : MonoBehaviour
{
    public static HerdSpawner Instance;

    [SerializeField] GameObject cowPrefab;
    [SerializeField] int cowsToSpawn;
    [SerializeField] GameObject blueCow;

    private int cowsSpawned = 0;
    private AudioSource herdSpawnAudio;
    public float herd = 10;
    private List<GameObject> illusoryCows = new List<GameObject>();
    private List<GameObject> illusoryCowBalls = new List<GameObject>();
    public GameObject portal;
    public Material magicMat;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        herdSpawnAudio = GetComponent<AudioSource>();
    }

    public void SpawnHerd(CowController cow)
    {
        // The cowbell is spent before the herd spawns.
        cow.hasCowbell = false;
        herdSpawnAudio.Play();
        StartCoroutine(SpawnCow());
    }

    private System.Collections.IEnumerator SpawnCow() // Coroutine is needed to set delay between spawns
    {
        // cowsSpawned is reset only by DestroyIllusoryCows, so a spawn loop still running after
        // that reset keeps adding cows.
        while (cowsSpawned < cowsToSpawn)
        {
            // Random point across the pitch at ground height.
            Vector3 spawnPosition = new Vector3(Random.Range(-45, 45), 0, Random.Range(-85, 85));
            yield return new WaitForSecondsRealtime(0.3f); // Set delay

            // Instantiate coroutine object and set up BotCows according to blue cow
            GameObject cow = Instantiate(cowPrefab, spawnPosition, Quaternion.identity);
            // Behaviour is added at runtime, so SetupCow must copy every field from the blue cow
            // before its Start runs next frame.
            cow.AddComponent<BotCowBehaviour>();
            SetupCow(cow);
            illusoryCows.Add(cow);
            cowsSpawned++;

            // Spawn cow portal prefab which was made with Unity particle partem for a portal
            Instantiate(portal, spawnPosition, Quaternion.identity);
        }
    }

    public System.Collections.IEnumerator DestroyIllusoryCows() // Coroutine is needed to set delay between destroys
    {
        // Real seconds, so pausing the game does not extend the herd.
        yield return new WaitForSecondsRealtime(herd);

        foreach (GameObject cow in illusoryCows)
        {
            // Spawn cow portal prefab which was made with Unity particle partem for a portal. 
            Instantiate(portal, cow.transform.position, Quaternion.identity);
            Destroy(cow);
        }

        illusoryCows.Clear();
        // Spheres are detached from their cows, so they need their own destroy pass.
        foreach (GameObject cowBall in illusoryCowBalls)
        {
            Destroy(cowBall);
        }

        illusoryCowBalls.Clear();
        cowsSpawned = 0;
    }

    /// <summary>
    /// Copies settings from the blue cow, so herd cows play for the blue side with blue's goals.
    /// </summary>
    private void SetupCow(GameObject cow) // Method to match parameters, materials and tags between blue AI cow and AI herd
    {
        BotCowBehaviour cowStats = cow.GetComponent<BotCowBehaviour>();
        BotCowBehaviour blueStats = blueCow.GetComponent<BotCowBehaviour>();

        cowStats.maxSpeed = blueStats.maxSpeed;
        cowStats.movePower = blueStats.movePower;
        cowStats.steerPower = blueStats.steerPower;
        cowStats.airDrag = blueStats.airDrag;
        cowStats.groundDrag = blueStats.groundDrag;
        cowStats.detectionRadius = blueStats.detectionRadius;
        cowStats.isBlue = blueStats.isBlue;
        cowStats.ownGoal = blueStats.ownGoal;
        cowStats.oppositeGoal = blueStats.oppositeGoal;
        cowStats.groundLayer = blueStats.groundLayer;
        // Child 2 is the physics sphere and child 1 the mesh, the same layout CowManager expects.
        cowStats.sphereRB = cow.transform.GetChild(2).GetComponent<Rigidbody>(); 
        illusoryCowBalls.Add(cow.transform.GetChild(2).gameObject);
        cow.transform.GetChild(1).GetComponent<MeshRenderer>().material = magicMat;
        cow.tag = blueCow.tag;
        cow.transform.GetChild(2).gameObject.tag = blueCow.transform.GetChild(2).gameObject.tag;
        cow.layer = blueCow.layer;
        cow.transform.GetChild(2).gameObject.layer = blueCow.transform.GetChild(2).gameObject.layer;
    }
}
