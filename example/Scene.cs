/*
 * Load rebuilds the whole match in code. It resets the engine, then makes the ground, the prefab
 * templates, the goals, six bots, the HUD and the managers, and wires their fields together before
 * calling Engine.Load. Until that last call Engine.Wake returns at once, so every Awake finds its
 * fields already filled, whatever order the components were added in. Templates sit under the
 * inactive Prefabs holder and the bots under the inactive AI container, and the managers reach
 * both only through fields. Make, Body, Goal and SetFields are the small builders that Load
 * repeats.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what Unity's scene and prefabs would: builds the objects the scripts expect, sets their
/// serialized fields as Unity's loader does, and loads them. The ground's top is at y = -1, blue
/// defends -z and red +z.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A mask with only bit 6 set, which is the layer the ground is given below, so the mask and
    /// that layer number must change together; the player and bot layers 7 to 9 fall outside it.
    /// </summary>
    private static readonly LayerMask groundLayer = 1 << 6;

    public static void Load(bool ai)
    {
        // A new scene replaces whatever ran before, as quitting and starting again would.
        Engine.Reset();

        GameObject ground = Make("Ground", null);
        ground.layer = 6;
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        // The box is ten units tall and centred at y = -6, so its top sits at -6 + 5 = -1. It
        // spans x from -50 to 50 and z from -95 to 95, which takes in both goals at z = ±92.
        groundBox.center = new Vector3(0, -6, 0);
        groundBox.size = new Vector3(100, 10, 190);

        // Prefabs sit under an inactive holder, so they never run.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);

        GameObject cowPrefab = Make("Cow", prefabs.transform);
        CowController controller = cowPrefab.AddComponent<CowController>();
        controller.enabled = false;
        // maxBoost is public, so it is set directly; the private serialized fields go through
        // SetFields, which needs their exact names.
        controller.maxBoost = 120;
        cowPrefab.AddComponent<AudioSource>();
        SetFields(controller, ("maxSpeed", 20f), ("movePower", 15f), ("steerPower", 120f), ("airDrag", 0.5f), ("groundDrag", 2f),
            ("boostPower", 2f), ("boostDrain", 30f), ("sphereRB", Body(cowPrefab, "Cow")), ("groundLayer", groundLayer));

        // Tags on these templates never show in tag searches or in Program's counts, because
        // FindGameObjectsWithTag skips everything under the inactive holder.
        GameObject ball = Make("Ball", prefabs.transform, "Ball");
        ball.AddComponent<SphereCollider>().radius = 1;
        ball.AddComponent<Rigidbody>().drag = 0.5f;
        ball.AddComponent<AudioSource>();
        ball.AddComponent<BallSoundBehaviour>();

        GameObject hayBale = Make("Hay bale", prefabs.transform, "HayBale");
        // A sphere with no body, so that cows pass through it as they take it.
        hayBale.AddComponent<SphereCollider>().radius = 1;

        GameObject cowbell = Make("Cowbell", prefabs.transform, "Cowbell");
        cowbell.AddComponent<SphereCollider>().radius = 1;
        cowbell.AddComponent<SpinScript>();

        GameObject portal = Make("Portal", prefabs.transform, "Portal");
        portal.AddComponent<Portal>();

        GameObject menuCamera = Make("Menu camera", prefabs.transform, "MainCamera");
        menuCamera.AddComponent<Camera>();

        // Each goal box is 30 wide, 10 tall and 4 deep, centred 92 from the middle at its end.
        GameObject blueGoal = Goal("Blue goal", true, -92);
        GameObject redGoal = Goal("Red goal", false, 92);

        // Three blue bots at z = -40 and three red ones at z = 40 facing -z; the blue middle one
        // stands where the player spawns.
        GameObject container = Make("AI", null);
        container.SetActive(false);
        GameObject[] bots = new GameObject[6];
        for (int i = 0; i < bots.Length; i++)
        {
            bool isBlue = i < 3;
            bots[i] = Make((isBlue ? "Blue cow " : "Red cow ") + (i % 3 + 1), container.transform, "BotCow");
            BotCowBehaviour bot = bots[i].AddComponent<BotCowBehaviour>();
            bots[i].AddComponent<AudioSource>();
            bot.sphereRB = Body(bots[i], "BotCowSphere");
            bot.maxSpeed = 15;
            bot.movePower = 10;
            bot.steerPower = 180;
            bot.airDrag = 0.5f;
            bot.groundDrag = 2;
            bot.isBlue = isBlue;
            bot.ownGoal = (isBlue ? blueGoal : redGoal).transform;
            bot.oppositeGoal = (isBlue ? redGoal : blueGoal).transform;
            bot.groundLayer = groundLayer;
            // x is 20 × (i % 3) - 20, giving -20, 0 and 20. Bot 4, for example, is red, is named
            // Red cow 2 and stands at (0, 0, 40).
            bots[i].transform.position = new Vector3(20 * (i % 3) - 20, 0, isBlue ? -40 : 40);
            bots[i].transform.rotation = Quaternion.Euler(0, isBlue ? 0 : 180, 0);
        }

        // The order of the HUD's children is relied on. Program reads the scoreboard as child 0,
        // with its five texts in this order, and the cowbell icon as child 2.
        GameObject hud = Make("HUD", null);
        Canvas canvas = hud.AddComponent<Canvas>();
        GameObject scoreboard = Make("Scoreboard", hud.transform);
        foreach (string text in new[] { "0", "5", ":", "00", "0" })
        {
            Make("Text", scoreboard.transform).AddComponent<TextMeshProUGUI>().text = text;
        }
        GameObject metre = Make("Boost metre", hud.transform);
        BoostMetre boostMetre = metre.AddComponent<BoostMetre>();
        boostMetre.haySlider = metre.AddComponent<Slider>();
        GameObject icon = Make("Cowbell icon", hud.transform);
        HasCowbellIcon hasCowbellIcon = icon.AddComponent<HasCowbellIcon>();
        hasCowbellIcon.noCowbell = new Sprite { name = "noCowbell" };
        hasCowbellIcon.cowBell = new Sprite { name = "cowbell" };
        // The sprites are named so that the status line can print which one the icon shows; the
        // icon starts without a cowbell.
        icon.AddComponent<Image>().sprite = hasCowbellIcon.noCowbell;

        GameManager gameManager = Make("GameManager", null).AddComponent<GameManager>();
        gameManager.HUD = canvas;
        gameManager.boostMetre = boostMetre;
        gameManager.testCam = Make("Test camera", null).AddComponent<Camera>();

        CowManager cowManager = Make("CowManager", null).AddComponent<CowManager>();
        // Slot 0 is left null. bots[1], the blue middle bot, is kept out of this list and is
        // passed on its own below.
        cowManager.cows = new[] { null, bots[0], bots[2], bots[3], bots[4], bots[5] };
        cowManager.playerSpawn = Make("Player spawn", null, "Untagged", new Vector3(0, 0, -40));
        cowManager.cowPrefab = cowPrefab;
        cowManager.playerLayer = 7;
        cowManager.botCowLayer = 8;
        cowManager.mirrorCowLayer = 9;
        cowManager.AIContainer = container;
        cowManager.blueMiddleCow = bots[1];
        cowManager.hudContainer = hud;
        cowManager.cameraPrefab = menuCamera;
        cowManager.cameraSpawn = Make("Camera spawn", null, "Untagged", new Vector3(0, 60, -120));
        cowManager.AIEnabled = ai;

        Make("BallSpawner", null).AddComponent<BallSpawner>().ballprefab = ball;

        PowerUpManager powerUpManager = Make("PowerUpManager", null).AddComponent<PowerUpManager>();
        foreach (Vector3 point in new[] { new Vector3(0, 0, -25), new Vector3(0, 0, 25), new Vector3(-40, 0, -60),
            new Vector3(40, 0, -60), new Vector3(-40, 0, 60), new Vector3(40, 0, 60) })
        {
            // Six hay points, mirrored across z = 0: two on the centre line at z = ±25 and four at
            // x = ±40, z = ±60.
            powerUpManager.spawnPoints.Add(Make("Hay spawn", null, "Untagged", point).transform);
        }
        SetFields(powerUpManager, ("hayRespawnTime", 5f), ("hayBalePrefab", hayBale), ("cowbellPrefab", cowbell),
            ("cowbellSpawn", Make("Cowbell spawn", null, "Untagged", new Vector3(0, 0, -32)).transform));

        GameObject herdSpawner = Make("HerdSpawner", null);
        herdSpawner.AddComponent<AudioSource>();
        HerdSpawner herd = herdSpawner.AddComponent<HerdSpawner>();
        herd.portal = portal;
        herd.magicMat = new Material();
        SetFields(herd, ("cowPrefab", cowPrefab), ("cowsToSpawn", 5), ("blueCow", bots[1]));

        // This call comes last so that every field above is set before the first Awake; active
        // objects then wake in the order they were made.
        Engine.Load();
    }

    private static GameObject Make(string name, Transform parent, string tag = "Untagged", Vector3 position = default)
    {
        GameObject made = new GameObject(name);
        made.tag = tag;
        made.transform.parent = parent;
        made.transform.position = position;
        return made;
    }

    // A cow's children: 0 its camera (off until it is the player's), 1 its mesh, 2 its physics sphere.
    private static Rigidbody Body(GameObject cow, string sphereTag)
    {
        GameObject camera = Make("Camera", cow.transform, "MainCamera");
        camera.AddComponent<Camera>();
        camera.SetActive(false);
        Make("Mesh", cow.transform).AddComponent<MeshRenderer>();
        GameObject sphere = Make("Sphere", cow.transform, sphereTag);
        sphere.AddComponent<SphereCollider>().radius = 1;
        // Each physics sphere's cow field points back at the cow that owns it. The Rigidbody is
        // added last, and it is what the caller stores.
        SetFields(sphere.AddComponent<CowSphereCollision>(), ("cow", cow));
        return sphere.AddComponent<Rigidbody>();
    }

    private static GameObject Goal(string name, bool isBlue, float z)
    {
        GameObject goal = Make(name, null, "Untagged", new Vector3(0, 0, z));
        goal.AddComponent<BoxCollider>().size = new Vector3(30, 10, 4);
        goal.AddComponent<AudioSource>();
        goal.AddComponent<GoalDetector>().isBlue = isBlue;
        return goal;
    }

    // Sets private [SerializeField] fields, as Unity's loader does.
    private static void SetFields(object target, params (string name, object value)[] fields)
    {
        foreach ((string name, object value) in fields)
        {
            // NonPublic without Public finds only non-public fields. A misspelt name, or a private
            // field declared on a base class, gives null here, and the call then throws a
            // NullReferenceException.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
