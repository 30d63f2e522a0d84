/*
 * Builds the game scene in code, as a scene file would: it clears the engine, then creates each
 * object, adds its components and fills the fields the scripts read. Solid adds a collider for
 * raycasts and triggers, Prefab makes an inactive object for Instantiate to copy, and Asset makes
 * a named placeholder whose name shows up in printed output. The static Frames, Enter and Count
 * are how Program and the tests drive time, deliver triggers and count spawned copies.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene, built as a scene file would build it, with the inspector fields set; blank objects
/// stand in for art, and a prefab is an inactive object. The tests build it too.
/// </summary>
public class GameScene
{
    public GameObject player, noise, trap, door, nameButton, sceneButton, hammer, crate, enemy, head, npc, checker, healthBox, slot, portal;
    public GameObject[] walls;
    public UIGame hud;
    public SlotMachine machine;

    public GameScene()
    {
        // Engine keeps objects and timers in static lists, and every new GameObject registers
        // itself there, so without this a second scene would still find, update and raycast the
        // previous scene's objects.
        Engine.Clear();
        player = Solid("player", "Player", 0, 0, 0);
        // Three coins: the tests expect one spin to leave 2 and the endless-mode gold prize to
        // bring the count to 8.
        player.AddComponent<CoinController>().coinCount = 3;
        player.AddComponent<GunHanddle>().indexGun = 1;
        player.AddComponent<PixelCrushers.DialogueSystem.OverrideActorName>();
        player.AddComponent<CharacterMotor>();
        var damage = player.AddComponent<PlayerDamage>();
        // The heartbeat plays from its own object named hearth, which is why the captured output
        // reads hearth stops.
        damage.hearthAudio = Make("hearth").AddComponent<AudioSource>();
        damage.hearthAudio.clip = Sound("heartbeat");
        // Prefabs are inactive, so Count and the Find methods skip them and see only the active
        // copies made from them.
        damage.blood = Prefab("blood");
        damage.deadReplacement = Prefab("deadPlayer");

        hud = Make("HUD").AddComponent<UIGame>();
        hud.hpText = hud.gameObject.AddComponent<Text>();
        hud.winPanel = Make("winPanel", active: false);
        hud.losePanel = Make("losePanel", active: false);
        hud.stars = new[] { Make("star1", active: false), Make("star2", active: false), Make("star3", active: false) };
        noise = Make("noise", "Noise");
        noise.AddComponent<MeshRenderer>();
        // 12 rooms is the score the endless-mode test expects to replace a stored high score of 5.
        Make("Generator").AddComponent<CubeGenerator>().currentRooms = 12;

        trap = Make("trap", x: -20);
        // The tests expect this 9 by 10 by 9 scale to become 15 by 10 by 15 while the player is
        // inside.
        trap.transform.localScale = new Vector3(9, 10, 9);
        walls = new[] { Make("wall1", active: false), Make("wall2", active: false) };
        trap.AddComponent<ClosingWalls>().walls = walls;

        door = Solid("door", "Untagged", 50, 1, 10);
        var doorAudio = door.AddComponent<DoorAudioPlayer>();
        doorAudio.opendoor = Sound("opendoor");
        doorAudio.closedoor = Sound("closedoor");

        nameButton = Make("nameButton");
        nameButton.AddComponent<EnterNameButton>().nameEnter = nameButton.AddComponent<InputField>();
        sceneButton = Make("sceneButton");
        var load = sceneButton.AddComponent<LoadSceneButtonController>();
        load.SceneToLoad = Constants.Scenes.Game;
        load.MenuState = Constants.MenuState.LevelSelect;

        hammer = Make("hammer", y: 1);
        hammer.AddComponent<Animation>();
        hammer.AddComponent<AudioSource>();
        var melee = hammer.AddComponent<MeleeWeapon>();
        melee.firePoint = Make("firePoint", y: 1, z: 0.6f).transform;
        melee.woodDamage = 10;
        melee.enemyDamage = 25;
        melee.attackAnimation = new[] { Asset<AnimationClip>("swing1"), Asset<AnimationClip>("swing2") };
        melee.showClip = Asset<AnimationClip>("show");
        melee.audio = new MeleeWeapon.AudioClips { woodhit = Sound("woodhit"), metalhit = Sound("metalhit"), emptyhit = Sound("emptyhit"), bodyhit = Sound("bodyhit") };
        melee.effects = new MeleeWeapon.Effects { woodimpact = Prefab("woodimpact"), sparks = Prefab("sparks"), bloodSplat = Prefab("bloodSplat") };

        // Raycast targets are unit boxes at z 10, spaced 10 apart on x. The fire point is moved 2
        // units in front of one of them on z, so a ray along +z from there meets that box 1.5
        // units out and no other box.
        crate = Solid("crate", "Wood", 10, 1, 10);
        crate.AddComponent<DesEnviroment>();
        enemy = Solid("enemy", "Enemy", 20, 1, 10);
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<EnemyStatus>();
        head = Solid("head", "hit_head", 20, 2.5f, 10);
        // The head's collider has no Rigidbody, so RaycastHit.rigidbody climbs to this parent and
        // finds the enemy's Rigidbody.
        head.transform.parent = enemy.transform;
        npc = Solid("npc", "NPC", 30, 1, 10);
        npc.AddComponent<NPCStatus>();
        checker = Solid("checker", "Checker", 40, 1, 10);
        healthBox = Solid("healthBox", "healthBox", 0, 0, -10);

        // The slot sits 5 units ahead of the player on z, so a player at position z is 5 minus z
        // units away.
        slot = Make("slot", z: 5);
        slot.AddComponent<AudioSource>();
        slot.AddComponent<Animation>();
        slot.AddComponent<MeshRenderer>();
        machine = slot.AddComponent<SlotMachine>();
        machine.sprites = new[] { Asset<Sprite>("heart"), Asset<Sprite>("bolt"), Asset<Sprite>("portal"), Asset<Sprite>("skull") };
        machine.slotWindows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            machine.slotWindows[i] = Make("window" + (i + 1), z: 5);
            machine.slotWindows[i].AddComponent<SpriteRenderer>();
            machine.slotWindows[i].AddComponent<Animation>();
        }
        machine.prizeGiverPoint = Make("prizeGiverPoint", z: 4);
        machine.audio = new SlotMachine.AudioClips { handleSound = Sound("handle"), rollSound = Sound("roll"), winSound = Sound("win"), loseSound = Sound("lose") };
        // Electricity and goldDeath are scene objects that start hidden, while the other prizes
        // are prefabs to copy.
        machine.winStaff = new SlotMachine.Staff { healthpack = Prefab("healthpack"), electricity = Make("electricity", active: false), portalButton = Prefab("portalButton"), goldDeath = Make("goldDeath", active: false), coin = Prefab("coin") };
        machine.toon = Asset<Shader>("toon");
        machine.specular = Asset<Shader>("specular");

        portal = Make("portal", x: -40);
        portal.AddComponent<PortalTrigger>();
    }

    /// <summary>
    /// Each frame adds seconds to the clock, so Frames(4, 0.25f) runs one second of updates and
    /// timers.
    /// </summary>
    public static void Frames(int count, float seconds = 0.1f)
    {
        for (int i = 0; i < count; i++) Engine.Frame(seconds);
    }

    /// <summary>
    /// Passes other's Collider as the message argument, so the receiver gets null when other has no
    /// collider.
    /// </summary>
    public static void Enter(GameObject trigger, GameObject other, string message = "OnTriggerEnter") =>
        trigger.SendMessage(message, other.GetComponent<Collider>());

    /// <summary>
    /// Copies keep the source's tag, so this counts active untagged objects with the given name,
    /// which for a prefab means its spawned copies only.
    /// </summary>
    public static int Count(string name) => GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == name);

    static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var g = new GameObject(name) { tag = tag, active = active };
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    static GameObject Solid(string name, string tag, float x, float y, float z)
    {
        var g = Make(name, tag, x, y, z);
        g.AddComponent<Collider>();
        return g;
    }

    static GameObject Prefab(string name)
    {
        var g = Make(name, active: false);
        g.AddComponent<Rigidbody>();
        return g;
    }

    static AudioClip Sound(string name) => Asset<AudioClip>(name);

    static T Asset<T>(string name) where T : Object, new() => new T { name = name };
}
