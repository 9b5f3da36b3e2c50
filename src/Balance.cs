/*
 * Holds tuning values edited in the Unity inspector and pushes some of them into running objects
 * by reflection, writing private instance fields of Game_Manager and Player by name. Each push
 * method returns early while its target singleton is null, so calling it before that object exists
 * changes nothing. Two inspector buttons, enabled only in play mode, work on both ends of the
 * current platform.
 */
using System.Reflection;
using UnityEngine;

using EasyButtons;

public class Balance : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever Balance woke last.
    /// </summary>
    public static Balance instance;



    [Space(5), Header("_INFO_")]  
    public float sessionDuration;
    public float playerSpeed;
    public Difficulty difficultyObstacle;



    [Space(15), Header("_Level_")]
    public int scoreFinish = 50;



    [Space(10), Header("_Player_")]
    public float speedMax = 15f;
    public float speedInit = 7.5f;
    public float speedDelta = 0.1f;
    public float accelerationTime = 1f;



    [Space(10), Header("_Obstacle_")]
    [Range(9, 13)]
    public int fieldWidth = 13;
    [Range(2, 8)]
    public int offset = 5;
    public float speedObstacle = 7f;



    [Space(10), Header("_Platform_")]
    public float durationPlatformMin = 4f;
    public float durationPlatformMax = 7f;



    void Awake()
    {
        instance = this;
    }



    void Start()
    {}    



    private void Update_ObstacleSettings()
    {
        if (Obstacle_Controller.instance == null)
            return;
    }

    private void Update_PlatformSettings()
    {
        if (Game_Manager.instance == null)
            return;

        // Writes a new random duration into the private stepTimer field, between
        // durationPlatformMin and durationPlatformMax (4 to 7 with the defaults). If the field is
        // renamed or missing, GetField returns null and SetValue throws.
        typeof(Game_Manager).GetField("stepTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game_Manager.instance, Random.Range(durationPlatformMin, durationPlatformMax));
    }

    private void Update_LevelSettings()
    {
        if (Game_Manager.instance == null)
            return;

        typeof(Game_Manager).GetField("scoreFinish", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game_Manager.instance, scoreFinish);
    }

    private void Update_PlayerSettings()
    {
        if (Player.instance == null)
            return;

        System.Type _type = typeof(Player);
        // Each name must match a private instance field of Player whose type accepts the float
        // being written.
        _type.GetField("accelerationTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player.instance, accelerationTime);
        _type.GetField("speedDelta", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player.instance, speedDelta);
        _type.GetField("speedMax", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player.instance, speedMax);
        _type.GetField("speedInit", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player.instance, speedInit);
    }



    [Button(ButtonMode.EnabledInPlayMode)]
    public void MoveDownPlatform()
    {
        Platform_Controller _platform = Game_Manager.instance.Get_CurrentPlatform();
        // Passes 1 to both end methods, where MoveDownDoublePlatform passes 2.
        // Game_Manager.instance must be set, or this throws.
        _platform.Move_ElemDownFromStart(1, false, 2f);
        _platform.Move_ElemDownFromEnd(1, false, 2f);
    }



    [Button(ButtonMode.EnabledInPlayMode)]
    public void MoveDownDoublePlatform()
    {
        Platform_Controller _platform = Game_Manager.instance.Get_CurrentPlatform();
        _platform.Move_ElemDownFromStart(2, false, 2f);
        _platform.Move_ElemDownFromEnd(2, false, 2f);
    }
}
