/*
 * Checks the game scripts through the scene and the stub engine. xUnit builds a new instance for
 * each test, so the field initializer builds a fresh scene; the constructor then empties
 * PlayerPrefs, sets level 1, starts the engine and sends Console output into printed. Assertions
 * read component fields, PlayerPrefs and the lines that the stub's sounds, animations and scene
 * loads print. Parallel runs are turned off because Engine, PlayerPrefs, MApplication and
 * Console's output are static and shared by every test.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScene;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds and starts the example's scene, then plays the engine's events.
public class JobTests
{
    readonly GameScene scene = new GameScene();
    readonly StringWriter printed = new StringWriter();

    public JobTests()
    {
        // PlayerPrefs is static, so without this, values from an earlier test would leak into this
        // one.
        PlayerPrefs.DeleteAll();
        MApplication.CurrentLevel = 1;
        Engine.Start();
        // Output is captured only after Start, so the exact-text assertions see nothing printed
        // while the scripts start.
        System.Console.SetOut(printed);
    }

    /// <summary>
    /// Counts whole lines equal to line, with any carriage return trimmed so Windows newlines still
    /// match.
    /// </summary>
    int Printed(string line) => printed.ToString().Split('\n').Count(l => l.TrimEnd('\r') == line);

    void Slot(string message, object value = null) => scene.slot.SendMessage(message, value);

    PlayerDamage Player => scene.player.GetComponent<PlayerDamage>();

    CoinController Coins => scene.player.GetComponent<CoinController>();

    [Fact]
    public void ClosingWallsCloseOnThePlayerAloneAndOpenWhenItLeaves()
    {
        // An enemy entering or leaving has no effect: the walls close only for the player and stay
        // closed until the player leaves.
        Enter(scene.trap, scene.enemy);
        Assert.False(scene.walls[0].active);
        Enter(scene.trap, scene.player);
        Enter(scene.trap, scene.enemy, "OnTriggerExit");
        Assert.True(scene.walls.All(w => w.active));
        Assert.Equal(new Vector3(15, 10, 15), scene.trap.transform.localScale);
        Enter(scene.trap, scene.player, "OnTriggerExit");
        Assert.All(scene.walls, w => Assert.False(w.active));
        Assert.Equal(new Vector3(9, 10, 9), scene.trap.transform.localScale);
    }

    [Fact]
    public void DoorPlaysEachSoundOnce()
    {
        scene.door.SendMessage("OpenDoor");
        scene.door.SendMessage("CloseDoor");
        Assert.Equal("door plays opendoor\ndoor plays closedoor\n", printed.ToString());
    }

    [Theory]
    [InlineData("  ", "  ")]
    [InlineData("", "Player")]
    public void EnteredNameGoesToTheDialogueAndIsSaved(string typed, string name)
    {
        scene.nameButton.GetComponent<InputField>().text = typed;
        scene.nameButton.SendMessage("EnterPush");
        // Whitespace is kept as typed; only an empty entry falls back to Player.
        Assert.Equal(name, scene.player.GetComponent<OverrideActorName>().overrideName);
        Assert.Equal(name, PlayerPrefs.GetString("Name"));
    }

    [Theory]
    [InlineData(Constants.MenuState.LevelSelect, Constants.MenuState.LevelSelect)]
    [InlineData(Constants.MenuState.Default, Constants.MenuState.Main)]
    public void SceneButtonShowsAnAdPausesAndLoadsTheScene(Constants.MenuState state, Constants.MenuState stored)
    {
        MApplication.MenuState = Constants.MenuState.Main;
        scene.sceneButton.GetComponent<LoadSceneButtonController>().MenuState = state;
        var clock = Stopwatch.StartNew();
        scene.sceneButton.SendMessage("Click");
        // The click is expected to block for at least half a second before the scene loads.
        Assert.True(clock.ElapsedMilliseconds >= 500);
        Assert.Equal("AdsManager stand-in: no fullscreen ad shown\nloads scene Game\n", printed.ToString());
        Assert.Equal(stored, MApplication.MenuState);
    }

    [Fact]
    public void HeldAttackSwingsEveryHalfSecondUntilStopped()
    {
        scene.hammer.SendMessage("Attack");
        Frames(4, 0.25f);
        scene.hammer.SendMessage("StopAttack");
        Frames(4, 0.25f);
        Assert.Equal(2, Printed("hammer animates swing1") + Printed("hammer animates swing2"));
        // Toggling active runs OnEnable through the stub's setter before NormalState is sent.
        scene.hammer.active = false;
        scene.hammer.active = true;
        scene.hammer.SendMessage("NormalState");
        Assert.EndsWith("hammer animates show\nhammer animates walk\n", printed.ToString());
    }

    string Swing(GameObject target)
    {
        scene.hammer.GetComponent<MeleeWeapon>().firePoint.position = target.transform.position - new Vector3(0, 0, 2);
        // Clearing the captured text leaves only this hit's sound, once the hammer plays prefix is
        // stripped.
        printed.GetStringBuilder().Clear();
        scene.hammer.SendMessage("HitTracker");
        return printed.ToString().Replace("hammer plays ", "").Trim();
    }

    [Fact]
    public void HitTrackerAnswersTheTagOfWhatTheRayHits()
    {
        Assert.Equal("woodhit", Swing(scene.crate));
        Assert.Equal(90, scene.crate.GetComponent<DesEnviroment>().health);
        Assert.Equal("bodyhit", Swing(scene.enemy));
        Assert.Equal(75, scene.enemy.GetComponent<EnemyStatus>().health);
        Assert.True(scene.enemy.rigidbody.velocity.z > 0);
        Assert.Equal("bodyhit", Swing(scene.npc));
        Assert.Equal(80, scene.npc.GetComponent<NPCStatus>().health);
        Assert.Equal("emptyhit", Swing(scene.checker));
        Assert.Equal("metalhit", Swing(scene.door));
        Assert.Equal("bodyhit", Swing(scene.head));
        Assert.False(scene.enemy);
        // Three blood splats are expected, one for each body hit on the enemy, the NPC and the
        // head.
        Assert.Equal((1, 3, 1), (Count("woodimpact"), Count("bloodSplat"), Count("sparks")));
        scene.checker.active = false;
        // Raycast skips the inactive checker, and hitting nothing also gives emptyhit.
        Assert.Equal("emptyhit", Swing(scene.checker));
    }

    [Fact]
    public void HealthShowsSetsTheHeartbeatAndHealsFromABox()
    {
        Enter(scene.player, scene.healthBox);
        Assert.True(scene.healthBox);
        Player.Damage(50);
        Assert.Equal(1, Count("blood"));
        Frames(1);
        // At 50 health the heartbeat pitch is 1.6, and dropping to 30 leaves it unchanged.
        Assert.Equal(("50", 1.6f), (scene.hud.hpText.text, Player.hearthAudio.pitch));
        Player.Damage(20);
        Frames(1);
        Assert.Equal(1.6f, Player.hearthAudio.pitch);
        Enter(scene.player, scene.healthBox);
        // 30 health plus the box gives 50, so a box heals 20 and is then destroyed.
        Assert.Equal(50, Player.health);
        Assert.False(scene.healthBox);
        Player.health = 90;
        // A fresh, active copy of the used box heals 90 only to 100, not 110, so healing is capped
        // at 100.
        Enter(scene.player, (GameObject)Object.Instantiate(scene.healthBox, default, default));
        Assert.Equal(100, Player.health);
    }

    [Fact]
    public void DeathHappensOnceAndTheLevelIsLostFourSecondsLater()
    {
        Player.Damage(100);
        // A second hit on a dead player changes nothing: the HUD stays at 0 and only one body is
        // spawned.
        Player.Damage(10);
        Assert.Equal("0", scene.hud.hpText.text);
        Assert.Equal(1, Count("deadPlayer"));
        Assert.False(scene.player.active);
        // 39 frames of 0.1 seconds reach 3.9 seconds and 41 frames reach 4.1, which brackets a
        // four-second delay without relying on how the summed floats round.
        Frames(39);
        Assert.False(scene.hud.losePanel.active);
        Frames(2);
        Assert.Equal("hearth stops\n", printed.ToString());
        Assert.True(scene.hud.losePanel.active);
    }

    /// <summary>
    /// The stored score becomes the larger of itself and the generator's 12 rooms: 5 becomes 12,
    /// and 20 stays 20.
    /// </summary>
    [Theory]
    [InlineData(5, 12)]
    [InlineData(20, 20)]
    public void FallingToDeathInTheEndlessModeOnlyRaisesTheHighScore(int before, int after)
    {
        MApplication.CurrentLevel = 33;
        PlayerPrefs.SetInt("HighScore", before);
        scene.player.transform.position = new Vector3(0, -60, 0);
        Frames(1);
        Assert.False(scene.player.active);
        Assert.Equal(after, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void DamageNoiseTurnsTheOverlayRedAndBackToWhite()
    {
        var material = scene.noise.GetComponent<MeshRenderer>().material;
        scene.player.SendMessage("RedNoise");
        Frames(1);
        Assert.Equal(new Color(1, 0, 0, 0.5f), material.color);
        scene.player.SendMessage("NormalNoise");
        Frames(1);
        Assert.Equal((1f, 1f, 1f), (material.color.r, material.color.g, material.color.b));
    }

    [Theory]
    [InlineData(1, 1, 1, 1)]
    [InlineData(1, 2, 0, 1)]
    [InlineData(2, 1, 7, 0)]
    public void PortalCompletesTheLevelOnceAndSavesProgress(int level, int gun, int hammerTake, int endless)
    {
        MApplication.CurrentLevel = level;
        // HammerTake starts at 7. Level 1 with gun 1 saves 1, level 1 with gun 2 saves 0, and
        // level 2 leaves the 7 in place.
        PlayerPrefs.SetInt("HammerTake", 7);
        scene.player.GetComponent<GunHanddle>().indexGun = gun;
        Enter(scene.portal, scene.player);
        // A second entry with 9 coins must change nothing: Coins stays 3 and nothing else is
        // printed.
        Coins.coinCount = 9;
        Enter(scene.portal, scene.player);
        Assert.Equal("hearth stops\n", printed.ToString());
        Assert.True(scene.hud.winPanel.active && scene.hud.stars.All(s => s.active));
        Assert.Equal((3, hammerTake, endless), (PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("HammerTake"), PlayerPrefs.GetInt("EndlessEnabled")));
    }

    [Theory]
    [InlineData(1, "win")]
    [InlineData(4, "lose")]
    public void SpinPaysACoinRerollsAndWinsOnlyWhenAllWindowsMatch(int symbols, string result)
    {
        // A fixed seed makes the stub's Random repeat: one symbol forces all windows to match, and
        // four symbols give the expected loss.
        Random.InitState(1);
        scene.machine.sprites = scene.machine.sprites.Take(symbols).ToArray();
        Slot("OnMouseUp");
        Slot("PullSound");
        Slot("GetRoll");
        Frames(60);
        Assert.Equal(2, Coins.coinCount);
        Assert.Equal(2, Printed("slot animates pool") + Printed("slot plays handle"));
        Assert.InRange(Printed("slot plays roll"), 20, 49);
        Assert.Equal(1, Printed("slot plays " + result));
        Assert.Equal(result == "win", scene.machine.slotWindows.Select(w => w.GetComponent<SpriteRenderer>().sprite).Distinct().Count() == 1);
    }

    [Fact]
    public void SpinIsRefusedTooFarWithoutCoinsAndWhilePendingOrRunning()
    {
        // At z -6 the player is 11 units from the slot, too far to spin. A spin with 0 coins is
        // refused. Of the two spins with 3 coins, only the first goes through, and a spin sent
        // after GetRoll is refused while the roll runs.
        scene.player.transform.position = new Vector3(0, 0, -6);
        Slot("OnMouseUp");
        scene.player.transform.position = new Vector3(0, 0, 0);
        Coins.coinCount = 0;
        Slot("OnMouseUp");
        Coins.coinCount = 3;
        Slot("OnMouseUp");
        Slot("OnMouseUp");
        Slot("GetRoll");
        Slot("OnMouseUp");
        Assert.Equal(2, Coins.coinCount);
        Assert.Equal(1, Printed("slot animates pool"));
    }

    [Fact]
    public void PrizesThrowHealthPacksHitThePlayerAndThrowThePortalButton()
    {
        Slot("Win", 0);
        Slot("Win", 1);
        Slot("Win", 2);
        Frames(30);
        // Together, the prizes are expected to leave 2 to 5 thrown health packs.
        Assert.InRange(Count("healthpack"), 2, 5);
        Assert.Equal(20, GameObject.Find("portalButton").rigidbody.velocity.y);
        Assert.True(scene.machine.winStaff.electricity.active);
        // The player is expected to lose 10 to 25 health in steps of 5 and be knocked back by (0,
        // 5, -5), away from the slot at z 5.
        Assert.Contains(Player.health, new[] { 90, 85, 80, 75 });
        Assert.Equal(new Vector3(0, 5, -5), scene.player.GetComponent<CharacterMotor>().velocity);
    }

    [Fact]
    public void GoldPrizeThrowsCoinsWhileAPlayerExistsAndStopsTheMachine()
    {
        Slot("Win", 3);
        Assert.True(scene.machine.winStaff.goldDeath.active);
        Assert.Equal(1, Printed("slot plays win looping"));
        Frames(5);
        Assert.True(Count("coin") > 0);
        scene.player.active = false;
        Slot("GetRoll");
        Frames(15);
        // With no active player, rolling stops and the coins already thrown are expected to be
        // gone.
        Assert.Equal(0, Count("coin") + Printed("slot plays roll"));
    }

    [Fact]
    public void GoldPrizeInTheEndlessModePaysFiveCoins()
    {
        MApplication.CurrentLevel = 33;
        Slot("Win", 3);
        Assert.Equal(8, Coins.coinCount);
        Assert.False(scene.machine.winStaff.goldDeath.active);
    }

    [Theory]
    [InlineData(-4, "specular")]
    [InlineData(-5, "toon")]
    [InlineData(-10, "specular")]
    public void SlotMachineShaderFollowsThePlayersDistance(float z, string shader)
    {
        // The slot is at z 5, so the three cases put the player 9, 10 and 15 units away.
        scene.player.transform.position = new Vector3(0, 0, z);
        Frames(1);
        Assert.Equal(shader, scene.slot.GetComponent<MeshRenderer>().material.shader.name);
    }
}
