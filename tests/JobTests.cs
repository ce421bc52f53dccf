/*
 * Exercises each gameplay job end to end on the scenes that Scenes.Register sets up, by driving
 * the static Engine the way play would: key presses, PlayerInput actions sent by name, begun or
 * ended contacts between named objects, and counted frames. Every test starts with Load, which
 * clears the quit flag, loads a scene index and runs one frame, so frame counts in a test come on
 * top of that first frame. Because Engine and its object list are shared static state, tests are
 * kept from running in parallel.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scenes that the start builds, driven as the start drives them: keys,
/// PlayerInput actions, contacts and frames.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Registers the scenes once, before any test in the class runs, so Load can find scene 0
    /// (title) and scene 1 (level).
    /// </summary>
    static JobTests()
    {
        Scenes.Register();
    }

    [Fact]
    public void TitlePulsesThenAnyKeyLoadsTheLevelAndEscapeQuits()
    {
        Load(0);
        Frames(49);
        // After 50 frames (Load's one plus 49), the title alpha is expected at 0.5 + sin(1) ×
        // 0.25, the pulse's midpoint plus a quarter-amplitude sine.
        Assert.Equal(0.5f + Mathf.Sin(1) * 0.25f, Get<TMP_Text>("Title").color.a, 3);
        Engine.Press(KeyCode.Escape);
        Frames(1);
        Assert.True(Engine.quit);
        // Escape quits without changing scene; any other key, here T, then moves to scene 1.
        Assert.Equal(0, Engine.scene);
        Engine.Press(KeyCode.T);
        Frames(1);
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void RunnerRunsOnTheGroundWithSpeedReadoutsACapAndDrag()
    {
        Load(1);
        Rigidbody2D rb = Get<Rigidbody2D>("Runner");
        Touch("Runner", "Ground");
        Send("Runner", "Move", 1);
        Frames(30);
        Assert.True((bool)Parameter("Runner", "running"));
        Assert.True(rb.velocity.x > 10);
        // Both readouts convert velocity to metres by dividing by 4.7, the same factor
        // TurnToMetres uses (47 → 10).
        Assert.Equal("Global Speed: " + (rb.velocity.magnitude / 4.7f).ToString("0.00") + " m/s", Get<TMP_Text>("GlobalSpeed").text);
        Assert.Equal("Forward Speed: " + (rb.velocity.x / 4.7f).ToString("0.00") + " m/s", Get<TMP_Text>("ForwardSpeed").text);
        Frames(100);
        // By 131 frames the forward speed has reached its cap of 47 exactly.
        Assert.Equal(47, rb.velocity.x);
        Send("Runner", "Move", 0);
        Frames(10);
        Assert.False((bool)Parameter("Runner", "running"));
        // Ten frames after releasing Move, drag has pulled speed from 47 into the 30–33 band
        // without stopping the runner.
        Assert.InRange(rb.velocity.x, 30, 33);
    }

    [Fact]
    public void RunnerJumpsOnlyFromTheGroundOrAWallAndKicksAwayFromTheWall()
    {
        Load(1);
        Rigidbody2D rb = Get<Rigidbody2D>("Runner");
        Send("Runner", "Move", 1);
        Send("Runner", "Jump");
        Frames(1);
        // With no ground or wall contact yet, Jump is ignored and vertical speed stays 0.
        Assert.Equal(0, rb.velocity.y);
        Touch("Runner", "Ground");
        Frames(5);
        Send("Runner", "Jump");
        Frames(1);
        Assert.Equal(20, rb.velocity.y);
        Assert.True((bool)Parameter("Runner", "inAir"));
        Send("Runner", "Jump");
        Frames(1);
        // A second Jump while airborne leaves the speed at 20, so there is no double jump.
        Assert.Equal(20, rb.velocity.y);
        Touch("Runner", "Wall");
        Frames(2);
        // Touching a wall flips the model (scale y −1) and stops horizontal motion.
        Assert.Equal(-1, Find("Model").transform.localScale.y);
        Assert.Equal(0, rb.velocity.x);
        float up = rb.velocity.y;
        Send("Runner", "Jump");
        Frames(1);
        Assert.Equal(-20, rb.velocity.x);
        // A wall jump kicks 20 away from the wall and adds 20 on top of whatever vertical speed
        // the wall contact left.
        Assert.Equal(up + 20, rb.velocity.y, 3);
    }

    [Fact]
    public void RunnerTurnsOnlyAfterHoldingTheOtherWayForItsTurnRate()
    {
        Load(1);
        Touch("Runner", "Ground");
        Send("Runner", "Move", -1);
        Frames(14);
        Assert.Equal(1, Find("Model").transform.localScale.y);
        Frames(2);
        // Holding the other way is not yet enough after 14 frames but is by 16, so the turn rate
        // falls between those counts.
        Assert.Equal(-1, Find("Model").transform.localScale.y);
    }

    [Fact]
    public void WarriorRunsOnTheGroundBelowMaxForceAndFoldsItsFeetAfterLeaving()
    {
        Load(1);
        Rigidbody2D body = Get<Rigidbody2D>("MoveBody");
        Send("Warrior", "Move", 1);
        Frames(5);
        // Move does nothing until the warrior has touched the ground.
        Assert.Equal(0, body.velocity.x);
        Touch("Warrior", "Ground");
        Frames(60);
        Assert.InRange(Find("WalkWheel").transform.eulerAngles.z, 270, 359);
        Assert.Equal(Pos("FootL1"), Pos("FootL"));
        Assert.Equal((1f, 0f), (Find("Head").transform.localPosition.x, Find("Head").transform.localPosition.y));
        Frames(100);
        // Ground speed settles just above 3, the 0.06 margin allowing for the force-limited
        // approach.
        Assert.InRange(body.velocity.x, 3, 3.06f);
        Touch("Warrior", "Ground", false);
        Frames(20);
        Assert.Equal(Pos("FootL1"), Pos("FootL"));
        Frames(10);
        // After leaving the ground the foot holds its walking pose for at least 20 frames and
        // folds back to FootL0 within 30.
        Assert.Equal(Pos("FootL0"), Pos("FootL"));
    }

    [Fact]
    public void WarriorJumpsTwiceAfterTouchingTheGroundWithDustShockWaveAndAirRoll()
    {
        Load(1);
        Rigidbody2D body = Get<Rigidbody2D>("MoveBody");
        Send("Warrior", "Move", 1);
        Send("Warrior", "Jump");
        Frames(1);
        // A jump before the first ground contact spawns no shock wave.
        Assert.Equal(0, Count("ShockWave(Clone)"));
        Touch("Warrior", "Ground");
        Send("Warrior", "Jump");
        Frames(1);
        Assert.Equal(0, Count("AirRoll(Clone)"));
        // The grounded jump spawns dust at (−4, 0) and a shock wave one unit higher, with no air
        // roll.
        Assert.Equal((-4f, 0f), Pos("JumpDust(Clone)"));
        Assert.Equal((-4f, 1f), Pos("ShockWave(Clone)"));
        Vector2 along = Get<DirectionalRotate>("Direction").Dir.normalized * 20;
        Assert.Equal(along.x, body.velocity.x, 3);
        Assert.Equal(along.y, body.velocity.y, 3);
        Assert.False(Get<Rigidbody2D>("Plank").freezeRotation);
        Send("Warrior", "Move", -1);
        Send("Warrior", "Jump");
        Send("Warrior", "Jump");
        Frames(1);
        // Two Jump sends in one frame add only one shock wave here, since the ground jump was
        // already spent.
        Assert.Equal(2, Count("ShockWave(Clone)"));
        Assert.Equal(1, Find("AirRoll(Clone)").transform.localScale.x);
        Touch("Warrior", "Ground");
        Send("Warrior", "Jump");
        Send("Warrior", "Jump");
        Frames(1);
        Assert.Equal(4, Count("ShockWave(Clone)"));
        // The newest air roll is mirrored (scale x −1), unlike the first one.
        Assert.Equal(-1, Engine.objects.Last(o => o.name == "AirRoll(Clone)").transform.localScale.x);
        Touch("Warrior", "Ground");
        Frames(1);
        // Landing again freezes the plank's rotation, which the jump had released.
        Assert.True(Get<Rigidbody2D>("Plank").freezeRotation);
    }

    [Fact]
    public void SensorPinsItsFootToTheGroundUntilLeavingAndAFootPlaysTheStepSound()
    {
        Load(1);
        Touch("SensorL", "Ground");
        Frames(1);
        // Contact pins FootL at (−4.3, 0); the 4-digit precision allows for float drift.
        Assert.Equal(-4.3f, Find("FootL").transform.position.x, 4);
        Assert.Equal(0, Find("FootL").transform.position.y, 4);
        Engine.Press(KeyCode.Space);
        Frames(1);
        Touch("SensorL", "Ground");
        Frames(1);
        // After a Space press and a new contact, the foot is pinned at the same x.
        Assert.Equal(-4.3f, Find("FootL").transform.position.x, 4);
        Touch("SensorL", "Ground", false);
        Frames(1);
        Assert.Equal(Pos("FootL0"), Pos("FootL"));
        // The sensor's contact does not start the ground sound; only the foot's own contact does.
        Assert.False(Get<AudioSource>("Ground").isPlaying);
        Touch("FootL", "Ground");
        Frames(1);
        Assert.True(Get<AudioSource>("Ground").isPlaying);
    }

    [Fact]
    public void CharacterShowsItsBarsHealsToTheCapTakesResistedDamageAndResets()
    {
        Load(1);
        Character character = Get<Character>("Warrior");
        Assert.Equal(1, Find("HealthBar").transform.localScale.x);
        character.HealShell(0.25f);
        Frames(1);
        Assert.Equal(0.25f, (float)Parameter("ShieldBar", "shield"));
        character.HealShell(2);
        Assert.Equal(1, character.Shell);
        character.HealShell(-0.5f);
        Assert.Equal(1, character.Shell);
        character.TakeDamage(10, 1);
        character.TakeDamage(10, 4);
        character.TakeDamage(10, -1);
        // Three hits with different second arguments total 8 in the private _damageTaken field,
        // read by reflection because it has no public accessor.
        Assert.Equal(8, (float)typeof(Character).GetField("_damageTaken", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(character), 4);
        character.ResetWarrior();
        Assert.True(character.enabled);
        // Reloading gives a fresh Warrior whose shell can be healed to the cap again.
        Load(1);
        character = Get<Character>("Warrior");
        character.HealShell(1);
        Assert.Equal(1, character.Shell);
    }

    [Fact]
    public void EffectsPlayHideAfterOnePassAndGoAfterTheirLifespan()
    {
        Load(1);
        Touch("Warrior", "Ground");
        Send("Warrior", "Jump");
        Frames(2);
        GameObject dust = Find("JumpDust(Clone)");
        Assert.Equal("dust", dust.GetComponent<Animator>().state);
        Assert.True(dust.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, dust.GetComponent<SpriteRenderer>().color.a);
        // On the same frame the dust shows at full alpha, the shock wave's sprite is fully
        // transparent.
        Assert.Equal(0, Get<SpriteRenderer>("ShockWave(Clone)").color.a);
        Frames(40);
        Assert.Equal(1, dust.GetComponent<SpriteRenderer>().color.a);
        Frames(15);
        Assert.Equal(0, dust.GetComponent<SpriteRenderer>().color.a);
        // Uses == so that a destroyed object compares equal to null; the dust is hidden by 57
        // frames but only removed by 107.
        Assert.False(dust == null);
        Frames(50);
        Assert.True(dust == null);
    }

    [Fact]
    public void FollowersTrackTheirTargetsAndRotatorsTurn()
    {
        Load(1);
        Touch("Warrior", "Ground");
        Send("Warrior", "Move", 1);
        Engine.Press(KeyCode.T);
        Frames(51);
        Assert.Equal(Pos("MoveBody"), Pos("Camera"));
        Assert.Equal(Pos("HeadTarget"), Pos("Follower"));
        Assert.Equal(315, Find("Direction").transform.eulerAngles.z, 3);
        // Rotations are checked as local euler angles with 2-digit precision after 52 frames of
        // turning.
        Assert.Equal(15, Find("Circle(Clone)").transform.localRotation.eulerAngles.z, 2);
        Assert.Equal(345, Find("SmallA").transform.localRotation.eulerAngles.z, 2);
        // Points the rotator at the moving body through its private rb field, which swings its
        // heading from 315 to 270.
        typeof(DirectionalRotate).GetField("rb", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Get<DirectionalRotate>("Direction"), Get<Rigidbody2D>("MoveBody"));
        Frames(1);
        Assert.Equal(270, Find("Direction").transform.eulerAngles.z, 3);
    }

    [Fact]
    public void DeveloperKeysPutTheWarriorAtTheOriginSpawnTheCircleAndQuit()
    {
        Load(1);
        Engine.Press(KeyCode.Space);
        Engine.Press(KeyCode.T);
        Frames(1);
        Assert.Equal((0f, 0f), Pos("Warrior"));
        // With Space held, T moves the warrior to the origin instead of spawning the circle; a
        // later T alone spawns it as a child of the warrior.
        Assert.Null(Find("Circle(Clone)"));
        Engine.Press(KeyCode.T);
        Frames(1);
        Assert.Same(Find("Warrior").transform, Find("Circle(Clone)").transform.parent);
        Engine.Press(KeyCode.Escape);
        Frames(1);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SingletonKeepsTheFirstInstanceAndConvertsToMetres()
    {
        Load(1);
        Singleton first = Get<Singleton>("Singleton");
        Find("Dev").AddComponent<Singleton>();
        Frames(1);
        Assert.Same(first, Singleton.Instance);
        // After one frame the second Singleton has been removed from Dev, leaving the first as
        // Instance.
        Assert.Null(Get<Singleton>("Dev"));
        Assert.Equal(10, Singleton.TurnToMetres(47), 4);
    }

    private static void Load(int index)
    {
        // Engine.quit is static and outlives a test, so it is cleared before every load.
        Engine.quit = false;
        Engine.Load(index);
        Engine.Frame();
    }

    private static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    private static GameObject Find(string name) => Engine.Find(name);
    private static T Get<T>(string name) => Find(name).GetComponent<T>();
    private static (float, float) Pos(string name) => (Find(name).transform.position.x, Find(name).transform.position.y);
    /// <summary>
    /// Counts by exact name across all engine objects, so clones are counted together.
    /// </summary>
    private static int Count(string name) => Engine.objects.Count(o => o.name == name);
    private static object Parameter(string name, string parameter) => Get<Animator>(name).parameters[parameter];
    /// <summary>
    /// Actions without a value send a zero vector; Move sends x as the horizontal axis.
    /// </summary>
    private static void Send(string name, string action, float x = 0) => Get<PlayerInput>(name).Send(action, new Vector2(x, 0));
    /// <summary>
    /// Passing false ends a contact rather than beginning one.
    /// </summary>
    private static void Touch(string a, string b, bool begins = true) => Engine.Contact(Find(a), Find(b), begins);
}
