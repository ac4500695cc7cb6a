/*
 * Checks the outside services against local HTTP listeners from Serve and the stubbed plugins: the
 * internet detector's forced and background checks with their failure texts, the iOS-only Restore
 * button, and reminders set through the Android notification plugin. INTERNET_CHECK_URL is set
 * before Launch so the scene's detector uses the local listener. Where a test needs two setups,
 * Host.Clear and a second Launch give it a fresh scene. Answers come from another thread, so the
 * tests wait with RunUntil or timed Run calls.
 */
using System.Collections.Generic;
using Com.ZenveTro.MMMFinger;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void ForcedChecksRunOneAtATimeInTheirOrder()
    {
        System.Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Serve("200 OK"));
        Launch();
        var results = new List<string>();
        // Two forced checks asked back to back must finish in the order asked, each calling its
        // own success.
        InternetDetector.Instance.ForcedCheckForInternet(() => results.Add("first"), () => results.Add("first failed"));
        InternetDetector.Instance.ForcedCheckForInternet(() => results.Add("second"), () => results.Add("second failed"));
        RunUntil(() => results.Count == 2);
        Assert.Equal(new[] { "first", "second" }, results);
        Assert.Equal("Connected!", InternetDetector.Instance.debugText.text);

        // A background check waits while a forced one runs, so the timeout is not counted twice.
        Host.Clear();
        // A null status gives a listener that never answers.
        System.Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Serve(null));
        string result = null;
        // The background flag and the forced check are both set in Launch's hook, before the first
        // frame.
        Launch(() =>
        {
            InternetDetector.Instance.useBackgroundCheck = true;
            InternetDetector.Instance.ForcedCheckForInternet(() => result = "connected", () => result = "failed");
        });
        // The forced check must fail between 2.5 and 3.5 seconds.
        Run(2.5f);
        Assert.Null(result);
        Run(1f);
        Assert.Equal("failed", result);
    }

    [Fact]
    public void BackgroundChecksRunWithoutARequest()
    {
        System.Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Serve("200 OK"));
        Launch(() => InternetDetector.Instance.useBackgroundCheck = true);
        // debugText starts empty, so any text means a background check finished without a forced
        // call.
        RunUntil(() => InternetDetector.Instance.debugText.text != string.Empty);
        Assert.Equal("Connected!", InternetDetector.Instance.debugText.text);
    }

    [Theory]
    [InlineData("200 OK", false, "No Internet available.")]
    [InlineData("500 Internal Server Error", true, "Failed to establish connection.")]
    [InlineData(null, true, "Timeout.")]
    public void AFailedCheckCallsTheFailureAndSaysWhy(string status, bool reachable, string debugText)
    {
        System.Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Serve(status));
        Launch();
        if (!reachable)
        {
            // In the first case the server answers 200, but reachability set to NotReachable still
            // makes the check fail.
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        string result = null;
        InternetDetector.Instance.ForcedCheckForInternet(() => result = "connected", () => result = "failed");
        RunUntil(() => result != null);
        Assert.Equal("failed", result);
        Assert.Equal(debugText, InternetDetector.Instance.debugText.text);
    }

    [Fact]
    public void TheRestoreButtonShowsOnlyOnIOSWhileWaitingWithinTheBounds()
    {
        // The platform is set before Launch so the scene starts as iOS.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Launch();
        Image restore = Scene.FindButton("Restore").GetComponent<Image>();
        Text label = restore.GetComponentInChildren<Text>();
        Press("Play");
        Run(Frame);
        Assert.True(restore.enabled);
        Assert.True(label.enabled);
        // At y 9.5 the button hides and at y −8 it shows again, so its bounds lie between those
        // heights.
        restore.transform.position = new Vector3(0f, 9.5f, 0f);
        Run(Frame);
        Assert.False(restore.enabled);
        restore.transform.position = new Vector3(0f, -8f, 0f);
        Run(Frame);
        Assert.True(restore.enabled);
        // Holding the finger starts PLAY and hides the button.
        Input.mouseHeld = true;
        Run(Frame);
        Assert.Equal(GAMESTATE.PLAY, GameController.Instance.GameState);
        Assert.False(restore.enabled);

        Host.Clear();
        // A second launch after Host.Clear must show no Restore button while waiting.
        Launch();
        Press("Play");
        Run(Frame);
        Assert.False(Scene.FindButton("Restore").GetComponent<Image>().enabled);
        // The hidden button takes no tap.
        Touch(100f, 100f);
        Run(Frame);
        Assert.Equal(GAMESTATE.PLAY, GameController.Instance.GameState);
    }

    [Fact]
    public void RemindersAreClearedAtLaunchAndSetUnderTheSameIdsOnPauseAndQuit()
    {
        Launch();
        // Launch clears reminder 0 once and sets none.
        Assert.Equal(new[] { "clearNotification(0)" }, AndroidJavaClass.calls);
        string reminder = "setNotification(0, False, Surf's up!, The waves are waiting for you., 86400)";

        AndroidJavaClass.calls.Clear();
        // Pausing with false does nothing; pausing with true clears id 0 and sets it again for
        // 86400 seconds.
        Host.Send("OnApplicationPause", false);
        Assert.Empty(AndroidJavaClass.calls);
        Host.Send("OnApplicationPause", true);
        Assert.Equal(new[] { "clearNotification(0)", reminder }, AndroidJavaClass.calls);

        AndroidJavaClass.calls.Clear();
        Host.Send("OnApplicationQuit");
        Assert.Equal(new[] { "clearNotification(0)", reminder }, AndroidJavaClass.calls);
    }

    [Fact]
    public void QueuedRemindersFollowTheConfiguredOnesOncePerMessage()
    {
        Launch();
        PushNotification.main.internalOnly = false;
        // The third call resends the configured reminder and every queued one: the repeated "Same
        // text" keeps only its first entry, at id 1, and 30.9 seconds is sent as 30.
        PushNotification.main.sendInNotification("Come back", "Same text", 60f);
        PushNotification.main.sendInNotification("Again", "Same text", 90f);
        AndroidJavaClass.calls.Clear();
        PushNotification.main.sendInNotification("Other", "Other text", 30.9f);
        Assert.Equal(new[]
        {
            "clearNotification(0)",
            "setNotification(0, False, Surf's up!, The waves are waiting for you., 86400)",
            "setNotification(1, False, Come back, Same text, 60)",
            "setNotification(2, False, Other, Other text, 30)",
        }, AndroidJavaClass.calls);
    }
}
