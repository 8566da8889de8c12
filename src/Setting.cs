/*
 * Exposes a read-only game identifier string held in a private static field.
 */
using UnityEngine;

public static class Setting
{
    static string gameId = "YOUR_GAME_ID";

    public static string GameID
    {
        get { return gameId; }
    }
}
