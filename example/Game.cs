// The start, doing the engine's part: it builds the title (scene 0) and the dungeon (scene 1) as
// the scene files would, and runs one frame of 1/30 s for each line typed on standard input.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Game
{
    public const float Frame = 1f / 30f;

    /// <summary>
    /// Title is added at index 0 and Dungeon at 1, the index PlayButton loads; clearing first keeps
    /// a second call from appending copies.
    /// </summary>
    public static void Boot(int scene)
    {
        Engine.scenes.Clear();
        Engine.scenes.Add(Title);
        Engine.scenes.Add(Dungeon);
        Engine.LoadScene(scene);
    }

    /// <summary>
    /// Each input line runs some frames with its keys held throughout, then prints a status line
    /// and the grouped log and sound lines of those frames.
    /// </summary>
    static void Main()
    {
        Boot(0);
        string line;
        while ((line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            int frames = 1;
            // A leading integer is the frame count and is dropped; a failed TryParse leaves 0, so
            // frames is reset to 1. "30 w" runs 30 frames holding W, "w d" one frame, "0 w" none.
            if (words.Count > 0 && int.TryParse(words[0], out frames)) words.RemoveAt(0);
            else frames = 1;
            // Names match case-insensitively; a word that names no defined KeyCode becomes
            // KeyCode.None.
            var keys = words.Select(w => Enum.TryParse(w, true, out KeyCode k) && Enum.IsDefined(k) ? k : KeyCode.None).ToList();

            // Debug.Log writes to the console, so output during the frames is captured and printed
            // after the status line.
            var stdout = Console.Out;
            var logged = new StringWriter();
            Console.SetOut(logged);
            for (int i = 0; i < frames; i++) Engine.Step(Frame, keys);
            Console.SetOut(stdout);

            Console.WriteLine(Status());
            // Grouped by trimmed text, which drops a trailing carriage return; a message logged on
            // each of 30 frames prints once with x30.
            foreach (var g in logged.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).GroupBy(l => l.Trim())) {
                Console.WriteLine($"  log: {g.Key} x{g.Count()}");
            }
            foreach (var g in AudioSource.played.GroupBy(clip => clip)) Console.WriteLine($"  sound: {g.Key} x{g.Count()}");
            // Cleared so the next line reports only its own sounds.
            AudioSource.played.Clear();
        }
    }

    public static string Status()
    {
        var status = "scene " + Engine.scene;
        var player = GameObject.Find("Player");
        if (player != null) {
            var held = player.GetComponent<PlayerInteract>();
            // The first flag set wins, in the order pistol, sword, dual swords, bow.
            string weapon = held.gunEquipped ? "pistol" : held.swordEquipped ? "sword" : held.dualSwordEquipped ? "dual swords" : held.bowEquipped ? "bow" : "none";
            status += $" | player {player.transform.position} health {player.GetComponent<PlayerHealth>().healthBar.value:0.00} weapon {weapon}";
        }
        var score = GameObject.Find("HighScoreManager");
        if (score != null) {
            var high = score.GetComponent<HighScore>();
            status += $" | {high.highscoreDisplay.text} {high.pageDisplay.text}";
        }
        // A pickup shows only while its Background image is enabled; line breaks become " / " to
        // keep the status on one line.
        foreach (var pickup in Engine.Objects().Where(g => g.name.StartsWith("Pickup") && g.GetComponentInChildren<RawImage>().enabled)) {
            status += " | \"" + pickup.GetComponentInChildren<TextMeshProUGUI>().text.Replace("\n", " / ") + "\"";
        }
        // Both scenes build a LevelManager, so this lookup finds one in either.
        var loader = GameObject.Find("LevelManager").GetComponent<LevelLoader>();
        if (loader.loadingScreen.activeSelf) status += $" | loading {loader.slider.value:0.00}";
        // Nav enemies have a Health Bar slider and Damage Taken text; the Brute has neither and
        // shows only its position.
        foreach (var enemy in Engine.Objects().Where(g => g.GetComponent<Enemy>() != null || g.GetComponent<EnemyNav>() != null)) {
            status += $" | {enemy.name} {enemy.transform.position}";
            var bar = enemy.GetComponentInChildren<Slider>();
            if (bar != null) status += $" health {bar.value:0.00} \"{enemy.GetComponentInChildren<TextMeshProUGUI>().text}\"";
        }
        return status;
    }

    static void Title()
    {
        // PlayButton sits on the loader's own object so its GetComponent<LevelLoader> finds it.
        LevelManager(true).AddComponent<PlayButton>();
    }

    static void Dungeon()
    {
        var holder = new GameObject("Camera Holder");
        holder.transform.position = new Vector3(0, 5, -10);
        var camera = Child(holder, "Main Camera", Vector3.zero);
        // The tag is what Camera.main searches for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();

        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CharacterController>();
        player.AddComponent<Animator>().AddClip("Roll", "Stand To Roll", 1f);
        player.AddComponent<AudioSource>();
        player.AddComponent<PlayerController>().footStepSFX = Clip("player footstep");
        var health = player.AddComponent<PlayerHealth>();
        health.hitSFX = Clip("player hit");
        health.healthBar = Child(player, "Health Bar", Vector3.zero).AddComponent<Slider>();
        var interact = player.AddComponent<PlayerInteract>();
        interact.gunPrefab = Weapon(player, "Pistol");
        interact.swordPrefab = Weapon(player, "Great Sword");
        interact.bowPrefab = Weapon(player, "Bow");
        // The quiver is a plain child 0.3 behind the player, inactive like the weapons.
        interact.quiverPrefab = Child(player, "Quiver", new Vector3(0, 0, -0.3f));
        interact.quiverPrefab.SetActive(false);
        interact.RHDual = Weapon(player, "Right Sword");
        interact.LHDual = Weapon(player, "Left Sword");

        var score = new GameObject("HighScoreManager").AddComponent<HighScore>();
        score.highscoreDisplay = Child(score.gameObject, "Kills", Vector3.zero).AddComponent<TextMeshProUGUI>();
        score.pageDisplay = Child(score.gameObject, "Page", Vector3.zero).AddComponent<TextMeshProUGUI>();
        LevelManager(false);

        var rooms = new GameObject("Rooms") { tag = "Rooms" };
        rooms.AddComponent<RoomTemplates>();
        // The Skeleton and the Boss below stand at the North and South Room positions.
        foreach (var (name, x, z) in new[] { ("Start Room", 0, 0), ("North Room", 0, 40), ("South Room", 0, -45) }) {
            new GameObject(name).AddComponent<AddRoom>().transform.position = new Vector3(x, 0, z);
        }

        Pickup<PickupSword>("Pickup Sword", new Vector3(0, 0, 4));
        Pickup<PickupGun>("Pickup Gun", new Vector3(-5, 0, 0));
        Pickup<PickupDualSword>("Pickup Dual Sword", new Vector3(5, 0, 0));
        Pickup<PickupBow>("Pickup Bow", new Vector3(0, 0, -5));

        var blood = Engine.Prefab("Blood");
        var skeleton = NavEnemy("Skeleton", new Vector3(0, 0, 40), blood);
        skeleton.GetComponent<Animator>().AddClip("Strike", "Slash", 0.8f, (0.3f, "DHhit"));

        var gunner = NavEnemy("Gunner", new Vector3(40, 0, 10), blood);
        // Strike plays Aim and calls Shoot at 0.2 s; the Shoot trigger then plays its own clip,
        // calling ShootyBoy at 0.1 s.
        gunner.GetComponent<Animator>().AddClip("Strike", "Aim", 0.5f, (0.2f, "Shoot"));
        gunner.GetComponent<Animator>().AddClip("Shoot", "Shoot", 0.5f, (0.1f, "ShootyBoy"));
        var bullet = Engine.Prefab("Bullet");
        bullet.tag = "EHB";
        Trigger(bullet, 1.5f);
        // bulletPrefab is the Rigidbody, so Instantiate returns the clone's Rigidbody at the same
        // component index.
        gunner.bulletPrefab = bullet.AddComponent<Rigidbody>();
        gunner.bulletSpawn = Child(gunner.gameObject, "Bullet Spawn", new Vector3(0, 0, 1.5f)).transform;
        gunner.gunShotSFX = Clip("gunshot");

        var boss = NavEnemy("Boss", new Vector3(0, 0, -45), blood);
        // Boss and Brute strikes call SwordStrike at 0.3 s and SwordStrikeStop at 0.6 s of a
        // one-second Slash.
        boss.GetComponent<Animator>().AddClip("Strike", "Slash", 1f, (0.3f, "SwordStrike"), (0.6f, "SwordStrikeStop"));
        boss.GetComponent<EnemyHealth>().isBoss = true;

        // Built from Body with an Enemy rather than NavEnemy: no agent, EnemyHealth or health bar,
        // so its own fields take sounds, sword and blood.
        var brute = Body("Brute", new Vector3(-40, 0, 10)).AddComponent<Enemy>();
        brute.GetComponent<Animator>().AddClip("Strike", "Slash", 1f, (0.3f, "SwordStrike"), (0.6f, "SwordStrikeStop"));
        brute.hitSFX = Clip("enemy hit");
        brute.footStepSFX = Clip("enemy footstep");
        brute.swordHB = Sword(brute.gameObject);
        brute.bloodVFX = blood;
        brute.bloodSpawn = Child(brute.gameObject, "Blood Spawn", new Vector3(0, 1, 0)).transform;
    }

    /// <summary>
    /// Reset comes from the argument; the GameObject is returned so Title can add PlayButton beside
    /// the loader.
    /// </summary>
    static GameObject LevelManager(bool reset)
    {
        var loader = new GameObject("LevelManager").AddComponent<LevelLoader>();
        loader.Reset = reset;
        loader.loadingScreen = Child(loader.gameObject, "Loading Screen", Vector3.zero);
        loader.loadingScreen.SetActive(false);
        // Under the inactive loading screen, the slider stays out of Objects() until the screen is
        // turned on.
        loader.slider = Child(loader.loadingScreen, "Loading Bar", Vector3.zero).AddComponent<Slider>();
        return loader.gameObject;
    }

    /// <summary>
    /// A radius-1 trigger carrying T, with Instructions text and a Background image one unit above,
    /// which Status reads.
    /// </summary>
    static void Pickup<T>(string name, Vector3 at) where T : MonoBehaviour, new()
    {
        var pickup = new GameObject(name);
        pickup.transform.position = at;
        Trigger(pickup, 1f);
        pickup.AddComponent<T>();
        Child(pickup, "Instructions", Vector3.up).AddComponent<TextMeshProUGUI>();
        Child(pickup, "Background", Vector3.up).AddComponent<RawImage>();
    }

    static GameObject Body(string name, Vector3 at)
    {
        var enemy = new GameObject(name);
        enemy.transform.position = at;
        // Not a trigger, so this body collider only meets triggers in Contacts.
        enemy.AddComponent<Collider>().radius = 1f;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        return enemy;
    }

    /// <summary>
    /// Returns the EnemyNav so the Gunner can be given its bullet fields.
    /// </summary>
    static EnemyNav NavEnemy(string name, Vector3 at, GameObject blood)
    {
        var enemy = Body(name, at);
        enemy.AddComponent<NavMeshAgent>();
        var nav = enemy.AddComponent<EnemyNav>();
        nav.footStepSFX = Clip("enemy footstep");
        nav.swordHB = Sword(enemy);
        var health = enemy.AddComponent<EnemyHealth>();
        health.hitSFX = Clip("enemy hit");
        health.bloodVFX = blood;
        health.bloodSpawn = Child(enemy, "Blood Spawn", new Vector3(0, 1, 0)).transform;
        Child(enemy, "Health Bar", new Vector3(0, 3, 0)).AddComponent<Slider>();
        Child(enemy, "Damage Taken", new Vector3(0, 3, 0)).AddComponent<TextMeshProUGUI>();
        return nav;
    }

    // The enemy's sword reaches from its body to 7.5 units ahead; it stays off until a strike opens it.
    static Collider Sword(GameObject enemy)
    {
        var sword = Child(enemy, "Sword", new Vector3(0, 0, 4));
        sword.tag = "EHB";
        var hitbox = Trigger(sword, 3.5f);
        hitbox.enabled = false;
        return hitbox;
    }

    static GameObject Weapon(GameObject player, string name)
    {
        // Centred 2.5 ahead with radius 2.5, a weapon reaches from the player's centre to 5 ahead;
        // while inactive it is outside Objects() and Contacts.
        var weapon = Child(player, name, new Vector3(0, 0, 2.5f));
        weapon.tag = "PHB";
        Trigger(weapon, 2.5f);
        weapon.SetActive(false);
        return weapon;
    }

    static Collider Trigger(GameObject owner, float radius)
    {
        var trigger = owner.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
        return trigger;
    }

    static GameObject Child(GameObject parent, string name, Vector3 local)
    {
        var child = new GameObject(name);
        // Parenting removes the child from the root list; the local position is set after it so it
        // is relative to the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = local;
        return child;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}

// What the title's Play button does, pressed here with Return.
public class PlayButton : MonoBehaviour
{
    void Update()
    {
        // GetKeyDown holds only on the first frame Return is held, so "30 return" after a line
        // without it calls LoadLevel once.
        if (Input.GetKeyDown(KeyCode.Return)) GetComponent<LevelLoader>().LoadLevel(1);
    }
}
