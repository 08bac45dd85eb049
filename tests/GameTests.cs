/*
 * Runs xUnit tests against a Unity-style game by booting a scene with Game.Boot and then stepping
 * frames through Engine.Step while chosen keys are passed in, asserting on object positions,
 * component fields and PlayerPrefs. Every test reaches objects by name or tag, and PlayerPrefs is
 * shared, so the tests depend on global state; the assembly attribute turns off parallel test
 * runs. Most tests start with Dungeon, which clears the prefs, boots scene 1 and steps one frame
 * before any lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Calls Engine.Step once per frame with the same key set each time, so Run(1, key) followed by
    /// Run(n) gives a one-frame press and then n frames with no keys; zero frames does nothing.
    /// </summary>
    static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++) Engine.Step(Game.Frame, keys);
    }

    /// <summary>
    /// Prefs are cleared first so HighScore or Page values left by an earlier test cannot leak in,
    /// and one frame is stepped before looking up Player.
    /// </summary>
    static GameObject Dungeon()
    {
        PlayerPrefs.DeleteAll();
        Game.Boot(1);
        Run(1);
        return GameObject.Find("Player");
    }

    static Vector3 At(string name) { return GameObject.Find(name).transform.position; }
    /// <summary>
    /// Shifts only along z, for example Offset((1, 0, 4), -3) gives (1, 0, 1).
    /// </summary>
    static Vector3 Offset(Vector3 p, float z) { return p + new Vector3(0, 0, z); }
    static string Kills() { return GameObject.Find("HighScoreManager").GetComponent<HighScore>().highscoreDisplay.text; }

    /// <summary>
    /// Sets the flag and activates the held sword directly, without going through a pickup.
    /// </summary>
    static void Equip(GameObject player)
    {
        var held = player.GetComponent<PlayerInteract>();
        held.swordEquipped = true;
        held.swordPrefab.SetActive(true);
    }

    [Fact]
    public void RoomsRegisterWithTheRoomsObject()
    {
        Dungeon();
        var rooms = GameObject.FindGameObjectWithTag("Rooms").GetComponent<RoomTemplates>().rooms;
        // Sequence equality checks order as well as names.
        Assert.Equal(new[] { "Start Room", "North Room", "South Room" }, rooms.Select(r => r.name));
    }

    [Fact]
    public void PlayerWalksRunsJumpsAndRolls()
    {
        var player = Dungeon();
        Run(30, KeyCode.W);
        float walked = player.transform.position.z;
        Assert.True(walked > 0.5f);

        // Rebooting puts the sprint run on the same starting spot as the walk, so it must cover
        // more than twice the walked distance.
        player = Dungeon();
        Run(30, KeyCode.W, KeyCode.LeftShift);
        Assert.True(player.transform.position.z > 2 * walked);
        Assert.Equal(0f, player.transform.position.x, 2);

        Run(1, KeyCode.Space);
        Run(5);
        Assert.True(player.transform.position.y > 0.5f);
        Run(30);
        Assert.Equal(0f, player.transform.position.y);

        var controller = player.GetComponent<CharacterController>();
        // The press frame plus 29 more keeps collisions off, and frame 31 turns them back on, so a
        // roll lasts 30 frames.
        Run(1, KeyCode.E);
        Run(29);
        Assert.False(controller.detectCollisions);
        Run(1);
        Assert.True(controller.detectCollisions);

        // The second press comes on frame 16 of a roll; collisions stay off 30 frames after it, so
        // the assertions require the press to restart the window rather than be ignored.
        Run(1, KeyCode.E);
        Run(14);
        Run(1, KeyCode.E);
        Run(15);
        Assert.False(controller.detectCollisions);
        Run(14);
        Assert.False(controller.detectCollisions);
        Run(1);
        Assert.True(controller.detectCollisions);
    }

    [Fact]
    public void PlayerHealthTakesHitsRegeneratesAndDies()
    {
        var player = Dungeon();
        var health = player.GetComponent<PlayerHealth>();
        var blade = new GameObject("Blade") { tag = "EHB" }.AddComponent<Collider>();
        blade.isTrigger = true;
        Run(1);
        Assert.Equal(80.1f, health.curHealth, 1);
        Assert.Equal(0.8f, health.healthBar.value, 1);
        blade.enabled = false;
        Run(1);
        blade.enabled = true;
        Run(1);
        // A rise of 0.2 over two frames matches the 0.1 per frame regeneration that the next 30
        // frames show (80.3 to 83.3), so re-entering the trigger here must not cost health.
        Assert.Equal(80.3f, health.curHealth, 1);
        Run(30);
        Assert.Equal(83.3f, health.curHealth, 1);

        PlayerPrefs.SetFloat("HighScore", 4);
        PlayerPrefs.SetFloat("Page", 2);
        health.curHealth = 10;
        blade.enabled = false;
        Run(1);
        blade.enabled = true;
        Run(1);
        // GetFloat returns the -1 default only when the key is absent, so these check that death
        // deletes both keys.
        Assert.Equal(-1f, PlayerPrefs.GetFloat("HighScore", -1));
        Assert.Equal(-1f, PlayerPrefs.GetFloat("Page", -1));
        Run(5);
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void StraightEnemyWalksStandsAndStrikes()
    {
        var player = Dungeon();
        var brute = GameObject.Find("Brute").GetComponent<Enemy>();
        player.transform.position = Offset(At("Brute"), 25);
        Run(20);
        // The player starts 25 units ahead in z, so a distance under 24 means the brute moved
        // toward it.
        Assert.True(Vector3.Distance(At("Brute"), player.transform.position) < 24);

        player.transform.position = Offset(At("Brute"), 5);
        Run(20);
        var stand = At("Brute");
        var hitbox = new List<bool>();
        for (int i = 0; i < 30; i++) {
            Run(1);
            hitbox.Add(brute.swordHB.enabled);
        }
        Assert.Equal(stand, At("Brute"));
        // SkipWhile drops the frames before the hitbox first opens, so this fails unless it both
        // opens and closes again within the 30 frames.
        Assert.Contains(false, hitbox.SkipWhile(open => !open));
        Assert.True(player.GetComponent<PlayerHealth>().curHealth < 100);
    }

    [Fact]
    public void NavEnemyChasesStopsChasesAgainAndShoots()
    {
        var player = Dungeon();
        player.transform.position = new Vector3(0, 0, 20);
        Run(30);
        Assert.True(At("Skeleton").z < 39);

        player.transform.position = Offset(At("Skeleton"), -5);
        Run(30);
        var stopped = At("Skeleton");
        Run(15);
        // Exact equality requires the skeleton to stay still while the player is 5 units away, and
        // the 12-unit gap must make it move more than 1 unit.
        Assert.Equal(stopped, At("Skeleton"));
        player.transform.position = Offset(stopped, -12);
        Run(30);
        Assert.True(At("Skeleton").z < stopped.z - 1);

        player.transform.position = At("Gunner") + new Vector3(-10, 0, 0);
        GameObject bullet = null;
        // Polls for up to 60 frames and stops on the first frame an object named Bullet exists.
        for (int i = 0; i < 60 && bullet == null; i++) {
            Run(1);
            bullet = GameObject.Find("Bullet");
        }
        var fired = bullet.transform.position;
        Run(1);
        // The bullet must travel more than 3 units toward -x in one frame, and after 60 more
        // frames it must be inactive.
        Assert.True(fired.x - bullet.transform.position.x > 3);
        Run(60);
        Assert.False(bullet.activeInHierarchy);
    }

    [Fact]
    public void EnemyHealthTakesWeaponDamageAndCountsKills()
    {
        var player = Dungeon();
        Equip(player);
        var boss = GameObject.Find("Boss").GetComponent<EnemyHealth>();
        player.transform.position = Offset(At("Boss"), -3);
        Run(1);
        Assert.Equal(87f, boss.curHealth);
        Assert.Equal("13", GameObject.Find("Boss").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(0.87f, GameObject.Find("Boss").GetComponentInChildren<Slider>().value, 2);
        player.transform.position = Offset(At("Boss"), -10);
        Run(1);
        player.transform.position = Offset(At("Boss"), -3);
        Run(1);
        // Stepping away and back must not apply a second hit, so health stays at 87.
        Assert.Equal(87f, boss.curHealth);

        // Setting health to 13 lets one more hit at the same damage bring it to zero; waiting 30
        // frames first lets any hit cooldown pass.
        boss.curHealth = 13;
        player.transform.position = Offset(At("Boss"), -10);
        Run(30);
        player.transform.position = Offset(At("Boss"), -3);
        Run(2);
        Assert.Equal("Kills: 1", Kills());
        Assert.Equal(2f, PlayerPrefs.GetFloat("Page"));
        Run(40);
        Assert.Equal("Page: 2", GameObject.Find("HighScoreManager").GetComponent<HighScore>().pageDisplay.text);

        player = GameObject.Find("Player");
        Equip(player);
        GameObject.Find("Skeleton").GetComponent<EnemyHealth>().curHealth = 13;
        player.transform.position = Offset(At("Skeleton"), -3);
        Run(2);
        // A count of 2 shows the kill count survived the 40 frames after the first kill.
        Assert.Equal("Kills: 2", Kills());
    }

    [Fact]
    public void PickupPromptsAndEquipsOnlyOneWeapon()
    {
        var player = Dungeon();
        var held = player.GetComponent<PlayerInteract>();
        var sword = GameObject.Find("Pickup Sword");
        Run(60, KeyCode.W);
        // Sixty frames of walking forward are expected to bring the player within prompt range of
        // the sword.
        Assert.StartsWith("Item: Great Sword", sword.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.True(sword.GetComponentInChildren<RawImage>().enabled);
        player.transform.position = Vector3.zero;
        Run(1);
        Assert.Equal("", sword.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.False(sword.GetComponentInChildren<RawImage>().enabled);

        player.transform.position = sword.transform.position;
        Run(2);
        Run(1, KeyCode.G);
        Assert.True(held.swordEquipped);
        Assert.True(held.swordPrefab.activeSelf);
        Assert.False(sword.activeSelf);

        var gun = GameObject.Find("Pickup Gun");
        player.transform.position = gun.transform.position;
        Run(2);
        // The sword is already held, so pressing G on the gun must leave it unequipped and still
        // in the world.
        Run(1, KeyCode.G);
        Assert.False(held.gunEquipped);
        Assert.False(held.gunPrefab.activeSelf);
        Assert.True(gun.activeSelf);
    }

    [Fact]
    public void TitleLoadsTheDungeonAndResetsPrefs()
    {
        PlayerPrefs.SetFloat("HighScore", 5);
        Game.Boot(0);
        Run(1);
        Run(1, KeyCode.Return);
        var loader = GameObject.Find("LevelManager").GetComponent<LevelLoader>();
        Assert.True(loader.loadingScreen.activeSelf);
        var bar = new List<float>();
        // Samples the loading slider each frame while scene 0 is still active, with at most 10
        // samples.
        while (Engine.scene == 0 && bar.Count < 10) {
            bar.Add(loader.slider.value);
            Run(1);
        }
        // A sorted, de-duplicated copy equals the samples only if each value is strictly greater
        // than the one before.
        Assert.Equal(bar.OrderBy(v => v).Distinct(), bar);
        Assert.Equal(1f, bar.Last(), 2);
        Assert.NotNull(GameObject.Find("Player"));
        Assert.Equal(-1f, PlayerPrefs.GetFloat("HighScore", -1));
    }

    [Fact]
    public void CameraShakesWithinMagnitudeAndReturns()
    {
        Dungeon();
        var camera = Camera.main.transform;
        var start = new Vector3(0.2f, 0.1f, -3);
        camera.localPosition = start;
        var shake = camera.GetComponent<CameraShake>();
        // Started directly as a coroutine; the assertions expect x and y to stay within 0.3 of
        // start and z to stay fixed for 10 frames, then 10 more frames to restore the exact start
        // position.
        shake.StartCoroutine(shake.Shake(0.5f, 0.3f));
        for (int i = 0; i < 10; i++) {
            Assert.InRange(camera.localPosition.x, start.x - 0.3f, start.x + 0.3f);
            Assert.InRange(camera.localPosition.y, start.y - 0.3f, start.y + 0.3f);
            Assert.Equal(-3f, camera.localPosition.z);
            Run(1);
        }
        Run(10);
        Assert.Equal(start, camera.localPosition);
    }
}
