/*
 * Serializable record that ties a display name and a PlayGamesType to separate Android and iOS
 * identifiers, editable in Unity's inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct PlayGamesData
{
    public string name;
    public PlayGamesType type;
    public string androidID;
    public string iOSID;

    public PlayGamesData(PlayGamesType type)
    {
        name = string.Empty;
        this.type = type;
        androidID = string.Empty;
        iOSID = string.Empty;
    }
}
