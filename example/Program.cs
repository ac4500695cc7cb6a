/*
 * Drives the game from standard input. It builds the scene, runs one frame, then reads commands a
 * line at a time until input ends or a quit is requested, and finally sends OnApplicationQuit. The
 * press, touch, drag and lift commands only invoke buttons or set pointer state; after the first
 * frame, frames run only under escape and wait. Each of those frames is padded to 1/60 second of
 * real time. Status and Look print the scene to standard output.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Com.ZenveTro.MMMFinger;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, then reads one command a line from standard input and runs
/// the frames, 60 a second in real time, so that answers over the network come in time. An
/// optional argument names a PlayerPrefs file.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;
    /// <summary>
    /// Measures time since the last Restart in Frame, so it also counts time spent waiting for
    /// input; a frame that follows a long pause sleeps not at all.
    /// </summary>
    static readonly Stopwatch clock = Stopwatch.StartNew();

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            PlayerPrefs.Load(args[0]);
        }
        Scene.Build();
        Host.Frame(FrameTime);
        Console.WriteLine("Commands: press NAME, touch X Y, drag X Y, lift, escape, wait SECONDS, look, pause, quit");

        string line;
        while ((line = Console.ReadLine()) != null && !Application.quitRequested)
        {
            // Empty entries are dropped, so runs of spaces act as one separator, and a blank line
            // yields no words and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "press":
                    // The rest of the line, rejoined with single spaces, is the button name; a
                    // button that is missing or not interactable is reported instead of clicked.
                    Button button = Scene.FindButton(string.Join(" ", words.Skip(1)));
                    if (button == null || !button.interactable)
                    {
                        Console.WriteLine("No button to press: " + string.Join(" ", words.Skip(1)));
                    }
                    else
                    {
                        button.onClick.Invoke();
                    }
                    break;
                case "touch":
                case "drag":
                    // touch and drag do the same thing: they move the pointer and hold it down,
                    // but no frame runs until the next wait or escape. The coordinates parse with
                    // the invariant culture, so a dot is the decimal separator whatever the
                    // machine's locale.
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
                    Input.mouseHeld = true;
                    break;
                case "lift":
                    Input.mouseHeld = false;
                    break;
                case "escape":
                    // The key is held for exactly one frame, then released.
                    Input.heldKeys.Add(KeyCode.Escape);
                    Frame();
                    Input.heldKeys.Remove(KeyCode.Escape);
                    break;
                case "wait":
                    // Seconds become whole frames at 60 a second: wait 0.5 runs 30 frames, while
                    // wait 0 runs none and only prints the status; a quit request stops the loop
                    // early.
                    for (int frame = (int)Math.Round(Number(words[1]) * 60f); frame > 0 && !Application.quitRequested; frame--)
                    {
                        Frame();
                    }
                    Status();
                    break;
                case "look":
                    Look();
                    break;
                case "pause":
                    Host.Send("OnApplicationPause", true);
                    Host.Send("OnApplicationPause", false);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
        Host.Send("OnApplicationQuit");
    }

    /// <summary>One frame, then the rest of its 1/60 second.</summary>
    static void Frame()
    {
        Host.Frame(FrameTime);
        // Sleeps whatever is left of 16.67 ms: if 5 ms passed since the last restart, it sleeps
        // 11; past the budget, Math.Max makes the sleep zero.
        Thread.Sleep(Math.Max(0, (int)(FrameTime * 1000f - clock.ElapsedMilliseconds)));
        clock.Restart();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>Time, state, score, coins, health, shields, board position and each tagged object on screen.</summary>
    static void Status()
    {
        PlayerControl player = PlayerControl.Instance;
        // Lists tagged objects other than the player and camera that lie within 6 units across and
        // 10 up or down of the origin, each as its tag followed by its position.
        string onScreen = string.Join(" ", UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.tag != "Untagged" && t.tag != "Player" && t.tag != "MainCamera")
            .Where(t => Math.Abs(t.position.x) <= 6f && Math.Abs(t.position.y) <= 10f)
            .Select(t => t.tag + (Vector2)t.position));
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} state={1} score={2} coins={3} health={4} shields={5} board={6} | {7}",
            Time.time, GameController.Instance.GameState, Mathf.Round(GameController.Instance.MovedDistance),
            PlayerPrefs.GetInt(Constants.COIN_AMOUNT), player.health, player.shieldCount,
            (Vector2)player.controlledSB.transform.position, onScreen));
    }

    /// <summary>Every active text and button.</summary>
    static void Look()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine("text " + text.name + ": " + text.text.Replace("\n", " ") + (text.color == Color.red ? " (red)" : string.Empty));
        }
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            Console.WriteLine("button " + button.name + (button.interactable ? " (enabled)" : " (disabled)"));
        }
    }
}
