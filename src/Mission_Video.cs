/*
 * One step in the video mission chain. Its progress is the global watched-video count from
 * Local_Settings measured against complete_count, drawn as a fill bar and as a remaining count
 * inside info_text. Load_Data restores the completion flag saved under key, and Complete saves
 * that flag and applies video_percent as the bonus. UI_unlock and UI_Start animate the mission
 * leaving and entering with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission_Video : MonoBehaviour
{
    //====================
    public delegate void CompleteDel ();
    public event CompleteDel OnComplete;
    //----
    [Header ("_MAIN_")]
    [SerializeField] private int complete_count;
    /// <summary>
    /// Passed to Set_Video_Bonus_Percent when this mission completes.
    /// </summary>
    [SerializeField] private int video_percent;
    //----
    [SerializeField] private string key;
    //----
    private bool complete;
    private float current_progress;
    //----
    [Space (15f)]
    [Header ("_UI_")]
    [SerializeField] private Image back;
    [SerializeField] private CanvasGroup canvas_group;
    [SerializeField] private RectTransform fill_rect;
    [SerializeField] private Text info_text;
    [SerializeField] private Text unlocked_text;
    /// <summary>
    /// The remaining count last written into info_text, which Check_Progress searches for when it
    /// updates the text.
    /// </summary>
    private int old_count;
    //====================
    public void Set_Active ()
    {
        gameObject.SetActive (true);
        canvas_group.alpha = 1f;
    }
    //------
    public void Set_Disable ()
    {
        canvas_group.alpha = 0f;
        gameObject.SetActive (false);
    }
    //------
    public void Check_Progress (ref float perc)
    {
        // Once the mission is complete, perc and the visuals are left unchanged.
        if (complete)
            return;
        int curr_global_watch = Local_Settings.instance.Get_Watched_Video_Count ();
        // Example: with a target of 5, 2 watched gives 1 - 3/5 = 0.6, and 8 watched gives 1.6,
        // which is clamped to 1.
        current_progress = 1f - (float)(complete_count - curr_global_watch) / (float)complete_count;
        if (current_progress > 1f)
            current_progress = 1f;
        //----
        perc = current_progress;
        // The bar height runs from 0 to 100 as progress goes from 0 to 1.
        fill_rect.sizeDelta = new Vector2(100, current_progress * 100);
        //----
        string s = info_text.text;
        // Replaces the previous remaining count as a substring, so the same digits anywhere else
        // in the text are replaced too. Past the target the remaining count stays at 0.
        s = s.Replace(old_count.ToString(), Mathf.Max(0, complete_count - curr_global_watch).ToString());
        info_text.text = s;
        old_count = Mathf.Max(0, complete_count - curr_global_watch);
    }
    //------
    public void Complete ()
    {
        complete = true;
        // Saves 1 under key, which Load_Data reads back on the next run.
        Local_Settings.instance.Set_Mission_State (key, 1);
        Local_Settings.instance.Set_Video_Bonus_Percent(video_percent);
    }
    //------
    public void UI_unlock ()
    {
        StartCoroutine (IE_UI_unlock());
    }
    IEnumerator IE_UI_unlock ()
    {
        // The whole sequence lasts 8.5 s: the text fades out, then the unlocked text appears while
        // the back image flashes through 5 yoyo loops. The canvas fades at 3.5 s and the object is
        // deactivated at 8.5 s.
        info_text.DOFade(0, .5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds (.5f);
        unlocked_text.DOFade(1, .5f).SetEase(Ease.Linear);
        back.DOFade (1f, .5f).SetLoops (5, LoopType.Yoyo).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds (3f);
        canvas_group.DOFade (0f, .5f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds (5f);
        gameObject.SetActive(false);
    }
    //------
    public void UI_Start ()
    {
        StartCoroutine (IE_UI_start());
    }
    IEnumerator IE_UI_start ()
    {
        // Alpha is reset to 0 first so the fade starts from invisible, even though Set_Active
        // leaves it at 1.
        canvas_group.alpha = 0f;
        canvas_group.DOFade (1f, .5f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds (.5f);
    }
    //------
    public bool is_Complete ()
    {
        return complete;
    }
    //------
    public int Get_VideoCounter ()
    {
        // This value is not clamped, so it becomes negative once the watched count passes the
        // target.
        int i = complete_count - Local_Settings.instance.Get_Watched_Video_Count ();
        return i;
    }
    //------
    public void Load_Data ()
    {
        if (Local_Settings.instance.Get_Mission_State (key) == 1)
        {
            complete = true;
        }
        //----
        int curr_global_watch = Local_Settings.instance.Get_Watched_Video_Count ();
        // Seeds old_count so the first Check_Progress looks in info_text for the remaining count
        // at load time.
        old_count = (complete_count - curr_global_watch);
    }
}
