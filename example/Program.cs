// The engine's host part: builds the game's scenes from its real classes, feeds the keyboard to the
// engine stand-in's Input, runs 50 frames a second and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Scene builders run inside Engine.Load after the old scene is cleared, so anything they create
/// with new GameObject is part of the new scene at once.
/// </summary>
public static class Scenes
{
    public const string Title = "TitleScene";

    public static void Register()
    {
        // Title and FoxTransition build the same title screen, each leading to TestScene, and
        // CreditsScene's screen leads back to the title. Assigning through the indexer lets
        // Register run again, as every JobTests instance does, without a duplicate-key error.
        Engine.scenes[Title] = () => TitleScreen("TestScene");
        Engine.scenes["FoxTransition"] = () => TitleScreen("TestScene");
        Engine.scenes["CreditsScene"] = () => TitleScreen(Title);
        Engine.scenes["TestScene"] = Stage;
    }

    /// <summary>
    /// AddComponent hands back the base Component, so this casts it to the type asked for.
    /// </summary>
    static T Add<T>(GameObject o) where T : Component { return (T)o.AddComponent(typeof(T)); }

    // Prefabs stay out of play until instantiated.
    static GameObject Prefab(string name, string tag = "Untagged") { return new GameObject(name) { tag = tag, active = false }; }

    static void TitleScreen(string nextScene)
    {
        GameObject screen = new GameObject("Screen");
        // The screen is live, so Wake sends Awake as soon as the script is added. The fields set
        // below are therefore in place for Start but not for Awake.
        TitleScript title = Add<TitleScript>(screen);
        title.customTexture = Add<GUITexture>(screen);
        title.nextScene = nextScene;
    }

    static void Stage()
    {
        // The MainCamera tag is how Main and the tests find the camera again.
        Add<OverheadCamera>(new GameObject("Camera") { tag = "MainCamera" });
        GameObject level = new GameObject("Level");
        SpawningComponent spawning = Add<SpawningComponent>(level);
        // Both animals are inactive prefabs. Only Instantiate's copies, which it switches on, ever
        // run.
        spawning.heroPrefab = Animal("Chicken", typeof(ChickenSpriteMovementComponent));
        spawning.enemyPrefab = Animal("Fox", typeof(FoxSpriteMovementComponent));
        // The noises go on the fox prefab alone, so every fox copy carries both clips and chickens
        // carry none.
        Add<FoxNoiseComponent>(spawning.enemyPrefab).noises = new[] { new AudioClip("fox yelp"), new AudioClip("fox bark") };
        Add<LevelController>(level);

        BulletComponent bullet = Shot<BulletComponent>("Bullet");
        // The bullet prefab's shooter is set once here. Since Copy takes field values as they are,
        // every bullet copy points at this same turret transform.
        bullet.shooter = Gun<AIGunController>("Turret", new Vector3(-6, 4, 0), bullet.transform);

        RocketComponent rocket = Shot<RocketComponent>("Rocket");
        // The smoke is made active but sits under the inactive explosion prefab, so it stays out
        // of play until a copy of the explosion brings a copy of it along.
        GameObject explosion = Prefab("Explosion");
        Add<TimedObjectDestructor>(explosion).detachChildren = true;
        GameObject smoke = new GameObject("Smoke");
        smoke.transform.parent = explosion.transform;
        // The smoke's own timeOut is 3 seconds, so after the explosion detaches it, the smoke
        // lasts 3 seconds from its own start.
        Add<TimedObjectDestructor>(smoke).timeOut = 3;
        rocket.explosionPrefab = explosion.transform;
        Gun<PlayerGunController>("Launcher", new Vector3(6, -4, 0), rocket.transform);
    }

    /// <summary>
    /// The prefab is tagged with its own name, so FindGameObjectsWithTag("Chicken") or ("Fox")
    /// counts only live copies.
    /// </summary>
    static GameObject Animal(string tag, Type sprite)
    {
        GameObject animal = Prefab(tag, tag);
        // The prefab is inactive, so none of these parts get Awake here. Each copy's parts get it
        // in this order when Instantiate switches the copy on, with the sprite type last.
        foreach (Type part in new[] { typeof(CharacterController), typeof(CharacterMotor), typeof(AttackComponent), typeof(LivingComponent), typeof(Animator), typeof(AudioSource), sprite })
            animal.AddComponent(part);
        ((AttackComponent)animal.GetComponent(typeof(AttackComponent))).attackSound = new AudioClip(tag + " strike");
        // The pitchfork starts active but is out of play through its inactive parent. Each animal
        // copy carries a live copy of it.
        GameObject pitchfork = new GameObject("Pitchfork");
        pitchfork.transform.parent = animal.transform;
        Add<PitchforkComponent>(pitchfork);
        return animal;
    }

