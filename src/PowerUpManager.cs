/*
 * Keeps one persistent manager that places a hay bale at every spawn point on start and spawns a
 * cowbell after a real-time delay. It also respawns a hay bale at a given point after its own
 * delay. Live bales are tracked in a list, and destroyed entries are pruned once fewer than four
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    public static PowerUpManager Instance;

    [SerializeField] float hayRespawnTime;
    [SerializeField] GameObject hayBalePrefab;
    [SerializeField] GameObject cowbellPrefab;
    [SerializeField] Transform cowbellSpawn;

    public float cowbellSpawnTimer = 30;
    /// <summary>
    /// Start places one bale at each entry.
    /// </summary>
    public List<Transform> spawnPoints = new List<Transform>();

    [System.NonSerialized]
    public List<GameObject> hayBales = new List<GameObject>();
    [System.NonSerialized]
    public GameObject cowbell;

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
    }

    private void Start()
    {
        for (int i = 0; i < spawnPoints.Count; i++)
        {
            GameObject hayBale = Instantiate(hayBalePrefab, spawnPoints[i].position, Quaternion.identity);
            hayBales.Add(hayBale);
        }
        StartCoroutine(CowbellSpawn());
    }

    private void Update()
    {
        if (hayBales.Count < 4)
        {
            // Check for removed hay bales and remove them from the list
            for (int i = 0; i < hayBales.Count; i++)
            {
                // Destroyed bales compare equal to null through Unity's object equality, so they
                // are caught here.
                if (hayBales[i] == null)
                {
                    hayBales.RemoveAt(i);
                }
            }
        }
    }

    public System.Collections.IEnumerator CowbellSpawn()
    {
        // The wait uses real time, so it is unaffected by time scale.
        yield return new WaitForSecondsRealtime(cowbellSpawnTimer);
        cowbell = Instantiate(cowbellPrefab, cowbellSpawn.position, Quaternion.identity);
    }

    public System.Collections.IEnumerator HayRespawn(Transform spawnPoint)
    {
        yield return new WaitForSecondsRealtime(hayRespawnTime);
        GameObject hayBale = Instantiate (hayBalePrefab, spawnPoint.position, Quaternion.identity);
        hayBales.Add (hayBale);

    }
}
