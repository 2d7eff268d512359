/*
 * Plays the game through the scene Scene.Build makes, stepping the engine by hand at 30 frames a
 * second, so 30 frames are one game second. xUnit builds a fresh instance, and so a fresh scene,
 * for each test. The constructor clears the quit flag another test may have left and runs one
 * frame so every Start has run. Run holds one horizontal input with no key down over many frames,
 * and Press gives a single frame with a key down. The helpers find objects by searching under the
 * game root, and read the overlays at roots 1 and 2.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (Main.Game, Input, Time).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of ../shared/JOBS.md, played frame by frame through the start's scene.
/// </summary>
public class GameTests
{
    private const float DeltaTime = 1 / 30f;
    private readonly GameObject[] roots = Scene.Build();

    public GameTests()
    {
        Application.quitRequested = false;
        Run(1);
    }

    private Transform Game => roots[0].transform;
    /// <summary>
    /// includeInactive is needed because the player is hidden until a key is pressed.
    /// </summary>
    private PlayerC Player => Game.GetComponentInChildren<PlayerC>(true);
    private FinalPushC Push => Game.GetComponentInChildren<FinalPushC>(true);
    private Vector3 CameraPosition => Game.GetComponentInChildren<CameraC>().transform.position;
    private AudioSource FlowSound => Game.GetComponentInChildren<FlowC>().GetComponent<AudioSource>();
    private float Alpha(int overlay) => roots[overlay].transform.GetComponent<CanvasGroup>().alpha;

    private void Run(int frames, float horizontal = 0)
    {
        Input.SetFrame(false, horizontal);
        for (int i = 0; i < frames; i++)
            Engine.Step(roots, DeltaTime);
    }

    private void Press(params KeyCode[] keys)
    {
        Input.SetFrame(true, 0, keys);
        Engine.Step(roots, DeltaTime);
    }

    /// <summary>
    /// Starts and waits until the camera has reached its lower bound.
    /// </summary>
    private void Unlock()
    {
        Press();
        // The descent test sees the camera at -8 one second after the key and at -15 one second
        // later; 75 frames leave margin before control returns.
        Run(75);
    }

    private void ReachEnd(int frames)
    {
        Unlock();
        // x 30 is the end trigger's centre; its 2 by 10 box spans y -20 to -10, so the player at
        // -19.5 overlaps it.
        Player.transform.position = new Vector3(30, -19.5f, 0);
        Run(frames);
    }

    [Fact]
    public void StartUpShowsThePromptOverAHiddenPlayerAndSkipsTicks()
    {
        Run(30);
        Assert.Same(Game.GetComponent<GameC>(), Main.Game);
        Assert.False(Player.gameObject.activeInHierarchy);
        Assert.Equal(-19.4f, Player.transform.position.y, 3);
        Assert.Equal((1f, 1f), (Alpha(1), Alpha(2)));
        Assert.Equal(0, CameraPosition.y);
        Assert.Equal(11, Game.GetComponentInChildren<BallyFishC>().transform.position.x);
    }

    [Fact]
    public void AnyKeyShowsThePlayerFadesTheOverlaysAndPlaysMusic()
    {
        Press();
        Run(12);
        Assert.True(Alpha(1) > 0);
        Run(3);
        Assert.Equal((0f, 0f), (Alpha(1), Alpha(2)));
        Assert.True(Player.gameObject.activeInHierarchy);
        Assert.True(Game.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void CameraDescendsToItsBoundThenUnlocksControl()
    {
        Press();
        Run(30, horizontal: 1);
        Assert.Equal(-8, CameraPosition.y, 3);
        Assert.Equal(0, Player.transform.position.x);
        Run(30);
        Assert.Equal(-15, CameraPosition.y);
        Run(15, horizontal: 1);
        Assert.True(Player.transform.position.x > 1);
    }

    [Fact]
    public void CameraKeepsToItsBoundsAndStaysStillInDebugMode()
    {
        Press();
        // x -5 is left of the camera's minimum x of 0, so the camera stops at x 0 and at its lower
        // bound of -15.
        Player.transform.position = new Vector3(-5, -19.5f, 0);
        Run(90);
        Assert.Equal((0f, -15f), (CameraPosition.x, CameraPosition.y));

        var camera = Game.GetComponentInChildren<CameraC>();
        typeof(CameraC).GetField("startInDebugMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(camera, true);
        Player.transform.position = new Vector3(10, -19.5f, 0);
        Run(30);
        Assert.Equal(0, CameraPosition.x);
    }

    [Fact]
    public void HorizontalInputSwimsAndDrivesFacingAnimationAndSound()
    {
        Unlock();
        Run(1, horizontal: 1);
        Assert.Equal((4f, true), (Player.GetComponent<Rigidbody2D>().velocity.x, Player.GetComponent<SpriteRenderer>().flipX));
        var sound = Player.GetComponent<AudioSource>();
        Assert.Equal((16f, 1f, 1f), (Player.GetComponent<Animator>().speed, sound.pitch, sound.volume));
        Run(1, horizontal: -1);
        Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void SpritesDarkenWithDepth()
    {
        Press();
        Player.transform.position = new Vector3(0, 10, 0);
        Run(30);
        var sprites = Game.GetComponentsInChildren<SpriteRenderer>();
        // FinalPush is inactive, so only three renderers are found: the fish's, the flow sprite's
        // and the player's.
        Assert.Equal(3, sprites.Length);
        foreach (var sprite in sprites)
        {
            Color.RGBToHSV(sprite.color, out _, out _, out var brightness);
            // Brightness is (y + 30) / 100: the fish at y -17 expects 0.13.
            Assert.Equal((sprite.transform.position.y + 30) / 100, brightness, 4);
        }
    }

    [Fact]
    public void FishPatrolsItsPointsInTurnAndWrapsToTheFirst()
    {
        var fish = Game.GetComponentInChildren<BallyFishC>();
        Press();
        Run(30);
        // At tracking speed 2, one second moves the fish from 11 to 9 on its way to PointA at 8.
        Assert.Equal(9, fish.transform.position.x, 3);
        Run(20);
        Assert.True(fish.GetComponent<SpriteRenderer>().flipX);
        // At 2 units a second, 145 frames are about 4.83 s. PointA is reached at 1.5 s and PointB,
        // 6 units on, at 4.5 s. The fish is then 0.67 back from 14, at 13.33.
        Run(95);
        Assert.False(fish.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(fish.transform.position.x, 13, 13.9f);
    }

    [Fact]
    public void FlowLiftsThePlayerAndPlaysItsSound()
    {
        Press();
        Player.transform.position = new Vector3(18, -19.5f, 0);
        Run(15);
        Assert.True(Player.transform.position.y > -19);
        Assert.True(FlowSound.isPlaying);
        Assert.InRange(FlowSound.pitch, 0.8f, 1.2f);
    }

    [Fact]
    public void OtherBodiesInAFlowRiseSilently()
    {
        // The rock has a body and a 1 by 1 box but no PlayerC, and sits inside the flow's 4 by 6
        // box around (18, -17).
        var rock = new GameObject("Rock");
        rock.transform.parent = Game.GetComponentInChildren<LevelC>().transform;
        rock.transform.position = new Vector3(18, -19.5f, 0);
        rock.AddComponent<Rigidbody2D>().gravityScale = 0.2f;
        rock.AddComponent<Collider2D>();
        Run(15);
        Assert.True(rock.transform.position.y > -19);
        Assert.False(FlowSound.isPlaying);
    }

    [Fact]
    public void EndTriggerPlaysTheFinalAnimationThenAwaitsAKey()
    {
        ReachEnd(20);
        Assert.False(Player.gameObject.activeInHierarchy);
        Assert.Equal((0f, -19.4f), (Player.transform.position.x, Player.transform.position.y));
        Assert.True(Push.gameObject.activeInHierarchy);
        Run(60);
        Assert.NotNull(Push.GetComponentInChildren<ShellC>());
        Run(60);
        Assert.Equal("push-3", Push.GetComponent<SpriteRenderer>().sprite.name);
        // The camera has moved to CameraOffset, which is at world (20, -3).
        Assert.Equal(20, CameraPosition.x, 1);
        Assert.Equal(-3, CameraPosition.y, 1);
        Assert.Equal(1, Alpha(2));
        // After 15 more seconds the shell is no longer under FinalPush, even counting inactive
        // objects.
        Run(450);
        Assert.Null(Push.GetComponentInChildren<ShellC>(true));
    }

    [Fact]
    public void ShellHalvesArePushedApartOnce()
    {
        ReachEnd(80);
        var halves = Push.GetComponentsInChildren<Rigidbody2D>();
        // Depth-first order gives the left half first, as Scene adds it before the right.
        Assert.Equal((-5f, 5f), (halves[0].velocity.x, halves[1].velocity.x));
    }

    [Fact]
    public void BlinkStopsTheFadeThatRuns()
    {
        Press();
        Run(6);
        Player.transform.position = new Vector3(30, -19.5f, 0);
        var alphas = new List<float>();
        for (int i = 0; i < 12; i++)
        {
            Run(1);
            alphas.Add(Alpha(1));
        }
        // Sorting must leave the list unchanged, so the black screen's alpha never falls during
        // these 12 frames.
        Assert.Equal(alphas.OrderBy(alpha => alpha), alphas);
    }

    [Fact]
    public void KeyAfterTheEndRestartsTheRoundAndUnlocksOnceAgain()
    {
        ReachEnd(140);
        var camera = Game.GetComponentInChildren<CameraC>();
        Press();
        Run(20);
        Assert.True(Player.gameObject.activeInHierarchy);
        Assert.False(Push.gameObject.activeInHierarchy);
        Assert.Equal(0, Alpha(2));
        Assert.InRange(CameraPosition.y, -2, 0);
        // Exactly one handler is subscribed after the restart, and the check below expects none
        // once the camera has hit bottom again.
        Assert.Single(camera.OnCameraHitBottom.GetInvocationList());
        Run(30, horizontal: 1);
        Assert.Equal(0, Player.transform.position.x);
        Run(60);
        Assert.Null(camera.OnCameraHitBottom);
        Run(15, horizontal: 1);
        Assert.True(Player.transform.position.x > 1);
    }

    [Fact]
    public void EscapeQuitsOnlyWhenNoKeyIsAwaited()
    {
        Press(KeyCode.Escape);
        // Escape also counts as the awaited any key, so the first press starts the game instead of
        // quitting.
        Assert.True(Player.gameObject.activeInHierarchy);
        Assert.False(Application.quitRequested);
        Run(30);
        Press(KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }
}
