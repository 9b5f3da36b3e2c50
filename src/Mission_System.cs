/*
 * Runs three parallel mission chains (lives, crystals and video) and one tracker panel that shows
 * the progress of a single chain. Init loads each chain's saved state, hides every mission and
 * makes the first incomplete entry of each array its current mission. The Check_CompleteState
 * methods are called from other scripts, and for video from the rewarded-video event. They pull a
 * fill fraction and a count from the current mission. A fraction of exactly 1 starts a coroutine
 * that completes that mission, shows the popup and later activates the next incomplete one. The
 * tracker follows whichever chain the slot buttons last selected, as recorded in selection_index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Mission_System : MonoBehaviour
{
    //====================
    public static Mission_System instance;
    //----
    [Space (10f)]
    [SerializeField] private Mission_Life[] arr_MissionLife;
    /// <summary>
    /// Each array is an ordered chain: the first entry whose is_Complete is false becomes current,
    /// so the inspector order sets the order in which missions are offered.
    /// </summary>
    [SerializeField] private Mission_Crystall[] arr_MissionCrystall;
    [SerializeField] private Mission_Video[] arr_MissionVideo;
    //----
    [Space (10f)]
    [Header ("__Tracker__")]
    [SerializeField] private Image img_icon;
    [SerializeField] private Text txt_info;
    [SerializeField] private Image selection;
    /// <summary>
    /// Its height is the fill fraction times 183 at a fixed width of 184. A size of zero hides the
    /// fill entirely.
    /// </summary>
    [SerializeField] private RectTransform rect_mask;
    //----
    [Space (7f)]
    [SerializeField] private Sprite icon_life;
    [SerializeField] private Sprite icon_crystall;
    [SerializeField] private Sprite icon_video;
    //----
    [Space (7f)]
    [SerializeField] private Button btn_lives;
    [SerializeField] private Button btn_crystalls;
    [SerializeField] private Button btn_videos;
    //----
    [Space (10f)]
    [SerializeField] private GraphicRaycaster g_raycatser;
    /// <summary>
    /// Show_PopUp and Hide_PopUp always set go_popup and go_button to opposite states.
    /// </summary>
    [SerializeField] private GameObject go_popup;
    [SerializeField] private GameObject go_button;
    //----
    float perc_curr_lives;
    /// <summary>
    /// The current missions' Check_Progress writes these fractions through ref. They are compared
    /// with exactly 1 to detect completion.
    /// </summary>
    float perc_curr_crystalls;
    float perc_curr_video;
    //----
    int count_curr_lives;
    /// <summary>
    /// Counts shown as the tracker text for each chain.
    /// </summary>
    int count_curr_crystalls;
    int count_curr_video;
    //----
    Mission_Life current_Life_mission;
    /// <summary>
    /// A field stays unassigned when Init finds no incomplete mission in that array.
    /// </summary>
    Mission_Crystall current_Crystall_mission;
    Mission_Video current_Video_mission;
    /// <summary>
    /// 1 is lives, 2 is crystals and 3 is video. It picks which chain Update_Tracker draws and
    /// starts on lives.
    /// </summary>
    private int selection_index = 1;
    //====================
    private void Awake()
    {
        // Assigned in Awake so other scripts can already reach the instance from their Start.
        instance = this;
    }
    //....
    void Start ()
    {
        // The current missions must be chosen here before any Check_CompleteState call, because
        // those calls dereference them.
        Init ();
        //----
        btn_lives.onClick.AddListener (()=> { Select_LivesSlot (); });
        btn_crystalls.onClick.AddListener (()=> { Select_CrystSlot (); });
        btn_videos.onClick.AddListener (()=> { Select_VideoSlot (); });
        // A watched rewarded video advances the video chain.
        Monetization_System.instance.OnRewardFinish += Check_CompleteStateVideo;
    }
    //====================
    public void Check_CompleteStateALL ()
    {
        // Each chain goes through the same steps: refresh its fraction and count, then start its
        // completion coroutine when the fraction is exactly 1.
        current_Life_mission.Check_Progress(ref perc_curr_lives);
        count_curr_lives =  current_Life_mission.Get_LifeCounter();
        // This is an exact float comparison, so a fraction just short of 1 never triggers
        // completion.
        if (perc_curr_lives == 1)
        {StartCoroutine (IE_NewLifeMission());}
        //....
        current_Crystall_mission.Check_Progress(ref perc_curr_crystalls, false);
        count_curr_crystalls = current_Crystall_mission.Get_CrystCounter();
        if (perc_curr_crystalls == 1)
        {StartCoroutine (IE_NewCrystMission());}
        //....
        current_Video_mission.Check_Progress(ref perc_curr_video);
        count_curr_video = current_Video_mission.Get_VideoCounter();
        if (perc_curr_video == 1)
        {StartCoroutine (IE_NewVideoMission());}
        //....
        Update_Tracker ();
    }
    //-----
    public void Check_CompleteStateCrystall ()
    {
        // Same steps as the crystal part of Check_CompleteStateALL, followed by a tracker redraw.
        current_Crystall_mission.Check_Progress(ref perc_curr_crystalls, false);
        count_curr_crystalls = current_Crystall_mission.Get_CrystCounter();
        if (perc_curr_crystalls == 1)
        {StartCoroutine (IE_NewCrystMission());}
        //....
        Update_Tracker ();
    }
    //-----
    public void Check_CompleteStateLives ()
    {
        current_Life_mission.Check_Progress(ref perc_curr_lives);
        count_curr_lives =  current_Life_mission.Get_LifeCounter();
        if (perc_curr_lives == 1)
        {StartCoroutine (IE_NewLifeMission());}
        //....
        Update_Tracker ();
    }
    //-----
    public void Check_CompleteStateVideo ()
    {
        // Runs on every OnRewardFinish. Example: with a target of 5 and 3 videos watched the
        // fraction is 0.6 and the count is 2. A fifth watch gives 1 and starts IE_NewVideoMission.
        current_Video_mission.Check_Progress(ref perc_curr_video);
        count_curr_video = current_Video_mission.Get_VideoCounter();
        if (perc_curr_video == 1)
        {StartCoroutine (IE_NewVideoMission());}
        //....
        Update_Tracker ();
    }
    //-------
    public void Show_PopUp ()
    {
        go_popup.SetActive (true);
        go_button.SetActive (false);
    }
    //------
    public void Hide_PopUp ()
    {
        go_popup.SetActive (false);
        go_button.SetActive (true);
    }
    //====================
    void Init ()
    {
        // The first pass loads saved state and hides every mission, so that only the one chosen in
        // the second pass is visible.
        for (int i = 0; i < arr_MissionLife.Length; i++)
        {
            arr_MissionLife[i].Load_Data();
            arr_MissionLife[i].Set_Disable();
        }
        //....
        for (int i = 0; i < arr_MissionLife.Length; i++)
        {
            // The first incomplete entry becomes current and the search stops there.
            if (!arr_MissionLife[i].is_Complete())
            {
                current_Life_mission = arr_MissionLife[i];
                arr_MissionLife[i].Set_Active ();
                // When the current mission is the last one in its array, the slot button's
                // component is disabled, so clicks no longer select this chain.
                if (i == (arr_MissionLife.Length - 1))
                {
                    btn_lives.enabled = false;
                }
                break;
            }
        }
        //########
        for (int i = 0; i < arr_MissionCrystall.Length; i++)
        {
            arr_MissionCrystall[i].Load_Data();
            arr_MissionCrystall[i].Set_Disable();
        }
        //....
        for (int i = 0; i < arr_MissionCrystall.Length; i++)
        {
            // Same selection as the lives chain, applied to crystals.
            if (!arr_MissionCrystall[i].is_Complete())
            {
                current_Crystall_mission = arr_MissionCrystall[i];
                arr_MissionCrystall[i].Set_Active ();
                if (i == (arr_MissionCrystall.Length - 1))
                {
                    btn_crystalls.enabled = false;
                }
                break;
            }
        }
        //########
        for (int i = 0; i < arr_MissionVideo.Length; i++)
        {
            arr_MissionVideo[i].Load_Data();
            arr_MissionVideo[i].Set_Disable();
        }
        //....
        for (int i = 0; i < arr_MissionVideo.Length; i++)
        {
            if (!arr_MissionVideo[i].is_Complete())
            {
                current_Video_mission = arr_MissionVideo[i];
                arr_MissionVideo[i].Set_Active ();
                if (i == (arr_MissionVideo.Length - 1))
                {
                    btn_videos.enabled = false;
                }
                break;
            }
        }
    }
    //------
    void Select_LivesSlot ()
    {
        // The highlight moves to a fixed y position for each slot. The mask height comes from the
        // stored fraction; for example, 0.5 gives 91.5.
        selection.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0f ,135.9f);
        img_icon.sprite = icon_life;
        rect_mask.sizeDelta = new Vector2(184f, (perc_curr_lives * 183f));
        txt_info.text = count_curr_lives.ToString ();
        selection_index = 1;
        // Invoke looks the method up by name, so renaming Hide_PopUp breaks this only at run time.
        Invoke ("Hide_PopUp", 0.1f);
    }
    //------
    void Select_CrystSlot ()
    {
        selection.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0f ,-130f);
        img_icon.sprite = icon_crystall;
        rect_mask.sizeDelta = new Vector2(184f, (perc_curr_crystalls * 183f));
        txt_info.text = count_curr_crystalls.ToString ();
        selection_index = 2;
        Invoke ("Hide_PopUp", 0.1f);
    }
    //------
    void Select_VideoSlot ()
    {
        selection.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0f ,-382f);
        img_icon.sprite = icon_video;
        rect_mask.sizeDelta = new Vector2(184f, (perc_curr_video * 183f));
        txt_info.text = count_curr_video.ToString ();
        selection_index = 3;
        Invoke ("Hide_PopUp", 0.1f);
    }
    //-----
    private bool Is_LifeComplete ()
    {
        // Counts the complete missions and returns true only when that count equals the array
        // length minus one. For example, with 4 missions, 3 complete gives true and 4 complete
        // gives false.
        int s = 0;
        for (int i = 0; i < arr_MissionLife.Length; i++)
        {
            if (arr_MissionLife[i].is_Complete())
            {s++;}
        }
        // The same rule is repeated for crystals and video below.
        if (s == (arr_MissionLife.Length - 1))
        {return true;}
        else
        {return false;}
    }
    //-----
    private bool Is_CrystallComplete ()
    {
        int s = 0;
        for (int i = 0; i < arr_MissionCrystall.Length; i++)
        {
            if (arr_MissionCrystall[i].is_Complete())
            {s++;}
        }
        if (s == (arr_MissionCrystall.Length - 1))
        {return true;}
        else
        {return false;}
    }
    //-----
    private bool Is_VideoComplete ()
    {
        int s = 0;
        for (int i = 0; i < arr_MissionVideo.Length; i++)
        {
            if (arr_MissionVideo[i].is_Complete())
            {s++;}
        }
        if (s == (arr_MissionVideo.Length - 1))
        {return true;}
        else
        {return false;}
    }
    //-----
    void Update_Tracker ()
    {
        //1 - Life
        if (selection_index == 1)
        {
            // Draws the selected chain's fill and count. When that chain's Is_Complete check
            // holds, the text is emptied and the mask is shrunk to zero instead.
            rect_mask.sizeDelta = new Vector2(184f, (perc_curr_lives * 183f));
            txt_info.text = count_curr_lives.ToString ();
            //----
            if (Is_LifeComplete())
            {
                txt_info.text = "";
                rect_mask.sizeDelta = new Vector2(0f, 0f);
            }
        }
        //2 - Crystall
        else if (selection_index == 2)
        {
            rect_mask.sizeDelta = new Vector2(184f, (perc_curr_crystalls * 183f));
            txt_info.text = count_curr_crystalls.ToString ();
            //----
            if (Is_CrystallComplete())
            {
                txt_info.text = "";
                rect_mask.sizeDelta = new Vector2(0f, 0f);
            }
        }
        //3 - Video
        else if (selection_index == 3)
        {
            rect_mask.sizeDelta = new Vector2(184f, (perc_curr_video * 183f));
            txt_info.text = count_curr_video.ToString ();
            //----
            if (Is_VideoComplete())
            {
                txt_info.text = "";
                rect_mask.sizeDelta = new Vector2(0f, 0f);
            }
        }
    }
    //------
    IEnumerator IE_NewLifeMission ()
    {
        // The raycaster stays off for the whole 6 s sequence (0.5 + 4.5 + 1), so clicks on this
        // canvas, including the slot buttons, are ignored until the next mission is in place.
        g_raycatser.enabled = false;
        //----
        yield return new WaitForSeconds (.5f);
        Show_PopUp ();
        // Complete must run before the search below, so that is_Complete already reports this
        // mission as done and the search skips it.
        current_Life_mission.Complete();
        current_Life_mission.UI_unlock();
        //----
        yield return new WaitForSeconds(4.5f);
        //....
        for (int i = 0; i < arr_MissionLife.Length; i++)
        {
            // Picks the next incomplete mission. If none remains, current_Life_mission still
            // points at the one just completed.
            if (!arr_MissionLife[i].is_Complete())
            {
                current_Life_mission = arr_MissionLife[i];
                arr_MissionLife[i].Set_Active ();
                break;
            }
        }
        current_Life_mission.UI_Start ();
        // The fraction and count are refreshed for the new mission, so the redraw after one second
        // shows its progress rather than the finished mission's.
        current_Life_mission.Check_Progress(ref perc_curr_lives);
        count_curr_lives = current_Life_mission.Get_LifeCounter();
        //----
        yield return new WaitForSeconds(1f);
        Update_Tracker ();
        g_raycatser.enabled = true;
    }
    //------
    IEnumerator IE_NewCrystMission ()
    {
        g_raycatser.enabled = false;
        //----
        yield return new WaitForSeconds (.5f);
        Show_PopUp ();
        // Same timeline as the lives coroutine.
        current_Crystall_mission.Complete();
        current_Crystall_mission.UI_unlock();
        //----
        yield return new WaitForSeconds(4.5f);
        //....
        for (int i = 0; i < arr_MissionCrystall.Length; i++)
        {
            if (!arr_MissionCrystall[i].is_Complete())
            {
                current_Crystall_mission = arr_MissionCrystall[i];
                arr_MissionCrystall[i].Set_Active ();
                break;
            }
        }
        current_Crystall_mission.UI_Start ();
        // Unlike the other chains, this passes true and sets the count to 0 instead of reading it
        // back from the mission.
        current_Crystall_mission.Check_Progress(ref perc_curr_crystalls, true);
        count_curr_crystalls = 0;
        //----
        yield return new WaitForSeconds(1f);
        Update_Tracker ();
        g_raycatser.enabled = true;
    }
    //------
    IEnumerator IE_NewVideoMission ()
    {
        g_raycatser.enabled = false;
        //----
        yield return new WaitForSeconds (.5f);
        Show_PopUp ();
        // Same timeline as the lives coroutine, using the video counter.
        current_Video_mission.Complete();
        current_Video_mission.UI_unlock();
        //----
        yield return new WaitForSeconds(4.5f);
        //....
        for (int i = 0; i < arr_MissionVideo.Length; i++)
        {
            if (!arr_MissionVideo[i].is_Complete())
            {
                current_Video_mission = arr_MissionVideo[i];
                arr_MissionVideo[i].Set_Active ();
                break;
            }
        }
        current_Video_mission.UI_Start ();
        current_Video_mission.Check_Progress(ref perc_curr_video);
        count_curr_video = current_Video_mission.Get_VideoCounter ();
        //----
        yield return new WaitForSeconds(1f);
        Update_Tracker ();
        g_raycatser.enabled = true;
    }
}
