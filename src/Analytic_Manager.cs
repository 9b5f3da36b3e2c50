/*
 * Other code reaches these loggers through the static instance that Awake sets; each call writes
 * one analytics line tagged with the event and the level number.
 */
using UnityEngine;

/// <summary>
/// Reports level events, one log line each.
/// </summary>
public class Analytic_Manager : MonoBehaviour
{
    public static Analytic_Manager instance;

    void Awake()
    {
        instance = this;
    }

    public void LevelStart(int level)
    {
        Debug.Log("analytics: level_start " + level);
    }

    public void LevelComplete(int level)
    {
        Debug.Log("analytics: level_complete " + level);
    }

    public void LevelFail(int level)
    {
        Debug.Log("analytics: level_fail " + level);
    }
}
