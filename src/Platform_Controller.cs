/*
 * Controls one platform built from a row of platform elements: it raises and lowers the whole
 * platform, sinks or raises elements, and keeps the two end walls at the edges of the elements
 * still standing. Every sink or raise ends with Place_Walls. That method, GetEffectPoint,
 * Get_ElemActiveWidth and pickup placement all work from Get_Standing, which returns the elements
 * whose Is_Down is false, in array order. Player reads the width and centre of that standing span
 * to turn round at its ends.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

/// <summary>
/// One platform: a row of elements along z (platform.cs), walls at both ends of the standing ones,
/// a sticker, an index text and the best-platform marker. Sunk elements are "down".
/// </summary>
public class Platform_Controller : MonoBehaviour
{
    [SerializeField] private platform[] elements;
    [SerializeField] private Transform wall_start;
    [SerializeField] private Transform wall_end;

    [Space(10)]
    [SerializeField] private SpriteRenderer sticker;
    [SerializeField] private TextMesh text_index;
    [SerializeField] private GameObject go_best;

    [Space(10)]
    [SerializeField] private float down_y = -1.5f;
    [SerializeField] private float move_time = 0.5f;
    [SerializeField] private float pickup_y = 0f;

    /// <summary>
    /// Only the latest Move_PlatformY tween is kept, so Kill stops just that move; shakes from
    /// Shake_PlatformY are not tracked here.
    /// </summary>
    private Tweener moveTween;



    public void Set_ColorData(Color normal, Color down, Color index)
    {
        for (int i = 0; i < elements.Length; i++)
            elements[i].Set_Color(normal, down);

        text_index.color = index;
    }

    public void Set_Texture(Texture t)
    {
        for (int i = 0; i < elements.Length; i++)
            elements[i].Set_Texture(t);
    }

    public void Set_Sticker(Sprite s)
    {
        sticker.sprite = s;
        // A null sprite switches the renderer off rather than leaving an empty sticker showing.
        sticker.enabled = s != null;
    }

    public void Hide_Sticker()
    {
        sticker.enabled = false;
    }

    public void Set_Index(int i)
    {
        text_index.text = i.ToString();
    }

    public void Set_Best()
    {
        go_best.SetActive(true);
    }

    public void Set_Dirty(bool d)
    {
        for (int i = 0; i < elements.Length; i++)
            elements[i].Set_Dirty(d);
    }



    /// <summary>
    /// A new move replaces the one still running, so the platform ends where it was last sent.
    /// </summary>
    public void Move_PlatformY(float y, float t, float delay)
    {
        if (moveTween != null)
            moveTween.Kill();

        moveTween = transform.DOMoveY(y, t).SetDelay(delay).SetEase(Ease.OutCubic);
    }

    public void Shake_PlatformY(float strength, float t, float delay)
    {
        transform.DOShakePosition(t, new Vector3(0f, strength, 0f), 10).SetDelay(delay);
    }



    /// <summary>
    /// Sinks the first n standing elements, counted from the start of the row.
    /// </summary>
    public void Move_ElemDownFromStart(int n, bool shaking = false, float t = 0.5f)
    {
        // Sink returns false for an element already down, so it is skipped without using up n:
        // with element 0 down and n = 2, elements 1 and 2 sink.
        for (int i = 0; i < elements.Length && n > 0; i++)
            if (Sink(elements[i], shaking, t)) n--;

        // Walls are placed as soon as the sink calls are made, from what Is_Down reports at that
        // moment.
        Place_Walls();
    }

    public void Move_ElemDownFromEnd(int n, bool shaking = false, float t = 0.5f)
    {
        for (int i = elements.Length - 1; i >= 0 && n > 0; i--)
            if (Sink(elements[i], shaking, t)) n--;

        Place_Walls();
    }

    public void Move_ElemDownExceptMiddle()
    {
        // The element kept is at index Length / 2, which is 2 of 5, and also index 2 with 4
        // elements, the later of the two middle ones.
        for (int i = 0; i < elements.Length; i++)
            if (i != elements.Length / 2) Sink(elements[i], false, move_time);

        Place_Walls();
    }

    public void Move_ElemUpAll()
    {
        for (int i = 0; i < elements.Length; i++)
            elements[i].Move_Up(0f, move_time);

        Place_Walls();
    }

    bool Sink(platform e, bool shaking, float t)
    {
        if (e.Is_Down())
            return false;

        if (shaking)
            e.Move_DownShaking(down_y, t);
        else
            e.Move_Down(down_y, t);

        return true;
    }

    List<platform> Get_Standing()
    {
        // Array order is kept, so the first and last entries mark the ends of the standing span
        // even with sunk elements between them.
        List<platform> list = new List<platform>();
        for (int i = 0; i < elements.Length; i++)
            if (!elements[i].Is_Down()) list.Add(elements[i]);

        return list;
    }

    public int Get_ElemActiveWidth()
    {
        // Player turns round once it is more than half this count away from GetEffectPoint along
        // z.
        return Get_Standing().Count;
    }

    /// <summary>
    /// The centre of the standing elements.
    /// </summary>
    public Vector3 GetEffectPoint()
    {
        List<platform> standing = Get_Standing();
        if (standing.Count == 0)
            return transform.position;

        Vector3 first = standing[0].transform.position;
        Vector3 last = standing[standing.Count - 1].transform.position;
        // Only z comes from the elements: standing ends at z 2 and 6 give z 4, at the platform's
        // own x and y.
        return new Vector3(transform.position.x, transform.position.y, (first.z + last.z) / 2f);
    }



    public void Show_Walls()
    {
        // Cancels a pending Show_WallsDelayed call, so the walls are not shown a second time
        // later.
        CancelInvoke("Show_Walls");
        Place_Walls();

        wall_start.gameObject.SetActive(true);
        wall_end.gameObject.SetActive(true);
    }

    public void Show_WallsDelayed(float d)
    {
        // Invoke finds the method by its name string, so renaming Show_Walls breaks this call.
        Invoke("Show_Walls", d);
    }

    public void Hide_Walls()
    {
        // Cancelling here keeps an earlier Show_WallsDelayed call from bringing the walls back
        // after they are hidden.
        CancelInvoke("Show_Walls");

        wall_start.gameObject.SetActive(false);
        wall_end.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the walls at the outer edges of the first and last standing elements.
    /// </summary>
    void Place_Walls()
    {
        List<platform> standing = Get_Standing();
        // With nothing standing, the walls stay where they last were.
        if (standing.Count == 0)
            return;

        // Standing elements at local z 1 and 5 put the walls at 0.5 and 5.5, half a unit beyond
        // each end element's centre.
        float start = standing[0].transform.localPosition.z - 0.5f;
        float end = standing[standing.Count - 1].transform.localPosition.z + 0.5f;
        wall_start.localPosition = new Vector3(wall_start.localPosition.x, wall_start.localPosition.y, start);
        wall_end.localPosition = new Vector3(wall_end.localPosition.x, wall_end.localPosition.y, end);
    }



    public void Generate_Crystall()
    {
        Generate(Game_Manager.instance.pref_Crystall);
    }

    public void Generate_Life()
    {
        Generate(Game_Manager.instance.pref_Life);
    }

    public void Generate_Bomb()
    {
        Generate(Game_Manager.instance.pref_Bomb);
    }

    /// <summary>
    /// Puts an instance on a random standing element; it rides with the platform.
    /// </summary>
    void Generate(GameObject pref)
    {
        List<platform> standing = Get_Standing();
        // At least one element must be standing for there to be one to pick.
        Vector3 p = standing[Random.Range(0, standing.Count)].transform.position;

        // x and z come from the chosen element, and y comes from the platform plus pickup_y.
        Instantiate(pref, new Vector3(p.x, transform.position.y + pickup_y, p.z), Quaternion.identity, transform);
    }
}
