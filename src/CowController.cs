using UnityEngine;

/// <summary>
/// Player cow that steers a detached physics sphere, with a hay boost and cowbell pickups.
/// </summary>
public class CowController : MonoBehaviour
{
    [SerializeField] private float maxSpeed;
    [SerializeField] private float movePower;
    [SerializeField] private float steerPower;
    [SerializeField] private float airDrag;
    [SerializeField] private float groundDrag;
    [SerializeField] private float boostPower;
    [SerializeField] private float boostDrain;
    [SerializeField] private Rigidbody sphereRB;
    [SerializeField] private LayerMask groundLayer;

    public float boostCurrent;
    private float boostMultiplier = 1f;
    public float maxBoost;
    private float steering;
    private bool isGrounded;

    private float currentSpeed;
    private float targetSpeed;
    public BoostMetre boostMetre;
    private AudioSource gallopSFX;
    public bool hasCowbell;

    void Start()
    {
        // The sphere takes the cow's layer so layer-based collision rules treat them alike.
        sphereRB.gameObject.layer = this.gameObject.layer;
        sphereRB.transform.parent = null;
        boostMetre = GameManager.Instance.boostMetre;
        GameManager.Instance.SetHUD();
        CowStartup();
    }

    // Reused in the reset pattern to make resetting the player easily.
    public void CowStartup()
    {
        sphereRB.transform.position = transform.position;
        boostCurrent = maxBoost / 3;

        gallopSFX = GetComponent<AudioSource>();
        float randomStart = Random.Range(0f, 11f);
        gallopSFX.time = randomStart;
        gallopSFX.Play();

        boostMetre.SetMax(maxBoost);
        boostMetre.SetHayMetre(boostCurrent);
    }

    private void Update()
    {
        //Spawns a portal of BotCows if powerup is collected and F is pressed. Also destroys them after 10 seconds with coroutine
        if (Input.GetKeyDown(KeyCode.F) && hasCowbell)
        {
            HerdSpawner.Instance.SpawnHerd(this);
            // The destroy timer starts at the same time as spawning, so cows that spawn late live
            // for less than the herd time.
            StartCoroutine(HerdSpawner.Instance.DestroyIllusoryCows());
        }

        // Clamps boost so it doesnt go past max or 0
        if (boostCurrent > maxBoost)
        {
            boostCurrent = maxBoost;
        }

        if(boostCurrent < 0)
        {
            boostCurrent = 0;
        }

        // 1 equals no boost effect, allows for boost to be multiplied with currentSpeed in fixed update while not boosting.
        if (Input.GetKey(KeyCode.Space) && boostCurrent > 0)
        {
            boostMultiplier = boostPower;
            boostCurrent -= boostDrain * Time.deltaTime;
            // Caps the boost multiplier at 10 whatever boostPower is set to.
            boostMultiplier = Mathf.Clamp(boostMultiplier, 0, 10);
        }
        else
        {
            boostMultiplier = 1f;
        }

        steering = Input.GetAxisRaw("Horizontal");
        targetSpeed = Input.GetAxisRaw("Vertical") * movePower;
        // Half power in the air.
        targetSpeed *= isGrounded ? 1f : 0.5f;
        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, Time.deltaTime * movePower);
        // The sphere moves first in physics, and the visible cow follows it.
        transform.position = sphereRB.transform.position;
        float newSteering = steering * steerPower * Time.deltaTime;
        transform.Rotate(0f, newSteering, 0f, Space.World);
        RaycastHit hit;
        isGrounded = Physics.Raycast(transform.position, -transform.up, out hit, 10, groundLayer);
        // Tilts the cow to match the ground normal.
        transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;

        if (isGrounded)
        {
            sphereRB.drag = groundDrag;
        }
        else
        {
            sphereRB.drag = airDrag;
        }

        // Update the boost metre
        boostMetre.SetHayMetre(boostCurrent);
    }

    private void FixedUpdate()
    {
        // boostMultiplier is 1 normally and boostPower, capped at 10, while you are boosting.
        sphereRB.AddForce(transform.forward*currentSpeed*boostMultiplier, ForceMode.Acceleration);

        if (sphereRB.velocity.magnitude > maxSpeed)
        {
            sphereRB.velocity = sphereRB.velocity.normalized * maxSpeed;
        }
        gallopSFX.volume = sphereRB.velocity.magnitude / maxSpeed;

        if (!isGrounded) // Adds gravity in the air to make the sphere fall faster.
        {
            sphereRB.AddForce(transform.up * -30f);
        }
    }

    /// <summary>
    /// Called by CowSphereCollision because contacts land on the detached sphere, not this object.
    /// </summary>
    public void Collisions(Collision collision) // Method in order to give the logic to the child object as the collisions only work with the parent
    {
        if (collision.gameObject.CompareTag("HayBale"))
        {
            // Each bale gives a third of max boost; the Update clamp trims any excess.
            boostCurrent += maxBoost / 3;
            Transform closestSpawnPoint = null;
            // Only spawn points within 35 units count; if none are that close, closestSpawnPoint stays
            // null and is passed to HayRespawn.
            float closestDistance = 35f;
            
            // From the spawnpoint list, find which is closers to the cowy, respawn hay from there.
            foreach (Transform spawnPoint in PowerUpManager.Instance.spawnPoints)
            {
                float distance = Vector3.Distance(transform.position, spawnPoint.position);
                if (distance < closestDistance)
                {
                    closestSpawnPoint = spawnPoint;
                    closestDistance = distance;
                }
            }

            Destroy(collision.gameObject);
            StartCoroutine(PowerUpManager.Instance.HayRespawn(closestSpawnPoint));
        }

        //if the player doensnt have a cowbell, get one and then destor it to then respawn it.
        if (collision.gameObject.CompareTag("Cowbell") && !hasCowbell)
        {
            hasCowbell = true;
            Destroy(collision.gameObject);
            StartCoroutine(PowerUpManager.Instance.CowbellSpawn());
        }
    }
}
