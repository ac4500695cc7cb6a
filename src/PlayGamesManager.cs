/*
 * Holds named play-games entries and reports scores to Social for the leaderboard ones, through
 * one static Instance; a later copy destroys its own game object.
 */
using UnityEngine;

public enum PlayGamesType
{
    Leaderboard
}

public class PlayGamesManager : MonoBehaviour
{
    public static PlayGamesManager Instance = null;

    public PlayGamesData[] playGamesData;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reports to the leaderboard entry of that name, under the id of the platform running.
    /// </summary>
    public void ReportToLeaderboard(string name, int score)
    {
        foreach (PlayGamesData data in playGamesData)
        {
            if (data.type == PlayGamesType.Leaderboard && data.name == name)
            {
                // Any platform other than iPhone uses the Android id, and every matching entry is
                // reported.
                string id = Application.platform == RuntimePlatform.IPhonePlayer ? data.iOSID : data.androidID;
                Social.ReportScore(score, id, success => Debug.Log("Score reported: " + success));
            }
        }
    }
}
