/*
 * Builds four root objects and sets each script's private fields by reflection, as a scene file
 * would. The game root holds the camera, a level with a patrolling fish, a flow trigger and an end
 * trigger, the inactive final animation and the start points. The player and the shell belong to
 * no root. They reach the game only through GameC's fields and the animation steps' fields. Node
 * positions are local to the parent, so world positions add up along the tree.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scene, built in code; the scripts' fields are set as a scene file would set them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Returns the root objects: the game, the black screen, the prompt and the floor.
    /// </summary>
    public static GameObject[] Build()
    {
        var game = Node("Game", null, 0, 0);
        var gameC = game.AddComponent<GameC>();

        var camera = Node("Camera", game, 0, 0, -10).AddComponent<CameraC>();
        Set(camera, "trackingSpeed", 8f);
        Set(camera, "minumums", new Vector2(0, -15));
        Set(camera, "maximums", new Vector2(40, 10));

        var level = Node("Level", game, 0, 0);
        level.AddComponent<LevelC>();
        var patroller = Node("Patroller", level, 0, 0);
        var fish = Node("Fish", patroller, 11, -17);
        fish.AddComponent<SpriteRenderer>();
        var patrollerC = patroller.AddComponent<PatrollerC>();
        Set(patrollerC, "entity", fish.AddComponent<BallyFishC>());
        Set(patrollerC, "trackingSpeed", 2f);
        Set(patrollerC, "targets", new[]
        {
            new PatrollerC.PatrolPoint { Target = Node("PointA", patroller, 8, -17).transform },
            new PatrollerC.PatrolPoint { Target = Node("PointB", patroller, 14, -17).transform, Flip = true },
        });

        var flow = Node("Flow", level, 18, -17);
        Set(flow.AddComponent<FlowC>(), "flowForce", 300f);
        flow.AddComponent<AudioSource>();
        Box(flow, 4, 6).isTrigger = true;
        Node("FlowSprite", flow, 0, 0).AddComponent<SpriteRenderer>();

        var end = Node("End", level, 30, -15);
        end.AddComponent<EndGameTriggerC>();
        Box(end, 2, 10).isTrigger = true;

        // The shell is kept out of the returned roots, so the engine never steps it; it is reached
        // only as the second animation step's Spawnable.
        var shell = Node("Shell", null, 0, 0);
        var shellC = shell.AddComponent<ShellC>();
        // Each name is both the child's name and the ShellC field its body is stored in, so it
        // must match that field exactly.
        foreach (var (half, x) in new[] { ("left", -0.5f), ("right", 0.5f) })
        {
            var body = Node(half, shell, x, 0).AddComponent<Rigidbody2D>();
            body.gravityScale = 0.1f;
            body.mass = 20;
            Set(shellC, half, body);
        }

        var push = Node("FinalPush", game, 20, 0);
        push.AddComponent<SpriteRenderer>();
        var pushC = push.AddComponent<FinalPushC>();
        Set(pushC, "cameraOffset", Node("CameraOffset", push, 0, -3).transform);
        Set(pushC, "animationSteps", new[]
        {
            new FinalPushC.AnimationStep { Sprite = new Sprite("push-1"), Duration = 1 },
            new FinalPushC.AnimationStep { Sprite = new Sprite("push-2"), Duration = 1, Spawnable = shell },
            new FinalPushC.AnimationStep { Sprite = new Sprite("push-3"), Duration = 1 },
        });
        push.SetActive(false);

        // Like the shell, the player is built outside the roots; this original is only handed to
        // GameC as playerPrefab.
        var player = Node("Player", null, 0, 0);
        player.tag = "Player";
        var playerC = player.AddComponent<PlayerC>();
        Set(playerC, "speed", 4f);
        Set(playerC, "audioPitchMultiplier", 0.125f);
        Set(playerC, "audioVolumeMultiplier", 0.125f);
        player.AddComponent<SpriteRenderer>();
        var playerBody = player.AddComponent<Rigidbody2D>();
        playerBody.gravityScale = 0.2f;
        playerBody.drag = 1;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        // This box is not a trigger, but it has a body, so it is moved and stopped rather than
        // acting as a wall.
        Box(player, 1, 1);

        var blackscreen = Node("BlackScreen", null, 0, 0);
        blackscreen.AddComponent<CanvasGroup>();
        var prompt = Node("PressAnyKey", null, 0, 0);
        prompt.AddComponent<CanvasGroup>();

        Set(gameC, "playerPrefab", player);
        // A start y of -19.4 puts the 1-high player box's bottom at -19.9, just above the floor's
        // top at -21 + 1 = -20.
        Set(gameC, "startPositions", new[] { Node("Start", game, 0, -19.4f).transform });
        Set(gameC, "cameraStartPositions", new[] { Node("CameraStart", game, 0, 0, -10).transform });
        Set(gameC, "blackscreen", blackscreen.AddComponent<OverlayC>());
        Set(gameC, "anykeyPrompt", prompt.AddComponent<OverlayC>());
        Set(gameC, "audioSource", game.AddComponent<AudioSource>());

        var floor = Node("Floor", null, 20, -21);
        // Centred at x 20 and 80 wide, the floor spans x -20 to 60; it is the scene's only
        // non-trigger box without a body, so it is the only wall.
        Box(floor, 80, 2);
        return new[] { game, blackscreen, prompt, floor };
    }

    private static GameObject Node(string name, GameObject parent, float x, float y, float z = 0)
    {
        var node = new GameObject(name);
        node.transform.parent = parent?.transform;
        node.transform.localPosition = new Vector3(x, y, z);
        return node;
    }

    private static Collider2D Box(GameObject owner, float width, float height)
    {
        var box = owner.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>
    /// GetField finds only non-public instance fields declared on the script's own type, not
    /// private fields of base classes; a misspelt name gives null and a NullReferenceException.
    /// </summary>
    private static void Set(object script, string field, object value)
        => script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
