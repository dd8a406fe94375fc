/*
 * Each test loads one of the program's scenes through Game.Load, drives it with the same text
 * commands player input would give (press, release, axis, click, set, wait), then checks printed
 * lines such as FMOD events, animator plays and scene loads, and the state of named objects. Time
 * moves forward with wait commands, so the positions, scales and health values asserted follow
 * from how long each wait lasts. Settings and wins are static in GameSettings and are set afresh
 * by Load, so each test starts from its own settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>
/// One test for each job of the game, through the program's own scenes.
/// </summary>
public class JobTests
{
    [Fact]
    public void TitleScreenSelectsPlayOpensTheMenuAndQuits()
    {
        // Load already runs the scene's first frame, so the title music start and the default
        // selection can be checked right away.
        Assert.Contains("FMOD start event:/Music/Music_Title", Load("TitleScreen"));
        Assert.Equal("Play", Selectable.selected.name);
        string log = Run("click TitleManager GoToMainMenu");
        Assert.Contains("FMOD one-shot event:/UI/Confirm_Beep", log);
        Assert.Contains("FMOD stop event:/Music/Music_Title", log);
        Assert.Contains("Scene MainMenu loaded", log);

        Load("TitleScreen");
        bool quit = false;
        Action onQuit = () => quit = true;
        // Application.quitting is a static event, so the handler comes off again before the
        // assert, which keeps it from firing in later tests.
        Application.quitting += onQuit;
        log = Run("click TitleManager QuitGame");
        Application.quitting -= onQuit;
        Assert.Contains("FMOD one-shot event:/UI/Deny_Beep", log);
        Assert.True(quit);
    }

    [Fact]
    public void MainMenuSetsTheGameAndStartsALevel()
    {
        Assert.Contains("FMOD start event:/Music/Music_Menu", Load("MainMenu"));
        Assert.Equal("PlayButton", Selectable.selected.name);
        // GameObject.Find returns only objects active in the hierarchy, so null means the setup
        // screen starts hidden.
        Assert.Null(GameObject.Find("GameSetupScreen"));
        // Each slider gets its value first and is then passed by name to the MenuManager method;
        // the texts checked below show that each value was taken.
        Run("click MenuManager SetScreen 1",
            "set PlayerSlider 3", "click MenuManager SetPlayerCount PlayerSlider",
            "set RoundSlider 2", "click MenuManager SetRoundCount RoundSlider",
            "set HealthSlider 5", "click MenuManager SetHealthCount HealthSlider");
        Assert.Equal("PlayerSlider", Selectable.selected.name);
        Assert.Null(GameObject.Find("MainScreen"));
        Assert.Equal("No. of players: 3", Find<Text>("PlayerText").text);
        Assert.Equal("First to 2 wins:", Find<Text>("RoundText").text);
        Assert.Equal("Max health: 5", Find<Text>("HealthText").text);

        Run("click MenuManager SetScreen 2");
        // Three players give control images 300 apart, centred on 0: -300, 0 and 300, with no
        // fourth image.
        Assert.Equal(new[] { -300f, 0, 300 }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("ControlImage" + i).transform.localPosition.x));
        Assert.Null(GameObject.Find("ControlImage4"));

        string log = Run("click MenuManager ReturnToTitle");
        Assert.Contains("FMOD one-shot event:/UI/Deny_Beep", log);
        Assert.Contains("FMOD stop event:/Music/Music_Menu", log);
        Assert.Contains("Scene TitleScreen loaded", log);

        // The menu is reloaded with a plain load command, not Game.Load, so GameSettings keeps 3,
        // 2 and 5, and the sliders must show them again.
        Run("load MainMenu", "wait 0.1", "click MenuManager SetScreen 1");
        Assert.Equal(new[] { 3f, 2, 5 }, new[] { "Player", "Round", "Health" }.Select(s => Find<Slider>(s + "Slider").value));
        Run("click MenuManager StartGame 1", "wait 0.1");
        Assert.Equal(1, GameSettings.selectedLevel);
        // Each of the three players starts with the health of 5 chosen in the menu.
        Assert.Equal(new[] { 5, 5, 5 }, Find<GameManager>("GameManager").Players.Select(p => p.Health));
    }

    [Fact]
    public void LevelStartPlacesPlayersWithHudsAndWins()
    {
        Assert.DoesNotContain("LogError", Load("Level1", players: 4, health: 4));
        GameManager gameManager = Find<GameManager>("GameManager");
        // Level1 spawns in player order: the two inner points at x ±1.25, then the two outer ones
        // at ±3.75, all at y = -1.5.
        float[,] spawns = { { -1.25f, -1.5f }, { 1.25f, -1.5f }, { -3.75f, -1.5f }, { 3.75f, -1.5f } };
        for (int i = 0; i < 4; i++)
        {
            Player player = Player(i);
            Assert.Equal(new Vector2(spawns[i, 0], spawns[i, 1]), (Vector2)player.transform.position);
            Assert.Equal(gameManager.GetPlayerColour(i), Part<Light2D>(player, "Spotlight").color);
            Assert.Equal(4, player.Health);
        }
        var huds = Huds();
        Assert.Equal(new[] { 0, 1, 2, 3 }, huds.Select(h => h.TargetPlayer.PlayerID));
        Assert.All(huds, h => Assert.Equal(4, h.gameObject.GetComponentsInChildren<SpriteRenderer>().Count(r => r.name.StartsWith("Heart"))));
        // Load cleared playerWins and passed no wins, so four zeros show that the level gave each
        // player an entry.
        Assert.Equal(new[] { 0, 0, 0, 0 }, GameSettings.playerWins);
        Assert.All(Engine.objects.Where(o => o.name.StartsWith("SpawnPoint")), o => Assert.False(o.activeSelf));

        Load("Level0", players: 3);
        // In Level0, three players stand 2.5 apart, centred on 0.
        Assert.Equal(new[] { -2.5f, 0, 2.5f }, new[] { 0, 1, 2 }.Select(i => Player(i).transform.position.x));
    }

    [Fact]
    public void PlayersSwimSteerAndDash()
    {
        Load("Level0", health: 5);
        Player player = Player(1);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        Run("press AcceleratePlayer1", "wait 0.5");
        // Player 1 spawns at x = 1.25 and swims straight up, so x holds to three decimals while y
        // rises past 1.
        Assert.Equal(1.25f, player.transform.position.x, 3);
        Assert.True(player.transform.position.y > 1);
        Assert.True(Part<Animator>(player, "FishBack").speed > 1);

        string log = Run("press DashPlayer1", "wait 0.1", "release DashPlayer1");
        Assert.Contains("FMOD one-shot event:/Player Sounds/Dash_Woosh", log);
        Assert.Contains("ParticleSystem.Play on DashParticles", log);
        Assert.True(player.IsDashing);
        Assert.False(player.CanDash);
        // Two seconds later the dash is ready again, and with accelerate still held the speed has
        // settled near 12.
        Run("wait 2");
        Assert.True(player.CanDash);
        Assert.InRange(body.velocity.magnitude, 11.5f, 12.5f);

        // Keyboard and controller steering are both set, to opposite signs, for one second.
        Run("release AcceleratePlayer1", "axis SteerPlayer1 1", "axis SteerPlayerCon1 -1", "wait 1");
        Assert.InRange(body.angularVelocity, -195, -180);
        Run("axis SteerPlayer1 0", "wait 1");
        // Angular drag alone only shrinks angularVelocity toward zero, so a positive value after
        // letting go means the game applied torque the other way.
        Assert.True(body.angularVelocity > 0);
    }

    [Fact]
    public void SpikesHurtBounceAndFadeAndInstadeathRemoves()
    {
        Load("Level0", players: 4, health: 2);
        // Players 0 and 2 swim for 0.6 s; each loses one of its two health points and bounces.
        string log = Run("press AcceleratePlayer0", "press AcceleratePlayer2", "wait 0.6", "release AcceleratePlayer0", "release AcceleratePlayer2");
        Assert.Contains("FMOD one-shot event:/Player Sounds/Bounce", log);
        Assert.Contains("Animator.Play BubbleBounceV on Bubble", log);
        Assert.Equal(1, Player(0).Health);
        Assert.Equal(1, Player(2).Health);
        Assert.True(Player(0).HurtCooldownProgress > 0);
        Run("wait 0.5");
        // Half a second later, the hurt player's bubble alpha and light intensity both stand at
        // 0.5.
        Assert.Equal(0.5f, Part<SpriteRenderer>(Player(0), "Bubble").color.a, 2);
        Assert.Equal(0.5f, Part<Light2D>(Player(0), "PointLight").intensity, 2);

        // Player 3 turns for 0.9 s, then swims for 2 s and ends destroyed, which the
        // UnityEngine.Object == reports as equal to null.
        Run("axis SteerPlayer3 1", "wait 0.9", "axis SteerPlayer3 0", "press AcceleratePlayer3", "wait 2");
        Assert.True(Player(3) == null);
        // Three players are still alive, so no round ends.
        Assert.Null(GameObject.Find("RoundOverScreen"));
    }

    [Fact]
    public void StormClosesInAndHurtsOutsideTheZone()
    {
        Load("Level0", players: 4, health: 5);
        Player player = Player(3);
        Transform leftWall = GameObject.Find("LeftWall").transform;
        // The left wall still stands at -12 for 2.9 s; half a second later it has moved in and the
        // storm circle's x scale is under 7.
        Run("wait 2.9");
        Assert.Equal(-12, leftWall.position.x);
        Run("wait 0.5");
        Assert.True(leftWall.position.x > -12);
        Assert.True(GameObject.Find("StormCircleFade").transform.localScale.x < 7);

        Run("press AcceleratePlayer3", "wait 0.6", "release AcceleratePlayer3");
        // Waits in 0.05 s steps, up to 10 s, for the first loss of health; the asserts then place
        // the second loss between 0.9 and 1.15 s after the first.
        for (int i = 0; i < 200 && player.Health == 5; i++)
        {
            Run("wait 0.05");
        }
        Run("wait 0.9");
        Assert.Equal(4, player.Health);
        Run("wait 0.2");
        Assert.Equal(3, player.Health);

        Run("axis SteerPlayer3 1", "wait 0.85", "axis SteerPlayer3 0", "press AcceleratePlayer3", "wait 0.6", "release AcceleratePlayer3");
        Transform zone = GameObject.Find("StormCircleFade").transform;
        // Steps until the player is half a unit inside the zone, taking StormCircleFade's x scale
        // as its radius; 1.5 s there must cost no health.
        for (int i = 0; i < 200 && player.transform.position.magnitude > zone.localScale.x - 0.5f; i++)
        {
            Run("wait 0.05");
        }
        int health = player.Health;
        Run("wait 1.5");
        Assert.True(player.transform.position.magnitude < zone.localScale.x);
        Assert.Equal(health, player.Health);
    }

    [Fact]
    public void PowerupSpawnsOneAtATimeAndIsCollected()
    {
        Load("Level0");
        Run("wait 0.1");
        // Exactly one powerup exists 0.1 s in, above player 0's spawn, and the PowerupBubble
        // starts at scale 0.
        GameObject powerup = Assert.Single(Tagged("Powerup"));
        Assert.Equal(new Vector2(-1.25f, 3), (Vector2)powerup.transform.position);
        Transform bubble = GameObject.Find("PowerupBubble").transform;
        Assert.Equal(0, bubble.localScale.x);

        // Player 0 swims up from x = -1.25 into the powerup, which is destroyed when collected.
        Run("press AcceleratePlayer0", "wait 0.6", "release AcceleratePlayer0");
        Assert.True(powerup == null);
        // The bubble stays at 0 for 4 s, is part grown by 7 s with still no powerup, and by 10.5 s
        // a new powerup stands with the bubble back at 0.
        Run("wait 4");
        Assert.Equal(0, bubble.localScale.x);
        Run("wait 3");
        Assert.InRange(bubble.localScale.x, 0.1f, 0.9f);
        Assert.Empty(Tagged("Powerup"));
        Run("wait 3.5");
        Assert.Single(Tagged("Powerup"));
        Assert.Equal(0, bubble.localScale.x);
    }

    [Fact]
    public void BlownBubblesFlyGrowFadePushOthersButNeverTheShooter()
    {
        Load("Level0", players: 3);
        Run("axis SteerPlayer2 -1", "wait 0.4", "axis SteerPlayer2 0", "wait 1");
        Give(Player(0), BasePowerup.Type.PROJECTILES);
        Run("press AcceleratePlayer0");
        var own = new HashSet<GameObject>();
        // Only player 0 has the powerup, so every Projectile gathered over about half a second (30
        // × 0.0167 s) is its own; all of them still existing shows none popped on its shooter.
        for (int i = 0; i < 30; i++)
        {
            Run("wait 0.0167");
            own.UnionWith(Tagged("Projectile"));
        }
        Assert.True(own.Count >= 3);
        Assert.All(own, b => Assert.True(b != null));
        Transform bubble = own.First().transform;
        Vector3 position = bubble.position;
        float scale = bubble.localScale.x;
        float alpha = bubble.GetComponent<SpriteRenderer>().color.a;

        Give(Player(2), BasePowerup.Type.PROJECTILES);
        Run("wait 0.15");
        // Player 2's bubble is picked out by its shooter; within 0.5 s it is gone and player 1
        // moves left faster than 1 unit per second.
        Projectile other = Tagged("Projectile").Select(b => b.GetComponent<Projectile>()).First(p => p.GetShotPlayer() == Player(2));
        Run("wait 0.5");
        Assert.True(other == null);
        Assert.True(Player(1).GetComponent<Rigidbody2D>().velocity.x < -1);
        // Player 0's first bubble has meanwhile risen more than 2 units, grown and faded, and 1.5
        // s later it is gone.
        Assert.True(bubble.position.y > position.y + 2);
        Assert.True(bubble.localScale.x > scale);
        Assert.True(bubble.GetComponent<SpriteRenderer>().color.a < alpha);
        Run("wait 1.5");
        Assert.True(bubble == null);
    }

    [Fact]
    public void RoundOverThenNextRoundThenGameOverAndQuitToMenu()
    {
        Load("Level0", roundWins: 2, health: 1);
        // At health 1 player 1 dies and player 0 wins; the text counts from 1, so id 0 shows as
        // Player 1 in player 0's colour.
        Run("press AcceleratePlayer1", "wait 0.6", "release AcceleratePlayer1");
        Assert.NotNull(GameObject.Find("RoundOverScreen"));
        Assert.NotNull(GameObject.Find("LeaderboardGroup"));
        Text winner = Find<Text>("RoundWinnerText");
        Assert.Equal("Player 1\n<color=white>wins the round!</color>", winner.text);
        Assert.Equal(Find<GameManager>("GameManager").GetPlayerColour(0), winner.color);
        Assert.Equal("NextRoundButton", Selectable.selected.name);
        Assert.Equal(new[] { 1, 0 }, GameSettings.playerWins);

        // ShowLevels replaces the next-round button with level buttons, and NextRound 1 loads
        // Level1 with the wins kept.
        Run("click UICanvas ShowLevels");
        Assert.Null(GameObject.Find("NextRoundButton"));
        Assert.Equal("Level0Button", Selectable.selected.name);
        Assert.Contains("Scene Level1 loaded", Run("click UICanvas NextRound 1"));
        Assert.Equal(new[] { 1, 0 }, GameSettings.playerWins);

        // Player 1 dies again, which brings player 0 to the 2 round wins needed, so the game-over
        // text shows instead of the round-over screen.
        Run("press AcceleratePlayer1", "wait 1", "release AcceleratePlayer1");
        Assert.Null(GameObject.Find("RoundOverScreen"));
        Assert.Equal("PLAYER 1 <color=white>HAS\nWON THE GAME!</color>", Find<Text>("GameWinnerText").text);
        Assert.Equal("GameOverQuitButton", Selectable.selected.name);
        Assert.Equal(new[] { 2, 0 }, GameSettings.playerWins);

        Assert.Contains("Scene MainMenu loaded", Run("click UICanvas QuitToMenu"));
        // QuitToMenu also empties the wins list.
        Assert.Empty(GameSettings.playerWins);
    }

    [Fact]
    public void TogglePausePausesAndResumesUntilTheLeaderboardShows()
    {
        Load("Level0", health: 1);
        // The toggle is pressed, given 0.1 s to be seen, then released; every toggle below follows
        // the same pattern.
        Run("wait 0.1", "press TogglePause", "wait 0.1", "release TogglePause");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseScreen"));
        Assert.Equal("PauseContinueButton", Selectable.selected.name);
        Run("press AcceleratePlayer0", "wait 1", "release AcceleratePlayer0");
        // With timeScale at 0, a second of accelerate leaves player 0 at y = 0.
        Assert.Equal(0, Player(0).transform.position.y);

        Run("press TogglePause", "wait 0.1", "release TogglePause");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseScreen"));

        // Pricking player 1, who has 1 health, ends the round, and after that the toggle no longer
        // pauses.
        Prick(Player(1));
        Run("press TogglePause", "wait 0.1", "release TogglePause");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseScreen"));
    }

    [Fact]
    public void CameraFramesLivePlayersAndBackgroundFollows()
    {
        Load("Level0");
        Camera camera = Find<Camera>("Main Camera");
        Run("wait 1");
        // Two players 2.5 apart, at x ±1.25, give 2.5 / 2 + 4 = 5.25, the same rule asserted after
        // they move below.
        Assert.Equal(5.25f, camera.orthographicSize, 2);
        Run("press AcceleratePlayer1", "wait 0.3", "release AcceleratePlayer1", "wait 3");
        Vector2 first = Player(0).transform.position;
        Vector2 second = Player(1).transform.position;
        Assert.Equal(0, Vector2.Distance((first + second) / 2, camera.transform.position), 2);
        Assert.Equal(-10, camera.transform.position.z);
        Assert.Equal((second - first).magnitude / 2 + 4, camera.orthographicSize, 2);
        Transform layer = GameObject.Find("BackgroundFar").transform;
        // The far background sits at 0.9 of the camera's position and scales as orthographicSize /
        // 5, so 5.25 gives 1.05.
        Assert.Equal(0, Vector2.Distance((Vector2)camera.transform.position * 0.9f, layer.position), 4);
        Assert.Equal(camera.orthographicSize / 5, layer.localScale.x, 4);
    }

    [Fact]
    public void HudFollowsItsPlayerWithDashBarAndHearts()
    {
        Load("Level0");
        Player player = Player(1);
        PlayerFollowHUD hud = Huds().First(h => h.TargetPlayer == player);
        Transform bar = Part<Transform>(hud, "DashMaskPivot");
        SpriteRenderer[] hearts = hud.gameObject.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name.StartsWith("Heart")).ToArray();
        Run("wait 0.1");
        // The hearts are hidden until the player is hurt.
        Assert.All(hearts, h => Assert.Equal(0, h.color.a));
        Prick(player);
        // One prick takes health from 3 to 2: two full hearts, and the third at half alpha with
        // red at 0; two seconds later all have faded.
        Assert.Equal(new[] { 1f, 1, 0.5f }, hearts.Select(h => h.color.a));
        Assert.Equal(0, hearts[2].color.r);
        Run("wait 2");
        Assert.All(hearts, h => Assert.True(h.color.a < 0.01f));

        Give(player, BasePowerup.Type.DASH);
        Run("wait 1");
        // During the dash powerup, the bar shows the share of infinite dash time left.
        Assert.Equal(player.GetInfiniteDashTime() / player.GetMaxInfiniteDashTime(), bar.localScale.x);
        Assert.InRange(bar.localScale.x, 0.7f, 0.85f);
        // After the powerup runs out, a dash switches the bar to the dash cooldown.
        Run("wait 4.5", "press DashPlayer1", "wait 0.5", "release DashPlayer1");
        Assert.Equal(player.DashCooldownProgress, bar.localScale.x);
        Assert.InRange(bar.localScale.x, 0.6f, 0.9f);
        Assert.Equal(player.transform.position, hud.transform.position);
        Assert.NotEqual(0, hud.transform.position.y);

        // Pricks at most ten times, a second apart, until health reaches 0, after which the HUD is
        // deactivated.
        for (int i = 0; i < 10 && player.Health > 0; i++)
        {
            Prick(player);
            Run("wait 1");
        }
        Assert.False(hud.gameObject.activeSelf);
    }

    [Fact]
    public void MusicFollowsScenesAndAverageHealth()
    {
        Assert.Contains("FMOD start event:/Music/Music_Game", Load("Level0"));
        // 0.8333334 equals (2/3 + 3/3) / 2, two players at a starting health of 3 once player 0 is
        // down to 2.
        Assert.Contains("FMOD parameter Average Health = 0.8333334", Prick(Player(0)));
        string log = Run("load Level0", "wait 0.02");
        Assert.Contains("FMOD stop event:/Music/Music_Game", log);
        Assert.Contains("FMOD parameter Average Health = 1", log);

        int bonus = 0;
        // Keeps reloading while no bonus start has been seen or every load so far gave one (bonus
        // == i), so the loop stops once both kinds have appeared, or after 300 loads.
        for (int i = 0; i < 300 && (bonus == 0 || bonus == i); i++)
        {
            log = Run("load Level0", "wait 0.02");
            bonus += Count(log, "FMOD start event:/Music/Music_Game#Bonus1");
            // Count matches lines that contain the text, so a Music_Game#Bonus1 start also counts
            // here; exactly one start per load holds either way.
            Assert.Equal(1, Count(log, "FMOD start event:/Music/Music_Game"));
        }
        Assert.True(bonus > 0);
    }

    [Fact]
    public void SpikeFishPatrolsFacingItsHeadingAndUpright()
    {
        Load("Level0");
        Transform body = GameObject.Find("SpikeFishBody").transform;
        Assert.Equal(-3, body.position.x, 1);
        Assert.Equal(-4, body.position.y, 1);
        Run("wait 1");
        Assert.True(AssertFacesHeading(body).x > 0);
        Assert.True(body.localScale.y > 0);
        // The loop body is empty because each check of the condition waits 0.05 s, so it runs for
        // at most 10 s until the fish heads left.
        for (int i = 0; i < 200 && AssertFacesHeading(body).x > 0; i++)
        {
        }
        Run("wait 1");
        Assert.True(AssertFacesHeading(body).x < 0);
        // Heading left, the body is flipped on y.
        Assert.True(body.localScale.y < 0);
    }

    /// <summary>
    /// Checks the sprite, which faces sideways, is turned to the way it moves; returns that way.
    /// </summary>
    private static Vector2 AssertFacesHeading(Transform body)
    {
        Vector2 before = body.position;
        Run("wait 0.05");
        Vector2 step = (Vector2)body.position - before;
        // The step's direction angle in degrees: right (1, 0) gives atan2(-1, 0) = -90, plus 90 is
        // 0; up gives 90; left gives 180.
        float heading = Mathf.Atan2(-step.x, step.y) * Mathf.Rad2Deg + 90;
        // Passes when the z angle is within 5 degrees of the heading, modulo 360.
        Assert.InRange(Mathf.Repeat(body.eulerAngles.z - heading + 180, 360), 175, 185);
        return step;
    }
}