    static T Shot<T>(string name) where T : Component
    {
        GameObject shot = Prefab(name);
        Collider trigger = Add<Collider>(shot);
        // With isTrigger set, the engine's Touch reports contact with any other collider. Against
        // a CharacterController's default radius of 0.5, contact comes at 0.2 + 0.5 = 0.7 between
        // centres.
        trigger.radius = 0.2f;
        trigger.isTrigger = true;
        return Add<T>(shot);
    }

    /// <summary>
    /// The gun is a live scene object. Its controller T and GunComponent both get Awake before seed
    /// is set to the shot prefab's transform, which is what the gun copies.
    /// </summary>
    static Transform Gun<T>(string name, Vector3 position, Transform seed) where T : Component
    {
        GameObject gun = new GameObject(name);
        gun.transform.position = position;
        Add<T>(gun);
        Add<GunComponent>(gun).seed = seed;
        return gun.transform;
    }
}

public static class Program
{
    // Which axis a key moves, and which way; a press holds for about a quarter second, so that the
    // terminal's key repeat reads as holding the key.
    static readonly Dictionary<ConsoleKey, (string axis, float value)> axisKeys = new Dictionary<ConsoleKey, (string, float)>
    {
        [ConsoleKey.LeftArrow] = ("Horizontal", -1), [ConsoleKey.A] = ("Horizontal", -1),
        [ConsoleKey.RightArrow] = ("Horizontal", 1), [ConsoleKey.D] = ("Horizontal", 1),
        [ConsoleKey.DownArrow] = ("Vertical", -1), [ConsoleKey.S] = ("Vertical", -1),
        [ConsoleKey.UpArrow] = ("Vertical", 1), [ConsoleKey.W] = ("Vertical", 1),
        [ConsoleKey.J] = ("GunHorizontal", -1), [ConsoleKey.L] = ("GunHorizontal", 1),
        [ConsoleKey.K] = ("GunVertical", -1), [ConsoleKey.I] = ("GunVertical", 1),
    };

    public static void Main()
    {
        // Register must come first, since Load throws ArgumentException for a name with no
        // builder.
        Scenes.Register();
        Engine.Load(Scenes.Title);
        // For each axis, this counts the frames left before it falls back to 0.
        var held = new Dictionary<string, int>();
        string shown = null;
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++)
        {
            // Every key that arrived since the last frame is drained before the frame runs, so a
            // burst of key repeats counts in a single frame.
            while (Console.KeyAvailable)
            {
                ConsoleKey key = Console.ReadKey(true).Key;
                if (key == ConsoleKey.Escape || key == ConsoleKey.Q)
                    return;
                // Engine.Frame clears anyKeyDown and buttonsDown at its end, so a press, Fire1
                // included, lasts exactly one frame.
                Input.anyKeyDown = true;
                if (key == ConsoleKey.Spacebar)
                    Input.buttonsDown.Add("Fire1");
                if (axisKeys.TryGetValue(key, out var press))
                {
                    Input.axes[press.axis] = press.value;
                    // The count is lowered to 12 before this frame runs, so the axis holds for 12
                    // frames (240 ms at 20 ms a frame). A key repeat arriving sooner renews it.
                    held[press.axis] = 13;
                }
            }
            // ToArray is needed because entries are removed from held during the loop.
            foreach (string axis in held.Keys.ToArray())
            {
                if (--held[axis] == 0)
                {
                    held.Remove(axis);
                    Input.axes[axis] = 0;
                }
            }
            Engine.Frame();
            // This is checked after Frame, since a requested load happens at the end of the frame.
            // shown starts null, so the first frame prints the title scene.
            if (shown != Application.loadedLevelName)
                Console.WriteLine("== scene " + (shown = Application.loadedLevelName));
            // 50 frames of 0.02 s each make one report per second of game time.
            if (frame % 50 == 0)
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                Console.WriteLine("[screen] {0} at {1:F0}s, camera {2}, chickens {3}, foxes {4}", Application.loadedLevelName, Time.time,
                    camera ? camera.transform.position.ToString() : "none", GameObject.FindGameObjectsWithTag("Chicken").Length, GameObject.FindGameObjectsWithTag("Fox").Length);
            }
            // Frame n should end 20·n ms after start. If frame 10 finishes at 185 ms, the loop
            // sleeps 15 ms. When it runs late, Max gives 0 and it catches up without sleeping, so
            // delays do not pile up.
            Thread.Sleep((int)Math.Max(0, frame * 20 - clock.ElapsedMilliseconds));
        }
    }
}
