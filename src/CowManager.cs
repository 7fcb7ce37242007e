using UnityEngine;

/// <summary>
/// Holds six cows and their spheres, caching spawn positions for kickoff resets.
/// </summary>
public class CowManager : MonoBehaviour
{
    public static CowManager Instance;

    /// <summary>
    /// Entries other than index 0 must be assigned in the inspector; SpawnCows reads every slot.
    /// </summary>
    public GameObject[] cows = new GameObject[6];
    public GameObject[] cowBalls = new GameObject[6];
    public GameObject playerSpawn;
    public GameObject cowPrefab;
    private Vector3[] cowSpawns = new Vector3[6];
    public int playerLayer;
    public int botCowLayer;
    public int mirrorCowLayer;
    public bool AIEnabled;
    public GameObject AIContainer;
    public GameObject blueMiddleCow;
    public GameObject hudContainer;
    public GameObject cameraPrefab;
    public GameObject cameraSpawn;


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        SpawnCows();
    }

    public void SpawnCows()
    {
        if (!AIEnabled)
        {
            PlayerSetup();
            AIContainer.SetActive(true);
            blueMiddleCow.SetActive(false);
        }
        else
        {
            // Define the cows using the middle blue cow
            AIContainer.SetActive(true);
            cows[0] = blueMiddleCow;
            // AI-only mode has no HUD and adds its own camera.
            Destroy(hudContainer);
            Instantiate(cameraPrefab, cameraSpawn.transform); // Adds new camera to use in the main menu
        }

        // Cache the balls and the spawns
        for (int i = 0; i < cows.Length; i++)
        {
            cowSpawns[i] = cows[i].transform.position;
            // The sphere is child 2 and must be cached now, since each CowController detaches its
            // sphere later in Start.
            cowBalls[i] = cows[i].transform.GetChild(2).gameObject;
        }
    }

    private void PlayerSetup()
    {
        // Spawning the player instead of using the one its in the prefab
        cows[0] = Instantiate(cowPrefab, playerSpawn.transform);
        // Child 0 is enabled only for the player, and Portal faces it.
        cows[0].transform.GetChild(0).gameObject.SetActive(true);
        cows[0].GetComponent<CowController>().enabled = true;
        cows[0].layer = playerLayer;
    }

    public void ResetCows()
    {
        // Used the cached spawn positions and balls to set the position of the cows instead
        for (int i = 0; i < cows.Length; i++)
        {
            // The sphere is moved as well, because the cow follows its sphere every frame.
            cowBalls[i].transform.position = cowSpawns[i];
            cows[i].transform.position = cowSpawns[i];
        }
    }
}
