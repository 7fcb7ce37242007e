using System.Linq;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>
/// The rules and branches that the jobs rest on; the goal's side, the clock's last steps and the
/// sound's limit are tested with their jobs.
/// </summary>
public class RuleTests
{
    [Fact]
    public void HayStaysWithinZeroAndMax()
    {
        Scene.Load(false);
        Assert.Contains("hay 0/120", Play("Space 100"));
        Assert.Equal(0, Player.boostCurrent);
        Player.boostCurrent = 500;
        Assert.Contains("hay 120/120", Play("- 1"));
        Assert.Equal(120, Player.boostCurrent);
    }

    [Fact]
    public void TakenBaleReturnsAtTheSpawnPointNearestTheCow()
    {
        Scene.Load(false);
        Play("- 1");
        GameObject bale = GameObject.FindGameObjectsWithTag("HayBale").First(hay => hay.transform.position.z == 25);
        bale.transform.position = new Vector3(36, 0, -55.5f);
        Player.transform.position = PlayerSphere.transform.position = new Vector3(36, 0, -54);
        Assert.Contains("hay 80/120", Play("- 1"));
        Assert.Contains("bales 6", Play("- 260"));
        Vector3[] bales = GameObject.FindGameObjectsWithTag("HayBale").Select(hay => hay.transform.position).ToArray();
        Assert.Equal(2, bales.Count(position => position.x == 40 && position.z == -60));
        Assert.DoesNotContain(bales, position => position.z == 25);
    }

    [Fact]
    public void FWithoutACowbellCallsNoHerd()
    {
        Scene.Load(false);
        Play("- 1");
        Assert.DoesNotContain("HerdSpawner", Printed("F 1"));
        Assert.Contains("bots 5 | portals 0", Play("- 100"));
    }

    [Fact]
    public void BotThatMustTurnFarSpeedsUpSlowly()
    {
        Scene.Load(true);
        GameObject[] bots = GameObject.FindGameObjectsWithTag("BotCow");
        // The two outer blue bots, each turned to face towards or away from its aim behind the ball.
        bots[0].transform.rotation = Quaternion.LookRotation(new Vector3(20, 0, 30));
        bots[2].transform.rotation = Quaternion.LookRotation(new Vector3(20, 0, -30));
        Play("- 25", true);
        float facing = bots[0].GetComponent<BotCowBehaviour>().sphereRB.velocity.magnitude;
        float turning = bots[2].GetComponent<BotCowBehaviour>().sphereRB.velocity.magnitude;
        Assert.True(facing > 2 * turning, facing + " " + turning);
    }
}
