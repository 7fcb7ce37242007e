/*
 * Drives whole matches through Program.Run, one input line at a time, such as "W 50" or "W+Space
 * 50", and checks the status line it returns, the console it prints and the scene reached through
 * the CowManager and GameManager singletons. Each test first calls Scene.Load, with true for a
 * match played only by bots, so that every test starts from a fresh scene. The helpers Play,
 * Printed and Hit are also used by RuleTests through a static import.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each job of the match, started and played as the example does.
/// </summary>
public class JobTests
{
    public static string Play(string line, bool ai = false)
    {
        return Program.Run(line, ai);
    }

    /// <summary>
    /// The first cow is the one the player drives, and it sits on its own rolling sphere, whose
    /// rigidbody PlayerSphere gives.
    /// </summary>
    public static CowController Player => CowManager.Instance.cows[0].GetComponent<CowController>();

    public static Rigidbody PlayerSphere => CowManager.Instance.cowBalls[0].GetComponent<Rigidbody>();

    public static GameObject Ball => GameObject.FindGameObjectsWithTag("Ball")[0];

    // Runs the line with the console caught, and returns what it printed.
    public static string Printed(string line)
    {
        // The old writer is put back in the finally block, so a Play that throws does not leave
        // later tests printing into this buffer.
        TextWriter console = Console.Out;
        StringWriter caught = new StringWriter();
        Console.SetOut(caught);
        try
        {
            Play(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return caught.ToString();
    }

    [Fact]
    public void MatchStartsWithThePlayerAtItsSpawnAndAFullHud()
    {
        Scene.Load(false);
        // From a fresh load, one frame already gives the clock at 5:00, 40 of 120 hay, the cow at
        // its spawn at z -40, six bales and five bots.
        Assert.EndsWith("| 0 5:00 0 | hay 40/120 | icon noCowbell | cow 0.0,-40.0 | ball 0.0,0.0 | bales 6 | cowbells 0 | bots 5 | portals 0", Play("- 1"));
        Assert.True(GameManager.Instance.testCam == null);
        // A second manager, as a reload makes, adds no player cow.
        UnityEngine.Object.Instantiate(CowManager.Instance, null);
        Assert.Single(GameObject.FindGameObjectsWithTag("Cow"));
    }

    [Fact]
    public void DrivingThrottlesSteersAndIsCapped()
    {
        Scene.Load(false);
        Play("W 50");
        Assert.True(Player.transform.position.z > -39);
        Play("D 25");
        Assert.True(Player.transform.forward.x > 0.5f);
        Assert.Equal(PlayerSphere.transform.position.z, Player.transform.position.z, 3);
        // Setting 50 directly and stepping one frame checks the cap, which must bring the speed
        // back to 20 or less.
        PlayerSphere.velocity = new Vector3(0, 0, 50);
        Play("- 1");
        Assert.True(PlayerSphere.velocity.magnitude <= 20);
    }

    [Fact]
    public void BoostPushesHarderAndDrainsHay()
    {
        Scene.Load(false);
        Play("W 50");
        float unboosted = PlayerSphere.velocity.magnitude;
        // Reloading makes the boosted run start from the same spawn and speed as the plain one;
        // fifty boosted frames take hay from 40 to 10.
        Scene.Load(false);
        Assert.Contains("hay 10/120", Play("W+Space 50"));
        Assert.True(PlayerSphere.velocity.magnitude > 1.5f * unboosted);
    }

    [Fact]
    public void HayBaleFillsTheMetreAndComesBack()
    {
        Scene.Load(false);
        // Driving forward 150 frames reaches the bale ahead of the spawn, lifting hay from 40 to
        // 80 with the cow near z -2.
        Assert.Contains("hay 80/120 | icon noCowbell | cow 0.0,-2", Play("W 150"));
        Assert.Contains("bales 5", Play("- 200"));
        Assert.Contains("bales 6", Play("- 60"));
    }

    [Fact]
    public void CowbellAppearsAfterThirtySecondsAndIsPickedUp()
    {
        Scene.Load(false);
        // The frame counts bracket 1500, which at fifty frames a second is the thirty seconds in
        // the test's name.
        Assert.Contains("cowbells 0", Play("- 1490"));
        Assert.Contains("cowbells 1", Play("- 20"));
        GameObject cowbell = GameObject.FindGameObjectsWithTag("Cowbell")[0];
        Quaternion turned = cowbell.transform.rotation;
        float height = cowbell.transform.position.y;
        Play("- 25");
        // The cowbell must bob up and down and spin while it waits.
        Assert.NotEqual(height, cowbell.transform.position.y);
        Assert.NotEqual(turned, cowbell.transform.rotation);
        Assert.Contains("icon cowbell", Play("W 100"));
        Assert.True(Player.hasCowbell);
        // After the pickup no new cowbell comes within 1390 frames, and one does within the next
        // 100.
        Assert.Contains("cowbells 0", Play("- 1390"));
        Assert.Contains("cowbells 1", Play("- 100"));
    }

    [Fact]
    public void CowbellCallsAHerdThatLeavesAfterTenSeconds()
    {
        Scene.Load(false);
        Play("- 1");
        // Setting the flag directly skips driving to a cowbell.
        Player.hasCowbell = true;
        Play("F 1");
        Assert.False(Player.hasCowbell);
        // The herd adds five bots and five portals; the portals then close while the bots stay,
        // and reopen when the herd leaves.
        Assert.Contains("bots 10 | portals 5", Play("- 100"));
        GameObject portal = GameObject.FindGameObjectsWithTag("Portal")[0];
        Vector3 toPlayer = CowManager.Instance.cows[0].transform.GetChild(0).position - portal.transform.position;
        Assert.True(Vector3.Angle(portal.transform.forward, toPlayer) < 1);
        Assert.Contains("bots 10 | portals 0", Play("- 200"));
        Assert.Contains("bots 5 | portals 5", Play("- 200"));
    }

    [Fact]
    public void BotsHeadBehindTheBallOrHalfwayHomeWhenItIsUp()
    {
        Scene.Load(true);
        // Passing true plays the line with the bots in charge, and each bot's engine volume must
        // follow its speed divided by 15.
        Play("- 100", true);
        foreach (GameObject bot in GameObject.FindGameObjectsWithTag("BotCow"))
        {
            float speed = bot.GetComponent<BotCowBehaviour>().sphereRB.velocity.magnitude;
            Assert.True(speed > 1 && Math.Abs(speed / 15 - bot.GetComponent<AudioSource>().volume) < 0.01f);
        }
        Play("- 400", true);
        foreach (GameObject bot in GameObject.FindGameObjectsWithTag("BotCow"))
        {
            // With the ball at the centre, blue bots end near z -10 and red ones near z 10, each
            // just behind the ball on its own side.
            Vector3 aim = new Vector3(0, 0, bot.GetComponent<BotCowBehaviour>().isBlue ? -10 : 10);
            Assert.True(Vector3.Distance(bot.transform.position, aim) < 3, bot.name);
        }
        // Lifting the ball to a height of 9 makes the bots leave it and head towards z -46 or 46.
        Ball.transform.position = new Vector3(0, 9, 0);
        Play("- 750", true);
        foreach (GameObject bot in GameObject.FindGameObjectsWithTag("BotCow"))
        {
            Vector3 aim = new Vector3(0, 0, bot.GetComponent<BotCowBehaviour>().isBlue ? -46 : 46);
            Assert.True(Vector3.Distance(bot.transform.position, aim) < 4, bot.name);
        }
    }

    [Fact]
    public void BallSoundsAtImpactSpeedAtMostOnceInAThirdOfASecond()
    {
        Scene.Load(false);
        Play("- 1");
        // A speed of 5 gives volume 0.49, a second hit straight after is silent, and a harder hit
        // after 15 more frames gives full volume.
        Assert.Contains("sound: Ball volume 0.49", Hit(5));
        Assert.DoesNotContain("sound: Ball", Hit(5));
        Play("- 15");
        Assert.Contains("sound: Ball volume 1.00", Hit(12));
    }

    // Throws the ball at the resting player cow from just apart, and returns what the frames printed.
    private static string Hit(float speed)
    {
        PlayerSphere.velocity = Vector3.zero;
        Ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -speed);
        // Placed 2.15 ahead along z and moving towards the cow, the ball meets it within the two
        // frames played.
        Ball.transform.position = PlayerSphere.transform.position + new Vector3(0, 0, 2.15f);
        return Printed("- 2");
    }

    [Theory]
    [InlineData(89.5f, "| 0 4:59 1 |")]
    [InlineData(-89.5f, "| 1 4:59 0 |")]
    public void GoalScoresForTheOtherSideAndKicksOff(float z, string scoreboard)
    {
        Scene.Load(false);
        // Driving away first shows that the kickoff moves the cow back to its spawn.
        Play("W 70");
        Ball.transform.position = new Vector3(0, 0, z);
        Assert.Contains(z > 0 ? "sound: Red goal" : "sound: Blue goal", Printed("- 1"));
        // Zero frames only reads the status: the side opposite the goal's has one point and the
        // ball is back at the centre.
        Assert.Contains(scoreboard + " hay 40/120 | icon noCowbell | cow 0.0,-40.0 | ball 0.0,0.0", Play("- 0"));
    }

    [Fact]
    public void ClockCountsDownEachSecondAndStopsAtZero()
    {
        Scene.Load(false);
        // The clock holds 5:00 for the first 51 frames and turns to 4:59 on the next.
        Assert.Contains("0 5:00 0", Play("- 51"));
        Assert.Contains("0 4:59 0", Play("- 1"));
        Assert.Contains("0 4:00 0", Play("- 2950"));
        Assert.Contains("0 0:01 0", Play("- 11950"));
        Assert.Contains("0 0:00 0", Play("- 50"));
        // After reaching zero the clock stays there.
        Assert.Contains("0 0:00 0", Play("- 500"));
    }

    [Fact]
    public void AiMatchHasSixBotsAMenuCameraAndNoHudOrClock()
    {
        Scene.Load(true);
        // A bots-only match has six bots and its status line carries no clock, hay or cow.
        Assert.EndsWith("| ball 0.0,0.0 | bales 6 | cowbells 0 | bots 6", Play("- 100", true));
        Assert.True(GameManager.Instance.HUD == null);
        Assert.Equal("Menu camera", Camera.main.gameObject.name);
        Assert.Equal(5, GameManager.Instance.timerMinutes);
    }
}
