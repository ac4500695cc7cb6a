/*
 * Gives the scene tests a common start and shared helpers. The constructor clears the host, seeds
 * Random with 7 and unsets INTERNET_CHECK_URL, so each test begins from a fresh, repeatable state.
 * The helpers build the scene, step fixed 60 Hz frames, fake taps and the back key, spawn and
 * count objects, and answer HTTP on a local port. Parallel runs are turned off because the tests
 * share static state such as Host, Input, PlayerPrefs and the instances read through Game, Player
 * and UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Com.ZenveTro.MMMFinger;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene and drives it with the engine's frames and input, as the
/// start does.
/// </summary>
public abstract class GameTest
{
    protected const float Frame = 1f / 60f;

    protected GameTest()
    {
        Host.Clear();
        UnityEngine.Random.InitState(7);
        Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", null);
    }

    protected static GameController Game => GameController.Instance;
    protected static PlayerControl Player => PlayerControl.Instance;
    protected static UIManager UI => UIManager.Instance;
    protected static Vector3 Board => Player.controlledSB.transform.position;
    /// <summary>
    /// Reads the saved coin amount directly, so the count includes coins kept from earlier runs.
    /// </summary>
    protected static int Coins => PlayerPrefs.GetInt(Constants.COIN_AMOUNT);

    protected static void Launch(Action beforeFirstFrame = null)
    {
        Scene.Build();
        // The hook runs before the first frame, so anything it sets is seen by that frame.
        beforeFirstFrame?.Invoke();
        Host.Frame(Frame);
    }

    protected static void Run(float seconds)
    {
        // Frames are seconds times 60, rounded: Run(0.1f) steps 6 frames and Run(Frame) one, and
        // half a frame or less steps none.
        for (int i = 0; i < Math.Round(seconds * 60f); i++)
        {
            Host.Frame(Frame);
        }
    }

    /// <summary>Frames with a pause between them, for answers that come over the network.</summary>
    protected static void RunUntil(Func<bool> done)
    {
        // At most 600 frames, each followed by a 10 ms sleep, so an answer has at least 6 seconds
        // to arrive; when time runs out it returns quietly and leaves the assert to fail.
        for (int i = 0; i < 600 && !done(); i++)
        {
            Host.Frame(Frame);
            Thread.Sleep(10);
        }
    }

    protected static void Press(string name) => Scene.FindButton(name).onClick.Invoke();

    protected static void Touch(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0f);
        // The finger stays down until a test sets mouseHeld to false.
        Input.mouseHeld = true;
    }

    protected static void Escape()
    {
        // The key is held for exactly one frame.
        Input.heldKeys.Add(KeyCode.Escape);
        Host.Frame(Frame);
        Input.heldKeys.Remove(KeyCode.Escape);
    }

    /// <summary>Play, the splash, then a tap: the run is on with the board under the finger.</summary>
    protected static void StartRun(float x = 540f, float y = 400f)
    {
        // Releases any held finger so the Touch below is a new tap.
        Input.mouseHeld = false;
        Press("Play");
        Run(2.5f);
        Touch(x, y);
        Run(0.5f);
    }

    protected static GameObject Spawn(GameObject template, Vector3 at) =>
        UnityEngine.Object.Instantiate(template, at, Quaternion.identity);

    protected static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    protected static void DestroyAll<T>() where T : Component
    {
        foreach (T item in All<T>())
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }

    /// <summary>Enemies and collectibles on the way.</summary>
    protected static int Obstacles() => All<EnemyAnimationController>().Length + All<Collectible>().Length;

    /// <summary>A listener on 127.0.0.1 that answers with this status line, or never when it is null.</summary>
    protected static string Serve(string status)
    {
        // Port 0 lets the system choose a free port, which the returned URL reads back from
        // LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var open = new List<TcpClient>();
        Task.Run(async () =>
        {
            // Accepts up to five connections. With a null status each is kept open and never
            // answered; otherwise the request is read once and a reply with no body and
            // Connection: close is sent.
            for (int i = 0; i < 5; i++)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                open.Add(client);
                if (status == null)
                {
                    continue;
                }
                NetworkStream stream = client.GetStream();
                await stream.ReadAsync(new byte[4096]);
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                client.Close();
            }
            // The listener stops 30 seconds after the fifth connection.
            await Task.Delay(TimeSpan.FromSeconds(30));
            listener.Stop();
        });
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
    }
}
