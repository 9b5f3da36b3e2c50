/*
 * Drives one crystal mission panel. It compares the count returned by
 * Game_Manager.instance.Get_PlatformsCount() against a fixed target to size a fill bar. On
 * completion it saves its mission flag and its configured crystal mode through Local_Settings.
 * Load_Data restores the completed flag from the saved key, after which Check_Progress stops
 * updating. UI_Start fades the panel in and UI_unlock plays the unlock sequence before hiding the
 * panel; both run as coroutines, so the GameObject must be active when they are called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission_Crystall : MonoBehaviour
{
    [SerializeField]
    [Header("_MAIN_")]
    private int complete_count;

    [SerializeField]
    private int crystall_mode;

    [SerializeField]
    private string key;
    
    /// <summary>
    /// Once this is true, Check_Progress returns at once and perc keeps the value the caller passed
    /// in.
    /// </summary>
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
    private Text info_text, unlocked_text;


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


    public void Check_Progress(ref float perc, bool reset = false)
    {
        if (complete)
            return;

        int curr = Game_Manager.instance.Get_PlatformsCount();

        if (reset)
            curr = 0;

        // Progress is the count divided by complete_count, written as 1 minus the remaining
        // fraction. A target of 10 and a count of 4 give 1 - 6/10 = 0.4, a bar 40 units high; a
        // count of 12 gives 1.2, which is clamped to 1 below. Passing reset forces the count to 0,
        // so progress is 0.
        current_progress = 1f - ((float)(complete_count - curr) / (float)(complete_count));

        if (current_progress > 1f)
            current_progress = 1f;

        perc = current_progress;
        fill_rect.sizeDelta = new Vector2(100, (current_progress * 100));
    }

    public void Complete()
    {
        complete = true;

        Local_Settings.instance.Set_Mission_State(key, 1);
        Local_Settings.instance.Set_Crystall_Mode(crystall_mode);
    }

    public void UI_unlock()
    {
        StartCoroutine(IE_UI_unlock());
    }

    IEnumerator IE_UI_unlock()
    {
        info_text.DOFade(0,0.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        unlocked_text.DOFade(1, 0.5f).SetEase(Ease.Linear);

        // Five yoyo loops of 0.5 s pulse the back image for about 2.5 s, which fits inside the 3 s
        // wait that follows.
        back.DOFade(1,0.5f).SetLoops(5,LoopType.Yoyo).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(3f);

        canvas_group.DOFade(0,0.5f).SetEase(Ease.OutCubic);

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

    public int Get_CrystCounter()
    {
        return Game_Manager.instance.Get_PlatformsCount();
    }

    public void Load_Data()
    {
        if(Local_Settings.instance.Get_Mission_State(key)==1)
        {
            complete = true;
        }
    }
}
