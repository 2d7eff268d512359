/*
 * Runs the game headless: the scene is built once, and each pass of the loop turns the keys typed
 * since the last pass into one frame of input. It then advances the engine by a fixed 1/30 s and
 * sleeps about as long. Every 15th frame, Print searches the tree for what it reports and writes
 * one line. The loop ends once Application.quitRequested is set.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

// The host's part of the engine: steps the scene about 30 times a second, feeds it the console's
// keys and prints, twice a game second, one line of what the screen would show.
const float deltaTime = 1 / 30f;
var roots = Scene.Build();
// roots[0] is the game object, per the order Scene.Build returns its roots; Print searches under
// it.
var game = roots[0].transform;

for (int frame = 0; !Application.quitRequested; frame++)
{
    // These are reset every frame, so a typed key counts for one step only; with no key typed the
    // axis is 0.
    bool anyKey = false;
    float horizontal = 0;
    var keys = new KeyCode[0];
    // Drains every buffered key; if both directions were typed, the later one sets the axis.
    while (Console.KeyAvailable)
    {
        var key = Console.ReadKey(true).Key;
        anyKey = true;
        if (key is ConsoleKey.LeftArrow or ConsoleKey.A)
            horizontal = -1;
        if (key is ConsoleKey.RightArrow or ConsoleKey.D)
            horizontal = 1;
        if (key == ConsoleKey.Escape)
            keys = new[] { KeyCode.Escape };
    }
    Input.SetFrame(anyKey, horizontal, keys);
    Engine.Step(roots, deltaTime);

    if (frame % 15 == 0)
        Print(frame * deltaTime);
    Thread.Sleep((int)(deltaTime * 1000));
}

void Print(float time)
{
    var player = game.GetComponentInChildren<PlayerC>(true);
    var look = player.GetComponent<SpriteRenderer>();
    Color.RGBToHSV(look.color, out _, out _, out var brightness);
    var fish = game.GetComponentInChildren<BallyFishC>();
    var push = game.GetComponentInChildren<FinalPushC>(true);
    var shell = string.Join(" ", push.GetComponentsInChildren<Rigidbody2D>().Select(half => half.transform.position));
    var flowSound = game.GetComponentInChildren<FlowC>().GetComponent<AudioSource>();
    Console.WriteLine(
        $"{time,5:0.0}s | player {(player.gameObject.activeInHierarchy ? "shown" : "hidden")} {player.transform.position}"
        + $" brightness {brightness:0.00} faces {(look.flipX ? "right" : "left")} swim volume {player.GetComponent<AudioSource>().volume:0.00}"
        + $" | camera {game.GetComponentInChildren<CameraC>().transform.position}"
        + $" | fish {fish.transform.position} flip {fish.GetComponent<SpriteRenderer>().flipX}"
        + $" | black {roots[1].transform.GetComponent<CanvasGroup>().alpha:0.00} prompt {roots[2].transform.GetComponent<CanvasGroup>().alpha:0.00}"
        + $" | push {(push.gameObject.activeInHierarchy ? push.GetComponent<SpriteRenderer>().sprite?.name : "hidden")}"
        + $" shell {(shell == "" ? "-" : shell)}"
        + $" | music {(game.GetComponent<AudioSource>().isPlaying ? "on" : "off")}"
        + $" | flow sound {(flowSound.isPlaying ? "on" : "off")} pitch {flowSound.pitch:0.00}");
}
