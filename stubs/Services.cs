// Stand-ins for outside services that are not rebuilt: the Android local-notification plugin
// (reached through AndroidJavaClass), the leaderboard (Social), an interstitial ad service and the
// store for in-app purchases. Each prints what it is asked and keeps it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Debug.Log(className + "." + call);
        }

        public void Dispose() { }
    }

    /// <summary>The leaderboard: keeps each score and answers true.</summary>
    public static class Social
    {
        public static readonly List<(string board, long score)> reported = new List<(string, long)>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reported.Add((board, score));
            Debug.Log("Leaderboard " + board + ": " + score);
            callback(true);
        }
    }
}

namespace Services
{
    /// <summary>The interstitial ad service: prints and counts.</summary>
    public static class Ads
    {
        public static int shown;

        public static void ShowInterstitial()
        {
            shown++;
            UnityEngine.Debug.Log("Interstitial ad");
        }
    }

    /// <summary>The in-app purchase store: answers unpaid. Only a test's own call sets paid.</summary>
    public static class Store
    {
        internal static bool paid;

        public static void SetPaidForTest(bool value) { paid = value; }

        public static bool Purchase(string productId)
        {
            UnityEngine.Debug.Log("Store purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
            return paid;
        }
    }
}
