/*
 * Checks the game's rules through whole-scene runs: each test loads a level with `Load`, gets
 * players and objects from the helpers in `Game`, then drives time and input with `Run` script
 * lines, whose returned log text some tests search. Health, shields, pickups, round wins, the
 * leaderboard, the powerup pool, the camera and scene errors are read back from live objects and
 * `GameSettings`.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>
/// The rules the jobs rest on: damage, pickups, scoring, the spawner's pool, the camera and the
/// scene checks.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ShieldLayersGoBeforeHealthAndHurtCooldownBlocksRepeatHits()
    {
        Load("Level0");
        Player player = Player(1);
        GameObject wrap = Part<Transform>(player, "BubbleWrap").gameObject;
        Give(player, BasePowerup.Type.SHIELD);
        Give(player, BasePowerup.Type.SHIELD);
        Assert.True(wrap.activeSelf);
        // Two shield layers absorb two hits while health stays at 3; the wrap stays shown until
        // the last layer is gone.
        Prick(player);
        Assert.True(wrap.activeSelf);
        Assert.Equal(3, player.Health);
        Prick(player);
        Assert.False(wrap.activeSelf);
        Assert.Equal(3, player.Health);

        // This hit lands straight after the shield hit and still costs health, so absorbed hits do
        // not start the hurt cooldown.
        Prick(player);
        Assert.Equal(2, player.Health);
        Prick(player);
        Assert.Equal(2, player.Health);
        // The shield absorbs this hit even though the player is still in the hurt cooldown from
        // the hit before.
        Give(player, BasePowerup.Type.SHIELD);
        Prick(player);
        Assert.False(wrap.activeSelf);
        // The cooldown is over within a second, so the next hit costs health again: 2 becomes 1.
        Run("wait 1");
        Prick(player);
        Assert.Equal(1, player.Health);
    }

    [Fact]
    public void HealingIsCappedAtMaximumHealth()
    {
        Load("Level0");
        Player player = Player(1);
        // The default health is 3, so two spaced hits leave 1, one health pickup gives 2, and two
        // more stop at 3.
        Prick(player);
        Run("wait 1");
        Prick(player);
        Give(player, BasePowerup.Type.HEALTH);
        Assert.Equal(2, player.Health);
        Give(player, BasePowerup.Type.HEALTH);
        Give(player, BasePowerup.Type.HEALTH);
        Assert.Equal(3, player.Health);
    }

    [Fact]
    public void InfiniteDashLastsWhileAnyPickupStillRuns()
    {
        // Extra health keeps the player alive for the whole run.
        Load("Level0", health: 5);
        Player player = Player(1);
        Give(player, BasePowerup.Type.DASH);
        Run("wait 3");
        Give(player, BasePowerup.Type.DASH);
        // The pickups start 3 s apart; at about 5.6 s the later one still runs, so the dash stays
        // available.
        Run("wait 2.5", "press DashPlayer1", "wait 0.1");
        Assert.True(player.HasInfiniteDash());
        Assert.True(player.CanDash);
        // About 3 s later neither pickup runs, and the dash pressed earlier leaves no normal dash
        // ready.
        Run("release DashPlayer1", "wait 3", "press DashPlayer1", "wait 0.1");
        Assert.False(player.HasInfiniteDash());
        Assert.False(player.CanDash);
    }

    [Fact]
    public void LastHealthyPlayerWinsTheRoundAndFirstToTheSetWinsTheMatch()
    {
        Load("Level0", players: 3, roundWins: 2, health: 1);
        // Player labels are one-based: index 2 is "Player 3", so the survivor at index 1 is shown
        // as "Player 2".
        Prick(Player(0));
        Assert.Null(GameObject.Find("RoundOverScreen"));
        Prick(Player(2));
        Assert.Equal("Player 2\n<color=white>wins the round!</color>", Find<Text>("RoundWinnerText").text);
        // Once the round is over, another hit adds no win.
        Prick(Player(1));
        Assert.Equal(new[] { 0, 1, 0 }, GameSettings.playerWins);

        // The last three values give starting wins of 1, 0, 1; index 2 gets its second win,
        // reaches the set of 2, and ends the match with no round-over screen.
        Load("Level0", 3, 2, 1, 1, 0, 1);
        Prick(Player(0));
        Prick(Player(1));
        Assert.Null(GameObject.Find("RoundOverScreen"));
        Assert.Equal("PLAYER 3 <color=white>HAS\nWON THE GAME!</color>", Find<Text>("GameWinnerText").text);
        Assert.Equal(new[] { 1, 0, 2 }, GameSettings.playerWins);
    }

    [Fact]
    public void LeaderboardShowsEachPlayersCrownsInItsColour()
    {
        Load("Level0", 3, 3, 1, 1, 0, 1);
        Prick(Player(1));
        Prick(Player(2));
        GameManager gameManager = Find<GameManager>("GameManager");
        PlayerWinCounter[] counters = GameObject.Find("LeaderboardGroup").GetComponentsInChildren<PlayerWinCounter>();
        Assert.Equal(new[] { "Player 1", "Player 2", "Player 3" }, counters.Select(c => c.gameObject.GetComponentsInChildren<Text>()[0].text));
        // Counters sit in player order, one row 75 units below the last.
        Assert.Equal(new[] { 0f, 75, 150 }, counters.Select(c => counters[0].transform.position.y - c.transform.position.y));
        Assert.Equal(Enumerable.Range(0, 3).Select(gameManager.GetPlayerColour), counters.Select(c => c.TextColour));
        // After index 0 wins, the wins are 2, 0, 1; one image per round win is needed, and the
        // last is the larger final crown.
        string[][] crowns =
        {
            new[] { "Crown", "Crown", "CrownFinalEmpty" },
            new[] { "CrownEmpty", "CrownEmpty", "CrownFinalEmpty" },
            new[] { "Crown", "CrownEmpty", "CrownFinalEmpty" },
        };
        for (int i = 0; i < 3; i++)
        {
            Image[] images = counters[i].gameObject.GetComponentsInChildren<Image>();
            Assert.Equal(crowns[i], images.Select(c => c.sprite.name));
            Assert.Equal(new[] { 100f, 125, 160 }, images.Select(c => c.rectTransform.anchoredPosition.x));
            Assert.Equal(new[] { 1f, 1, 2 }, images.Select(c => c.transform.localScale.x));
        }
    }

    [Fact]
    public void ShieldAndHealthLeaveThePowerupPoolAfterAMinute()
    {
        Load("Level0");
        Run("wait 61");
        var types = new List<BasePowerup.Type>();
        for (int i = 0; i < 10; i++)
        {
            // Each pass removes the only pickup and waits long enough for the next to spawn.
            Object.Destroy(Tagged("Powerup").Single());
            Run("wait 10.1");
            types.Add(Tagged("Powerup").Single().GetComponent<BasePowerup>().GetPowerupType());
        }
        Assert.All(types, t => Assert.Contains(t, new[] { BasePowerup.Type.PROJECTILES, BasePowerup.Type.DASH }));
    }

    [Fact]
    public void CameraKeepsItsMinimumZoomOnOneLivePlayer()
    {
        Load("Level0", health: 1);
        Prick(Player(1));
        Run("wait 2");
        Camera camera = Find<Camera>("Main Camera");
        // The precision argument compares to two decimal places, since the camera eases toward its
        // target.
        Assert.Equal(5, camera.orthographicSize, 2);
        Assert.Equal(-1.25f, camera.transform.position.x, 2);
    }

    [Fact]
    public void ScenesMissingSpawnPointsOrEventSystemReportAnError()
    {
        Load("Level1");
        Run("load Level1");
        // Reflection drops the fourth spawn point after the reload, before the wait lets the
        // manager run.
        var spawnPoints = (List<SpawnPoint>)typeof(GameManager).GetField("spawnPoints", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<GameManager>("GameManager"));
        spawnPoints.RemoveAt(3);
        string log = Run("wait 0.1");
        Assert.Contains("Debug.LogError: If using spawn points, there should be 4 of them assigned in the game manager!", log);
        // The player is still placed despite the error.
        Assert.Equal(new Vector2(1.25f, -1.5f), (Vector2)Player(1).transform.position);

        Run("load Level0");
        // The EventSystem is turned off, and the error is logged within the next 0.1 s.
        GameObject.Find("EventSystem").SetActive(false);
        Assert.Contains("Debug.LogError: SCENE IS MISSING EVENT SYSTEM FOR CANVAS!", Run("wait 0.1"));
    }
}
