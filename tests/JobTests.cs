/*
 * Runs the example's own scenes through the engine stub one fixed 0.02 s frame at a time and
 * checks each job of the game against positions, health, animator states and the printed output.
 * Each test instance resets the static NextLevelParams and the input axes, sends the console to
 * its own StringWriter and registers the scenes, so a test counts only what its own frames
 * printed. Time moves only through Engine.Frame, by way of Stage, Run and Press. Objects are found
 * by tag among live ones, which leaves the inactive prefabs and their children out.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in and NextLevelParams hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the game, each through the example's own scenes as the program runs them.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new JobTests instance for each test, so printed holds only that test's output.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    public JobTests()
    {
        // These statics outlive both scene loads and tests. Each test therefore starts with the
        // chicken as player, no dead chicken and totalEnemies at infinity.
        NextLevelParams.chickenIsDead = 0;
        NextLevelParams.playerControlsTag = "Chicken";
        NextLevelParams.totalEnemies = Mathf.Infinity;
        Input.axes.Clear();
        System.Console.SetOut(printed);
        Scenes.Register();
    }

    // The stage with its hero and first two foxes started, the foxes 20 away on either side.
    static void Stage()
    {
        Engine.Load("TestScene");
        Engine.Frame();
        // Objects made during a frame only run from the next, so the foxes are moved after one
        // frame, once they exist, and the second frame runs them from their new places.
        Foxes[0].transform.position = new Vector3(20, 0, 0);
        Foxes[1].transform.position = new Vector3(-20, 0, 0);
        Engine.Frame();
    }

    static void Run(float seconds)
    {
        // Rounding matters because 0.6 / 0.02 comes out just under 30 in floats. Run(0.6) gives 30
        // frames and Run(0.04) gives 2.
        for (int i = 0; i < System.Math.Round(seconds / Time.deltaTime); i++)
            Engine.Frame();
    }

    static void Press(string button = null)
    {
        // Engine.Frame clears both at its end, so the press is seen by exactly this one frame.
        Input.anyKeyDown = true;
        if (button != null)
            Input.buttonsDown.Add(button);
        Engine.Frame();
    }

    static T Get<T>(GameObject o) where T : Component { return (T)o.GetComponent(typeof(T)); }

    static float Health(GameObject o) { return Get<LivingComponent>(o).Health(); }

    static GameObject Chicken => GameObject.FindGameObjectWithTag("Chicken");

    static GameObject[] Foxes => GameObject.FindGameObjectsWithTag("Fox");

    /// <summary>
    /// Last picks the newest object with the name. Only live objects are searched, so prefabs and
    /// their children never match, and no match throws.
    /// </summary>
    static GameObject Named(string name) { return GameObject.FindGameObjectsWithTag("Untagged").Last(o => o.name == name); }

    /// <summary>
    /// The seed is the inactive prefab transform that the gun copies.
    /// </summary>
    static Transform Seed(string gun) { return Get<GunComponent>(Named(gun)).seed; }

    static Transform Shoot(Transform seed, Vector3 from, Vector3 toward)
    {
        // Given a Transform, Instantiate returns the copy's Transform, already switched on. The
        // copy runs from the next frame with the facing set here.
        Transform shot = (Transform)Object.Instantiate(seed, from, Quaternion.identity);
        shot.forward = toward;
        return shot;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, was {actual}");
    }

    /// <summary>
    /// Counts matches over everything printed since this test began.
    /// </summary>
    int Count(string pattern) { return Regex.Matches(printed.ToString(), pattern).Count; }

    [Fact]
    public void TitleFillsScreenAndIgnoresKeysUntilDelay()
    {
        Engine.Load(Scenes.Title);
        // A press made straight after loading leaves the title in place. After 2 s of frames, a
        // press loads TestScene by the end of that same frame.
        Press();
        Rect inset = Get<GUITexture>(Named("Screen")).pixelInset;
        Assert.Equal((0f, 0f, (float)Screen.width, (float)Screen.height), (inset.x, inset.y, inset.width, inset.height));
        Assert.Equal(Scenes.Title, Application.loadedLevelName);
        Run(2);
        Press();
        Assert.Equal("TestScene", Application.loadedLevelName);
    }

    [Fact]
    public void StageSpawnsHeroAndFoxesAndLinksControl()
    {
        Engine.Load("TestScene");
        Engine.Frame();
        GameObject chicken = Chicken;
        Near(Vector3.zero, chicken.transform.position);
        Assert.NotNull(Get<PlatformInputController>(chicken));
        Assert.Null(Get<AIFollowAttackComponent>(chicken));
        Assert.Same(chicken.transform, Get<OverheadCamera>(GameObject.FindGameObjectWithTag("MainCamera")).target);
        Assert.Contains("Player now controlling " + chicken.GetInstanceID(), printed.ToString());
        Assert.Equal(2, Foxes.Length);
        Assert.All(Foxes, fox => Assert.Equal("Chicken", Get<AIFollowAttackComponent>(fox).attackTag));
        // The 0.01 over 30 allows for float rounding of positions on the 30 radius.
        Assert.All(Foxes, fox => Assert.True(fox.transform.position.magnitude <= 30.01f));
        Run(0.6f);
        Assert.Equal(3, Foxes.Length);
        Assert.True(Get<SpawningComponent>(Named("Level")).enemiesPerSecond > 2);
    }

    [Fact]
    public void PlayerMovesNormalisedCappedAndStrikesOncePerPress()
    {
        Stage();
        Transform chicken = Chicken.transform;
        Input.axes["Horizontal"] = 1;
        Input.axes["Vertical"] = 1;
        // Two frames let the input take hold before the one frame that is measured.
        Run(0.04f);
        Vector3 before = chicken.position;
        Engine.Frame();
        // The diagonal is normalised: 5 × 0.02 / √2 ≈ 0.0707 on each axis, a step of length 0.1.
        Near(before + new Vector3(1, 1, 0) * (5 * Time.deltaTime / Mathf.Sqrt(2)), chicken.position);
        // A direction of length 5 set directly moves (0.06, 0.08) in one frame, with nothing cut
        // off.
        Get<CharacterMotor>(chicken.gameObject).inputMoveDirection = new Vector3(3, 4, 0);
        before = chicken.position;
        Engine.Frame();
        Near(before + new Vector3(3, 4, 0) * Time.deltaTime, chicken.position);
        Input.axes.Clear();
        Run(0.04f);
        before = chicken.position;
        Engine.Frame();
        Near(before, chicken.position);
        Press("Fire1");
        // After one Fire1 press and 50 further frames, exactly one strike sound has been printed.
        Run(1);
        Assert.Equal(1, Count("Chicken strike"));
    }

    [Fact]
    public void StrikeHitsOtherTagsAlongFacingOncePerCycle()
    {
        Stage();
        GameObject chicken = Chicken, fox = Foxes[0];
        // Destroy takes effect at the end of the next frame. The fox then stops chasing and stays
        // where it is put.
        Object.Destroy(Get<AIFollowAttackComponent>(fox));
        Engine.Frame();
        fox.transform.position = new Vector3(1.5f, 0, 0);
        // The twin is a copy of the hero prefab with the Chicken tag, closer than the fox, so its
        // full health shows that the same tag is passed over.
        GameObject twin = (GameObject)Object.Instantiate(Get<SpawningComponent>(Named("Level")).heroPrefab, new Vector3(0.8f, 0, 0), Quaternion.identity);
        Get<CharacterMotor>(chicken).lastInputMoveDirection = Vector3.right;
        Engine.Frame();
        Press("Fire1");
        // Presses in two frames running give one hit of 5 and one strike sound.
        Press("Fire1");
        Assert.Equal(95, Health(fox));
        Assert.Equal(100, Health(twin));
        Assert.Equal(1, Count("Chicken strike"));

        NextLevelParams.playerControlsTag = "Fox";
        // Stage reloads, and Load drops every object. With the Fox tag, the player is the fox
        // carrying PlatformInputController.
        Stage();
        GameObject player = Foxes.Single(f => Get<PlatformInputController>(f) != null);
        Press("Fire1");
        Assert.Equal(6, Get<Animator>(player).GetInteger("State"));
    }

    [Fact]
    public void FoxHuntsClosestChickenAndStopsWhenNoneLeft()
    {
        Stage();
        GameObject fox = Foxes[0];
        fox.transform.position = new Vector3(10, 0, 0);
        Run(0.04f);
        Vector3 before = fox.transform.position;
        Engine.Frame();
        // Ten to the right of the chicken, the fox steps 2.5 × 0.02 = 0.05 toward it each frame.
        Near(before - Vector3.right * (2.5f * Time.deltaTime), fox.transform.position);
        fox.transform.position = new Vector3(1, 0, 0);
        // One unit away, five frames are enough for one hit of 5.
        Run(0.1f);
        Assert.Equal(95, Health(Chicken));
        // The chicken leaves play at the end of the next frame. Two frames later, the fox's move
        // direction is zero.
        Object.Destroy(Chicken);
        Run(0.04f);
        Near(Vector3.zero, Get<CharacterMotor>(fox).inputMoveDirection);
    }

    [Fact]
    public void HurtLowersHealthAndKillsAtZero()
    {
        Stage();
        GameObject fox = Foxes[0];
        Get<LivingComponent>(fox).Hurt(30);
        Assert.Equal(70, Health(fox));
        Get<LivingComponent>(fox).Hurt(70);
        // Death waits for the frame end, because Destroy is deferred. After that, the implicit
        // bool gives false.
        Engine.Frame();
        Assert.False(fox);
        Assert.Equal(0, NextLevelParams.chickenIsDead);
        Get<LivingComponent>(Chicken).Hurt(100);
        // The flag is set by Hurt itself, with no frame needed.
        Assert.Equal(1, NextLevelParams.chickenIsDead);
    }

    [Fact]
    public void StagesEndIntoFoxStageThenCredits()
    {
        Engine.Load("TestScene");
        // The loop is capped at 6000 frames, 120 s of game time, and stops on the first scene
        // change.
        for (int i = 0; i < 6000 && Application.loadedLevelName == "TestScene"; i++)
            Engine.Frame();
        Assert.Equal("FoxTransition", Application.loadedLevelName);
        Assert.Equal("Fox", NextLevelParams.playerControlsTag);
        Run(2);
        Press();
        // Two frames let the new stage build its player and point the camera at it.
        Run(0.04f);
        OverheadCamera camera = Get<OverheadCamera>(GameObject.FindGameObjectWithTag("MainCamera"));
        GameObject player = camera.target.gameObject;
        Assert.Equal("Fox", player.tag);
        Assert.NotNull(Get<PlatformInputController>(player));
        Get<LivingComponent>(player).Hurt(100);
        Run(0.06f);
        // Three frames after the player fox dies, the camera follows a different object that
        // carries the input controller.
        Assert.NotSame(player, camera.target.gameObject);
        Assert.NotNull(Get<PlatformInputController>(camera.target.gameObject));
        Get<LivingComponent>(Chicken).Hurt(100);
        // The load requested when the chicken dies happens at the end of this frame.
        Engine.Frame();
        Assert.Equal("CreditsScene", Application.loadedLevelName);
        Assert.Equal(("Chicken", 0), (NextLevelParams.playerControlsTag, NextLevelParams.chickenIsDead));
    }

    [Fact]
    public void GunsFireAlongTheirFacingUntilStopped()
    {
        Stage();
        Get<SpawningComponent>(Named("Level")).totalEnemies = 0;
        GameObject turret = Named("Turret"), launcher = Named("Launcher");
        Input.axes["GunHorizontal"] = 0.1f;
        Run(0.6f);
        Near(Vector3.right, launcher.transform.forward);
        GameObject closest = Foxes.OrderBy(f => Vector3.Distance(f.transform.position, turret.transform.position)).First();
        Near(Vector3.Normalize(closest.transform.position - turret.transform.position), turret.transform.forward);
        Input.axes["GunHorizontal"] = 0;
        Input.axes["GunVertical"] = 1;
        Run(0.5f);
        Near(Vector3.up, launcher.transform.forward);
        // The rocket prefab is inactive, so Named finds the newest live rocket copy.
        Near(Vector3.up, Named("Rocket").transform.forward);
        Get<GunComponent>(turret).Stop();
        // Instance ids come from a static counter that rises with each Object made. A Bullet with
        // a higher id was therefore created after Stop.
        int newest = GameObject.FindGameObjectsWithTag("Untagged").Max(o => o.GetInstanceID());
        Run(1);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "Bullet" && o.GetInstanceID() > newest);
    }

    [Fact]
    public void BulletsHurtAndVanishButPassChickensAndShooter()
    {
        Stage();
        Transform seed = Seed("Turret");
        GameObject target = Foxes[0], shooter = Foxes[1];
        target.transform.position = new Vector3(10, 10, 0);
        shooter.transform.position = new Vector3(-10, 10, 0);
        // This shot starts near the target and heads straight at it.
        Transform hit = Shoot(seed, new Vector3(8, 8, 0), new Vector3(1, 1, 0));
        // This shot starts one unit left of the chicken at the origin and crosses it within the
        // 0.4 s.
        Transform past = Shoot(seed, new Vector3(-1, 0, 0), Vector3.right);
        // This shot heads at the other fox, and its shooter field names that fox.
        Transform own = Shoot(seed, new Vector3(-8, 8, 0), new Vector3(-1, 1, 0));
        Get<BulletComponent>(own.gameObject).shooter = shooter.transform;
        // This shot starts far below everything, with a maxDistance of 1.
        Transform spent = Shoot(seed, new Vector3(0, -40, 0), Vector3.right);
        Get<BulletComponent>(spent.gameObject).maxDistance = 1;
        // 0.4 s is 20 frames.
        Run(0.4f);
        Assert.False(hit);
        Assert.Equal(90, Health(target));
        Assert.True(own);
        Assert.Equal(100, Health(shooter));
        Assert.Equal(100, Health(Chicken));
        Vector3 before = past.position;
        Engine.Frame();
        // A step of 0.1 per frame is a speed of 5.
        Near(before + Vector3.right * (5 * Time.deltaTime), past.position);
        Assert.False(spent);
    }

    [Fact]
    public void RocketsExplodeOnContactSparingChickens()
    {
        Stage();
        Get<SpawningComponent>(Named("Level")).totalEnemies = 0;
        Transform seed = Seed("Launcher");
        GameObject near = Foxes[0], far = Foxes[1];
        Object.Destroy(Get<AIFollowAttackComponent>(near));
        Object.Destroy(Get<AIFollowAttackComponent>(far));
        near.transform.position = new Vector3(3, 0, 0);
        far.transform.position = new Vector3(0, 10, 0);
        // Flying right from (-3, 0), the rocket passes the chicken at the origin before it reaches
        // the near fox at (3, 0).
        Transform rocket = Shoot(seed, new Vector3(-3, 0, 0), Vector3.right);
        Transform spent = Shoot(seed, new Vector3(0, -40, 0), Vector3.right);
        Get<RocketComponent>(spent.gameObject).maxDistance = 1;
        Run(0.4f);
        // The spent rocket is still there after 0.4 s but gone by 0.8 s.
        Assert.True(spent);
        Run(0.4f);
        Assert.False(spent);
        Assert.False(rocket);
        Assert.True(Named("Explosion"));
        Assert.Equal(90, Health(near));
        Assert.Equal(100, Health(far));
        Assert.Equal(100, Health(Chicken));
    }

    [Fact]
    public void ExplosionGoesAfterTimeOutLeavingItsChild()
    {
        Stage();
        // The launcher is stopped so that no other rocket or explosion is made during the test.
        Get<GunComponent>(Named("Launcher")).Stop();
        // Given a Transform, Instantiate returns the copy's Transform. Named("Smoke") then finds
        // the copy's child, because the prefab's own child is out of play.
        Transform blast = (Transform)Object.Instantiate(Get<RocketComponent>(Seed("Launcher").gameObject).explosionPrefab, Vector3.zero, Quaternion.identity);
        Transform smoke = Named("Smoke").transform;
        Assert.Same(blast, smoke.parent);
        Run(1.1f);
        Assert.False(blast);
        Assert.True(smoke);
        // The total of 3.1 s passes the smoke's timeOut of 3.
        Run(2);
        Assert.False(smoke);
    }

    [Fact]
    public void SpriteStateFollowsStandingWalkingDead()
    {
        Stage();
        Animator chicken = Get<Animator>(Chicken);
        Assert.Equal(1, chicken.GetInteger("State"));
        Assert.Equal(3, Get<Animator>(Foxes[0]).GetInteger("State"));
        Input.axes["Horizontal"] = 1;
        Run(0.04f);
        Assert.Equal(3, chicken.GetInteger("State"));
        Get<LivingComponent>(Chicken).Hurt(100);
        Engine.Frame();
        Assert.Equal(5, chicken.GetInteger("State"));
    }

    [Fact]
    public void CameraHoversOverTargetAndStaysWithoutOne()
    {
        Stage();
        Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
        Input.axes["Horizontal"] = 1;
        Run(0.2f);
        Vector3 below = Chicken.transform.position;
        // The camera sits 10 along z over the chicken's x and y, facing −z.
        Near(new Vector3(below.x, below.y, 10), camera.position);
        Near(new Vector3(0, 0, -1), camera.forward);
        Get<OverheadCamera>(camera.gameObject).target = null;
        Run(0.1f);
        // With no target, the camera holds where it last was.
        Near(new Vector3(below.x, below.y, 10), camera.position);
    }

    [Fact]
    public void PitchforkSitsTowardLastMove()
    {
        Stage();
        Transform chicken = Chicken.transform;
        Input.axes["Vertical"] = -1;
        Run(0.1f);
        // The live fork is the one parented to the hero copy, since the prefab's fork is out of
        // play.
        Transform fork = GameObject.FindGameObjectsWithTag("Untagged").First(o => o.transform.parent == chicken).transform;
        // 0.3 toward the last move, which was downward.
        Near(chicken.position + new Vector3(0, -0.3f, 0), fork.position);
    }

    [Fact]
    public void FoxesMakeNoiseEveryOneToFourSeconds()
    {
        Stage();
        Get<SpawningComponent>(Named("Level")).totalEnemies = 0;
        // Two noises are already printed by the end of Stage.
        Assert.Equal(2, Count(@"\[sound\] fox (yelp|bark)"));
        // Stage's 2 frames plus 48 more make 1 s of play with no further noise.
        Run(0.96f);
        Assert.Equal(2, Count(@"\[sound\] fox (yelp|bark)"));
        Run(3.1f);
        // 155 more frames bring the total to 4.1 s.
        Assert.True(Count(@"\[sound\] fox (yelp|bark)") >= 4);
    }
}
