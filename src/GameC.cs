/*
 * Drives the whole game from one scene object. It registers itself in Main, initializes the
 * camera, level, final-push scene and overlays, spawns a hidden player, and each frame routes
 * input, camera and level updates. Play starts on a key press, and input unlocks once the camera
 * reaches its floor. The end trigger runs a chain of overlay blinks, the final animation and
 * another key press, then resets the camera for a new run.
 */
using System;
using UnityEngine;

public class GameC : MonoBehaviour
{
    [SerializeField] private GameObject playerPrefab = default;
    [SerializeField] private Transform[] startPositions = default;
    [SerializeField] private Transform[] cameraStartPositions = default;
    /// <summary>
    /// This index selects the matching entry in both startPositions and cameraStartPositions, so
    /// both arrays need more elements than its value.
    /// </summary>
    [SerializeField] private int currentStartPositionIndex = default;
    [SerializeField] private OverlayC blackscreen = default;
    [SerializeField] private OverlayC anykeyPrompt = default;
    [SerializeField] private AudioSource audioSource = default;

    private CameraC mainCamera;
    private LevelC level;
    private PlayerC player;
    private FinalPushC finalPush;

    private Action onAnyKey;
    private bool waitForAnyKey;
    private bool inputLock;


    public Transform CurrentStartPosition
        => startPositions[currentStartPositionIndex];

    public Transform CurrentCameraStartPosition
        => cameraStartPositions[currentStartPositionIndex];


    private void Start()
    {
        Main.Game = this;

        mainCamera = GetComponentInChildren<CameraC>(true);
        mainCamera.Initialize();
        level = GetComponentInChildren<LevelC>(true);
        level.Initialize();
        finalPush = GetComponentInChildren<FinalPushC>(true);
        finalPush.Initialize();

        blackscreen.Initialize();
        anykeyPrompt.Initialize();

        var playerObj = Instantiate(playerPrefab, CurrentStartPosition);
        player = playerObj.GetComponentInChildren<PlayerC>();
        player.Initialize();
        // The player stays inactive until the first key press calls Ready.
        player.gameObject.SetActive(false);

        waitForAnyKey = true;
        // Input stays locked until the camera first hits its lower bound, through the handler that
        // Restart subscribes.
        inputLock = true;

        Restart(player);

        onAnyKey += Ready;
    }

    private void Update()
    {
        // The key that ends a wait is consumed here: the frame returns before input or ticks run.
        if (waitForAnyKey
        && Input.anyKeyDown)
        {
            waitForAnyKey = false;
            onAnyKey?.Invoke();
            return;
        }

        if (waitForAnyKey)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        InputTick();
        CameraTick();
        SubSystemTick();

    }

    public void Ready()
    {
        player.gameObject.SetActive(true);
        onAnyKey -= Ready;
        blackscreen.StartFadeOut();
        anykeyPrompt.StartFadeOut();
        audioSource.Play();
    }

    /// <summary>
    /// UnlockControl unsubscribes itself when it runs, so each call here arms one unlock for the
    /// next time the camera reaches its floor.
    /// </summary>
    public void Restart(PlayerC player)
    {
        mainCamera.SetStickyTarget(player.Transform);
        mainCamera.Transform.position = CurrentCameraStartPosition.position;
        mainCamera.OnCameraHitBottom += UnlockControl;
    }

    private void InputTick()
    {
        if (player == null)
            return;

        if (inputLock)
            return;

        float horizontal = Input.GetAxis("Horizontal");
        if (horizontal != 0)
            player.TryMoveHorizontal(horizontal);

    }

    private void CameraTick()
    {
        if (mainCamera == null)
            return;

        mainCamera.Tick();
    }

    private void SubSystemTick()
    {
        level.Tick();

        player.Tick();
    }

    private void UnlockControl()
    {
        mainCamera.OnCameraHitBottom -= UnlockControl;
        inputLock = false;
    }

    /// <summary>
    /// Called from the end trigger; the blink hides the swap in EndPhase1 behind a fully opaque
    /// overlay and starts the animation once the overlay clears.
    /// </summary>
    public void EndGame()
    {
        inputLock = true;
        blackscreen.StartBlink(EndPhase1, EndPhase2);
    }

    public void EndPhase1()
    {
        player.gameObject.SetActive(false);
        finalPush.gameObject.SetActive(true);
        mainCamera.SetStickyTarget(finalPush.CameraOffset);
        // The player is moved back while hidden, so the next run starts from the current start
        // position.
        player.Transform.position = CurrentStartPosition.position;
    }

    public void EndPhase2()
    {
        finalPush.StartAnimation(EndPhase3);
    }

    public void EndPhase3()
    {
        // This reuses the startup key wait with StartRestart as the handler; input stays locked
        // from EndGame until the next floor hit.
        waitForAnyKey = true;
        onAnyKey += StartRestart;

        anykeyPrompt.StartFadeIn();
    }

    private void StartRestart()
    {
        onAnyKey -= StartRestart;
        blackscreen.StartBlink(RestartPhase1, RestartPhase2);

        anykeyPrompt.StartFadeOut();
    }

    /// <summary>
    /// Runs while the overlay is opaque: it retargets the camera to the player and re-arms the
    /// unlock, then swaps the scenes back.
    /// </summary>
    public void RestartPhase1()
    {
        Restart(player);
        player.gameObject.SetActive(true);
        finalPush.gameObject.SetActive(false);
    }

    public void RestartPhase2()
    {

    }
}
