/*
 * Builds the game's scenes in code: Register files the two builders under indices 0 and 1, and
 * Engine.Load runs one of them. A builder creates objects through Make, which places each one
 * under an optional parent. It fills components through Add, which sets fields by name from pairs
 * of names and values using reflection, so the names and value types must match the scripts'
 * fields. Objects meant only for copying are taken out of the frame loop with Engine.Prefab.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's two scenes, built in code by build index; serialized fields are set by reflection, as the
/// engine's scene loader does.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before Engine.Load, whose dictionary lookup throws for an index that was never
    /// registered.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = Title;
        Engine.scenes[1] = Level;
    }

    private static void Title()
    {
        GameObject title = Make("Title", 0, 0);
        // The inner Add runs first: it gives the TextMeshProUGUI its text and then becomes the
        // Menu's text field, both on the Title object.
        Add<Menu>(title, "text", Add<TextMeshProUGUI>(title, "text", "Press any key"));
    }

    private static void Level()
    {
        // A 40 by 1 box centred at y -0.5 has its top at y 0; the Wall at (6, 2), sized 1 by 4,
        // spans x 5.5 to 6.5 and y 0 to 4.
        GameObject ground = Make("Ground", 0, -0.5f, null, "Ground");
        Add<Collider2D>(ground, "size", new Vector2(40, 1));
        Add<AudioSource>(ground);
        Add<Ground1>(ground);
        Add<Collider2D>(Make("Wall", 6, 2, null, "Wall"), "size", new Vector2(1, 4));

        GameObject runner = Make("Runner", 2, 0.5f);
        Add<Rigidbody2D>(runner);
        Add<Animator>(runner);
        Add<PlayerInput>(runner);
        Add<Collider2D>(runner);
        charBaseBehaviour runnerBase = Add<charBaseBehaviour>(runner,
            "globalSpeedText", Add<TextMeshProUGUI>(Make("GlobalSpeed", 0, 0)),
            "forwardSpeedText", Add<TextMeshProUGUI>(Make("ForwardSpeed", 0, 0)),
            "_model", Make("Model", 0, 0, runner.transform).transform,
            "_wheel", Add<WheelJoint2D>(Make("Wheel", 0, -0.5f, runner.transform)));
        // charControl and charBaseBehaviour point at each other, so the base's control field can
        // only be set once both exist.
        Set(runnerBase, "control", Add<charControl>(runner, "_char", runnerBase));

        GameObject warrior = Make("Warrior", -4, 1);
        Transform w = warrior.transform;
        Add<Collider2D>(warrior, "size", new Vector2(1, 2));
        Transform headTarget = Make("HeadTarget", 0, 1, w).transform;
        Transform head = Make("Head", 0, 0, headTarget).transform;
        // This one body serves as both _rotateBody and _moveBody below, and the camera follows its
        // transform.
        Rigidbody2D moveBody = Add<Rigidbody2D>(Make("MoveBody", 0, 0, w));
        p_mover mover = Add<p_mover>(warrior,
            "_head", head, "m_PlayerInput", Add<PlayerInput>(warrior), "_headTarget", headTarget,
            "_footTargets", new List<Foot> { Leg("L", -0.3f, w), Leg("R", 0.3f, w) },
            "_rotateBody", moveBody, "_moveBody", moveBody,
            "direction", Add<DirectionalRotate>(Make("Direction", 0, 0, w), "t1", w, "t2", head),
            "_walkWheel", Make("WalkWheel", 0, -0.5f, w).transform, "_maxForce", 3f,
            "_ballasts", new[] { Add<Rigidbody2D>(Make("BallastL", -0.5f, -0.5f, w)), Add<Rigidbody2D>(Make("BallastR", 0.5f, -0.5f, w)) },
            "_plank", Add<Rigidbody2D>(Make("Plank", 0, -0.5f, w), "freezeRotation", true),
            "_airRollEffect", EffectPrefab("AirRoll", "roll", 1),
            "_jumpEffect", EffectPrefab("JumpDust", "dust", 2),
            "_jumpShockWave", EffectPrefab("ShockWave", "null", 1));
        GameObject healthBar = Make("HealthBar", 0, 0);
        healthBar.transform.localScale = new Vector3(0, 1);
        Add<Character>(warrior, "healthBar", healthBar, "shieldBar", Add<Animator>(Make("ShieldBar", 0, 0)),
            "body", mover, "resist", new[] { 0f, 0.2f, 0f, 0f });

        GameObject circle = Make("Circle", 0, 0);
        Add<MagicCircle>(circle, "smallCircles", new List<Transform> { Make("SmallA", 1, 0, circle.transform).transform, Make("SmallB", -1, 0, circle.transform).transform });
        // The circle was built in the scene, so Prefab has to take it and its two small circles
        // out of Engine.objects before it serves as _object.
        Add<dev_scripts>(Make("Dev", 0, 0), "_player", warrior, "_object", Engine.Prefab(circle));

        Add<GenericTransformFollowerScript>(Make("Camera", 0, 0), "target", moveBody.transform);
        GameObject follower = Make("Follower", 0, 0);
        Add<Rigidbody2D>(follower);
        Add<RigidbodyMover>(follower, "target", headTarget);
        Add<Singleton>(Make("Singleton", 0, 0));
        GameObject sword = Make("Sword", -6, 1);
        Add<Rigidbody2D>(sword);
        Add<Collider2D>(sword, "size", new Vector2(0.2f, 1), "isTrigger", true);
        Add<AudioSource>(sword);
        Add<Weapon>(sword);
    }

    // A foot between two targets, and the sensor that pins it to the ground.
    private static Foot Leg(string side, float x, Transform warrior)
    {
        // The foot, the sensor and both targets are children of the warrior, not of each other.
        // The targets sit at x and 3x, so the left leg gets -0.3 and -0.9 and the right leg 0.3
        // and 0.9.
        GameObject foot = Make("Foot" + side, x, -0.8f, warrior);
        Add<Collider2D>(foot, "size", new Vector2(0.2f, 0.2f), "isTrigger", true);
        GameObject sensor = Make("Sensor" + side, x, -0.8f, warrior);
        Add<Collider2D>(sensor, "size", new Vector2(0.2f, 0.2f), "isTrigger", true);
        Foot result = Add<Foot>(foot, "targets", new List<Transform> { Make("Foot" + side + "0", x, -0.8f, warrior).transform, Make("Foot" + side + "1", x * 3, -0.8f, warrior).transform });
        Add<WalkerScript>(sensor, "_foot", result);
        return result;
    }

    private static GameObject EffectPrefab(string name, string anim, int lifeSpan)
    {
        GameObject effect = Make(name, 0, 0);
        Add<Animator>(effect);
        Add<AudioSource>(effect);
        Add<SpriteRenderer>(effect);
        Add<Effect>(effect, "_anim", anim, "_lifeSpan", lifeSpan);
        // Copies made later from this prefab do join the frame loop, since each new GameObject
        // adds itself to Engine.objects.
        return Engine.Prefab(effect);
    }

    private static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // fields alternates names and values; an odd count throws IndexOutOfRangeException at
        // fields[i + 1].
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(c, (string)fields[i], fields[i + 1]);
        }
        return c;
    }

    private static void Set(object target, string field, object value)
    {
        // Finds public and private instance fields of the runtime type, but not private fields
        // declared on a base class. A misspelled name makes GetField return null, so SetValue
        // throws a NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
