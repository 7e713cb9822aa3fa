using UnityEngine;

/// <summary>
/// Game events are only logged; no analytics service is wired in.
/// </summary>
public class MyAnalytics
{
    public static void GameOver()
    {
        Debug.Log("Analytics: GameOver");
    }

    public static void LevelComplete(int level)
    {
        Debug.Log("Analytics: LevelComplete " + level);
    }

    public static void LevelFail(int level)
    {
        Debug.Log("Analytics: LevelFail " + level);
    }

    public static void LevelQuit(int level)
    {
        Debug.Log("Analytics: LevelQuit " + level);
    }
}
