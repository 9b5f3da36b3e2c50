using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

/// <summary>
/// Brings rows of obstacles in from the right (+x) across the current platform. Each new one
/// follows the last by offset, at a random z inside the field; speed, field width and offset grow
/// with the level.
/// </summary>
public class Obstacle_Controller : MonoBehaviour
{
    public static Obstacle_Controller instance;



    [SerializeField] private Obstacle[] obstacles_easy;
    [SerializeField] private Transform container;

    [Space(10)]
    [SerializeField] private float speedObstacle = 7f;
    [SerializeField] private float generationDistance = 14f;
    [SerializeField] private float fall_time = 0.5f;

    private bool ready;
    private Obstacle[] group;
    private float speed;
    private float speedMultiplier = 1f;
    private int difficultyRate;
    private int fieldWidth = 13;
    private int offset = 5;
    private float generationX;
    private float levelX;
    private float levelY;
    private Color color = Color.white;

    /// <summary>
    /// Obstacles and road crystals on their way left; last is the newest obstacle.
    /// </summary>
    private List<Transform> list_moving = new List<Transform>();
    private Transform last;



    void Awake()
    {
        instance = this;
        group = obstacles_easy;
        generationX = generationDistance;
    }



    public void Reset()
    {
        for (int i = 0; i < list_moving.Count; i++)
            if (list_moving[i] != null) Destroy(list_moving[i].gameObject);

        list_moving.Clear();
        last = null;

        levelX = 0f;
        levelY = 0f;
        generationX = generationDistance;
        speedMultiplier = 1f;
    }

    public void SetReady(bool b)
    {
        ready = b;
    }

    public void Set_Color(Color c)
    {
        color = c;

        foreach (Transform t in list_moving)
        {
            Obstacle o = (t != null) ? t.GetComponent<Obstacle>() : null;
            if (o != null) Paint(o);
        }
    }

    void Paint(Obstacle o)
    {
        o._color = color;

        foreach (Renderer r in o.GetComponentsInChildren<Renderer>())
            r.material.color = color;
    }



    /// <summary>
    /// Lowers the next Set_Speed by the saved difficulty rate, in percent.
    /// </summary>
    public void Set_DifficultyRate()
    {
        difficultyRate = PlayerPrefs.GetInt("levelDifficultyRate");
    }

    public void Set_Speed(int level)
    {
        speed = Mathf.Min(speedObstacle + 0.5f * (level - 1), speedObstacle * 2f) * (100 - difficultyRate) / 100f;
    }

    /// <summary>
    /// 9 on level 1, one more a level, at most 13.
    /// </summary>
    public void Set_FieldWidth(int level)
    {
        fieldWidth = Mathf.Clamp(8 + level, 9, 13);
    }

    /// <summary>
    /// 8 on level 1, one less a level, at least 2.
    /// </summary>
    public void Set_Offset(int level)
    {
        offset = Mathf.Clamp(9 - level, 2, 8);
    }

    public void Set_SpeedMultiplier(float m)
    {
        speedMultiplier = m;
    }

    public void Set_ObstacleGroup(Difficulty d)
    {
        switch (d)
        {
            case Difficulty.easy:
                group = obstacles_easy;
                break;
        }
    }

    public void Set_GenerationPoints(float dx)
    {
        generationX += dx;
    }

    public void Set_LevelXY(float y, float x)
    {
        levelY = y;
        levelX = x;
    }



    public void MoveLeft()
    {
        if (!ready)
            return;

        list_moving.RemoveAll(t => t == null);

        Vector3 step = new Vector3(-speed * speedMultiplier * Time.deltaTime, 0f, 0f);
        for (int i = 0; i < list_moving.Count; i++)
            list_moving[i].position += step;
    }

    /// <summary>
    /// True once the newest obstacle is offset away from the generation point.
    /// </summary>
    public bool Is_LeftReady()
    {
        return ready && (last == null || generationX - last.position.x >= offset);
    }

    public void GenerateFromRight(bool crystall)
    {
        Obstacle pref = group[Random.Range(0, group.Length)];
        float half = (fieldWidth - pref.lenght) / 2f;

        Obstacle o = Instantiate(pref, new Vector3(generationX, levelY, transform.position.z + Random.Range(-half, half)), Quaternion.identity, container);
        Paint(o);

        list_moving.Add(o.transform);
        last = o.transform;

        // A road crystal in the gap behind it.
        if (crystall)
        {
            Vector3 p = new Vector3(generationX + offset / 2f, levelY, transform.position.z + Random.Range(-fieldWidth / 2, fieldWidth / 2 + 1));
            list_moving.Add(Instantiate(Game_Manager.instance.pref_Crystall, p, Quaternion.identity, container).transform);
        }
    }

    /// <summary>
    /// Drops and destroys what is within zone of the player along x; the nearest go first unless
    /// all go at once.
    /// </summary>
    public void FallObstaclesInZone(float zone, bool at_once)
    {
        float x = Player.instance.Get_Pos().x;

        for (int i = list_moving.Count - 1; i >= 0; i--)
        {
            Transform t = list_moving[i];
            if (t == null || Mathf.Abs(t.position.x - x) > zone)
                continue;

            foreach (Collider c in t.GetComponentsInChildren<Collider>())
                c.enabled = false;

            float delay = at_once ? 0f : Mathf.Abs(t.position.x - x) * 0.02f;
            t.DOMoveY(t.position.y - 10f, fall_time).SetDelay(delay).SetEase(Ease.InCubic);
            Destroy(t.gameObject, fall_time + delay);

            list_moving.RemoveAt(i);
        }
    }

    public void AddScoring(float s)
    {
        int score = (int)s;

        Game_Manager.instance.Increment_Score_By(score);
        Effect_Manager.instance.Add_Score_Effect(Player.instance.Get_Pos(), "+" + score);
    }
}
