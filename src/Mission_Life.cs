/*
 * Tracks one lives mission. Progress is the play count stored in Local_Settings'
 * Play_Count_Mission measured against complete_count, shown as a fill bar and as a remaining-plays
 * number patched into info_text. Complete saves the mission flag, stores this mission's max_lives
 * as the saved maximum and zeroes the mission play counter, so the next mission starts from
 * nothing. Load_Data must run before Check_Progress, because it restores the completed flag and
 * seeds old_count, the number that Check_Progress looks for in the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission_Life : MonoBehaviour
{
    [SerializeField]
    [Header("_MAIN_")]
    private int complete_count;

    [SerializeField]
    private int max_lives;

    [SerializeField]
    private string key;

    private bool complete;
    private float current_progress;

    public delegate void CompleteDel();
    public event CompleteDel OnComplete;

    [SerializeField]
    [Space(15)]
    [Header("_UI_")]
    private Image back;
    [SerializeField]
    private CanvasGroup canvas_group;
    [SerializeField]
    private RectTransform fill_rect;
    [SerializeField]
    private Text info_text,unlocked_text;

    /// <summary>
    /// The remaining-plays value last written into info_text. Check_Progress searches for this text
    /// to replace it, so it must match what the label currently shows.
    /// </summary>
    private int old_count;
    public void Set_Active()
    {
        gameObject.SetActive(true);
        canvas_group.alpha = 1;
    }

    public void Set_Disable()
    {
        canvas_group.alpha = 0;
        gameObject.SetActive(false);
    }


    public void Check_Progress(ref float perc)
    {
        if (complete)
            return;

        int curr = Local_Settings.instance.Get_PlayCount_Mission();
        // This is the same ratio the crystal mission uses: a complete_count of 5 and 2 plays give
        // 1 - 3/5 = 0.4, a bar 40 units high.
        current_progress = 1f - ((float)(complete_count - curr) / (float)(complete_count));

        if (current_progress > 1f)
            current_progress = 1f;

        perc = current_progress;
        fill_rect.sizeDelta = new Vector2(100, (current_progress * 100));

        string s = info_text.text;
        // Replaces every occurrence of the previous number with the new remaining count; for
        // example, 3 becomes 2 after one more play. If the label does not contain old_count, the
        // text stays as it is.
        s = s.Replace(old_count.ToString(),(complete_count - curr).ToString());
        info_text.text = s;
        old_count = complete_count - curr;

    }

    public void Complete()
    {
        complete = true;

        Local_Settings.instance.Set_Mission_State(key, 1);
        Local_Settings.instance.Save_MaxLives(max_lives);
        Local_Settings.instance.Reset_PlayCount_Mission();
    }

    public void UI_unlock()
    {
        StartCoroutine(IE_UI_unlock());
    }

    IEnumerator IE_UI_unlock()
    {
        info_text.DOFade(0, 0.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        unlocked_text.DOFade(1, 0.5f).SetEase(Ease.Linear);

        back.DOFade(1, 0.5f).SetLoops(5, LoopType.Yoyo).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(3f);

        canvas_group.DOFade(0, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(5f);

        gameObject.SetActive(false);
    }
    public void UI_Start()
    {
        StartCoroutine(IE_UI_start());
    }

    IEnumerator IE_UI_start()
    {
        canvas_group.alpha = 0;
        canvas_group.DOFade(1, 0.5f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(0.5f);
    }

    public bool is_Complete()
    {
        return complete;
    }

    public int Get_LifeCounter()
    {
        // Returns the plays remaining, which go below zero once the stored plays exceed
        // complete_count, because no clamp is applied here.
        return complete_count - Local_Settings.instance.Get_PlayCount_Mission();
    }

    public void Load_Data()
    {
        if (Local_Settings.instance.Get_Mission_State(key) == 1)
        {
            complete = true;
        }

        int curr = Local_Settings.instance.Get_PlayCount_Mission();
        old_count = complete_count - curr;
    }
}
