/*
 * Reads the volumes saved in the player preferences. Full volume is the default when nothing has
 * been saved yet.
 */
using UnityEngine;

public class PlayerPrefsController
{
    private const string PLAYER_VOLUME_KEY = "player volume";
    private const string ENEMIES_VOLUME_KEY = "enemies volume";

    public static float GetPlayerVolume()
    {
        return PlayerPrefs.GetFloat(PLAYER_VOLUME_KEY, 1f);
    }

    public static float GetEnemiesVolume()
    {
        return PlayerPrefs.GetFloat(ENEMIES_VOLUME_KEY, 1f);
    }
}
