/*
 * Runs a scripted tour of the game's features. Each Job rebuilds the scene, which clears the
 * engine, then sets the level and calls Engine.Start. The lines after each Job send the messages
 * the engine or player would cause, advance frames and print the results with Show, while the stub
 * engine prints sounds and animations between those lines. PlayerPrefs and MApplication.MenuState
 * are never reset here, so values saved by one job are still there in the next.
 */
using System;
using System.Linq;
using UnityEngine;
using static GameScene;

/// <summary>
/// The start: plays the engine's part. For each job it builds and starts the scene, delivers the
/// job's events and prints what a player would see change.
/// </summary>
public static class Program
{
    static GameScene scene;

    /// <summary>
    /// The level is set before the scene is built and started, so any script that reads it from
    /// Start or OnEnable sees this job's value.
    /// </summary>
    static void Job(string title, int level = 1)
    {
        Console.WriteLine("\n== " + title);
        MApplication.CurrentLevel = level;
        scene = new GameScene();
        Engine.Start();
    }

    static void Show(string what, params object[] values) => Console.WriteLine($"   {what}: {string.Join(", ", values)}");

    public static void Main()
    {
        Job("Closing-walls trap");
        Enter(scene.trap, scene.player);
        Show("player in: walls, scale", scene.walls[0].active, scene.trap.transform.localScale);
        Enter(scene.trap, scene.player, "OnTriggerExit");
        Show("player out: walls, scale", scene.walls[0].active, scene.trap.transform.localScale);

        Job("Door sounds");
        scene.door.SendMessage("OpenDoor");
        scene.door.SendMessage("CloseDoor");

        Job("Player name");
        scene.nameButton.GetComponent<UnityEngine.UI.InputField>().text = "Ann Lee";
        scene.nameButton.SendMessage("EnterPush");
        Show("dialogue name, Name", scene.player.GetComponent<PixelCrushers.DialogueSystem.OverrideActorName>().overrideName, PlayerPrefs.GetString("Name"));

        Job("Scene button");
        scene.sceneButton.SendMessage("Click");
        Show("menu state", MApplication.MenuState);

        Job("Melee swing");
        scene.hammer.SendMessage("Attack");
        // Four frames of a quarter second hold the attack for one second before it is released.
        Frames(4, 0.25f);
        scene.hammer.SendMessage("StopAttack");
        Frames(4, 0.25f);
        scene.hammer.SendMessage("NormalState");

        Job("Melee hit: crate, enemy, head, NPC, checker, door, nothing");
        var firePoint = scene.hammer.GetComponent<MeleeWeapon>().firePoint;
        // The slot has no collider, so the last swing is the miss case that the title calls
        // nothing.
        foreach (var target in new[] { scene.crate, scene.enemy, scene.head, scene.npc, scene.checker, scene.door, scene.slot })
        {
            // Two units in front of the target on z, the same position the tests use.
            firePoint.position = target.transform.position - new Vector3(0, 0, 2);
            scene.hammer.SendMessage("HitTracker");
        }
        // Casting to bool uses Object's operator, which gives false once the enemy has been
        // destroyed.
        Show("crate, NPC health, enemy left", scene.crate.GetComponent<DesEnviroment>().health, scene.npc.GetComponent<NPCStatus>().health, (bool)scene.enemy);

        Job("Player health");
        var player = scene.player.GetComponent<PlayerDamage>();
        player.Damage(60);
        Frames(1);
        Show("60 damage: HUD, pitch, blood", scene.hud.hpText.text, player.hearthAudio.pitch, Count("blood"));
        Enter(scene.player, scene.healthBox);
        Frames(1);
        Show("healthBox: HUD, box left", scene.hud.hpText.text, (bool)scene.healthBox);

        Job("Player death by falling, endless mode", 33);
        PlayerPrefs.SetInt("HighScore", 5);
        scene.player.transform.position = new Vector3(0, -60, 0);
        Frames(1);
        Show("HUD, player, dead bodies, HighScore", scene.hud.hpText.text, scene.player.active, Count("deadPlayer"), PlayerPrefs.GetInt("HighScore"));
        // 45 frames of 0.1 seconds reach 4.5 seconds, past the roughly four-second delay the tests
        // expect before the lose panel appears.
        Frames(45);
        Show("lose panel", scene.hud.losePanel.active);

        Job("Damage noise");
        // The material is read once; MeshRenderer.material returns the same instance each time, so
        // later colour changes show up here.
        var noise = scene.noise.GetComponent<MeshRenderer>().material;
        scene.player.SendMessage("RedNoise");
        Frames(1);
        Show("overlay", noise.color);
        scene.player.SendMessage("NormalNoise");
        Frames(1);
        Show("overlay", noise.color);

        Job("Portal");
        Enter(scene.portal, scene.player);
        Show("Coins, HammerTake, EndlessEnabled, win, stars", PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("HammerTake"), PlayerPrefs.GetInt("EndlessEnabled"), scene.hud.winPanel.active, scene.hud.stars.Count(s => s.active));

        Job("Slot machine spin");
        scene.slot.SendMessage("OnMouseUp");
        Show("coins", scene.player.GetComponent<CoinController>().coinCount);
        scene.slot.SendMessage("PullSound");
        scene.slot.SendMessage("GetRoll");
        Frames(50);

        for (int prize = 0; prize < 4; prize++)
        {
            Job("Slot machine prize " + prize);
            scene.slot.SendMessage("Win", prize);
            Frames(30);
            scene.player.active = false;
            Show("health, knockback, electricity, gold death, machine on, thrown packs, buttons, coins", scene.player.GetComponent<PlayerDamage>().health,
                scene.player.GetComponent<CharacterMotor>().velocity, scene.machine.winStaff.electricity.active, scene.machine.winStaff.goldDeath.active, scene.machine.enabled, Count("healthpack"), Count("portalButton"), Count("coin"));
        }

        Job("Slot machine look");
        // These are distances of 5, 13 and 20 units from the slot at z 5.
        foreach (var z in new[] { 0f, -8f, -15f })
        {
            scene.player.transform.position = new Vector3(0, 0, z);
            Frames(1);
            Show($"{5 - z} units: shader", scene.slot.GetComponent<MeshRenderer>().material.shader.name);
        }
    }
}
