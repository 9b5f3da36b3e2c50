/*
 * Start wires the buttons and the reward-video callback, and Init lays out and labels the sectors.
 * Spin picks target_index and lets Update turn the wheel freely until Stop, one second later,
 * switches Update to an eased run onto the target plus four turns. On arrival Scale_Slot stores
 * the landed price in price_init, current_price, text_current_price and rect_priceCircle. Only
 * after that does OnStop start the coroutines that read those fields, add the percentages and pay
 * out. Reset_All puts the wheel, badges and buttons back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Prize wheel popup. A spin lands on a random sector and enlarges its price circle. Any combo
/// percent and the video-mission bonus are added to that price, the total is paid out one crystal at
/// a time and saved, and then the popup closes.
/// </summary>
public class Wheel_Controller : MonoBehaviour
{
    [Space(10)]
    public GameObject main_gb;

    [Space(10)]
    [SerializeField] Transform[] sector_array;
    [SerializeField] Color[] sector_color_array;
    [SerializeField] Color[] circle_color_array;
    private Text[] sector_text_array;

    float[] angle_errors = {-10, -7, -5, -3,
                               3,  5,  7,  10};


    /// <summary>
    /// Init and Reset_Wheel write price_array[i] into sector i's circle label. Scale_Slot takes the
    /// payout from that label, not from this array.
    /// </summary>
    int[] price_array = new int[]{
                           30, 24, 23, 22, 
                           21, 20, 19, 18, 
                           17, 16, 15, 14, 
                           13, 12, 11, 10};

    int spin_direction = 1;
    /// <summary>
    /// Indexed by combo_count. Show_Video_Offer caps the count at 6, so the top step is 200%.
    /// </summary>
    int[] array_combo_precent = { 0, 20, 50, 70, 100, 150, 200 };

    [Space(10)]
    public AnimationCurve curve_start = null;
    public AnimationCurve curve_end = null;

    [Space(10)]
    [SerializeField] Transform wheel;
    [SerializeField] Text txt_spin;

    [Space(10), Header("_buttons_")]
    [SerializeField] Button btn_spin;
    [SerializeField] Button btn_home;
    [SerializeField] Button btn_video;

    [Space(10), Header("_bonus_")]
    [SerializeField] CanvasGroup cg_bonus;
    [SerializeField] RectTransform rect_bonus;
    [SerializeField] Text text_bonus;

    [Space(10), Header("_combo_")]
    [SerializeField] CanvasGroup cg_combo;
    [SerializeField] RectTransform rect_combo;
    [SerializeField] Text text_combo;

    [SerializeField] CanvasGroup cg_info;
    [SerializeField] Text text_info;

    [Space(10), Header("_crystall_")]
    [SerializeField] RectTransform rect_ui_crystall;
    [SerializeField] Text temp_text;
    [SerializeField] Image img_fade; 

    const int sector_count = 16;

    int     target_index;
    bool    ready;
    bool    _isSpin;
    float[] _sectorsAngles;
    float   _finalAngle;
    float   _startLerpTime;
    float   _endLerpTime;
    float   _endtime;
    bool    stop;
    float   last_angle;
    float   angle;

    int     price_init  = -1;
    int     current_price = -1;

    // ## ## ## ## ## ## ## ##

    public event WheelDelegate OnWheelStop;
    int combo_count = 0;


    void Start()
    {
        Init();

        btn_spin.onClick.AddListener(delegate { Spin(); });
        btn_home.onClick.AddListener(delegate { Home(); });

        btn_video.onClick.AddListener(delegate { Monetization_System.instance.Show_RewardVideo(); });
        Monetization_System.instance.OnRewardFinish += OnVideoFinish;
    }

    void Update()
    {
        if (!_isSpin) return;


        float t;
        // In the free phase the wheel turns by 500 degrees per second times curve_start, evaluated
        // at the seconds since Spin. A curve value of 1 at 60 frames per second gives about 8.3
        // degrees a frame. last_angle keeps the latest z, which Unity reports between 0 and 360,
        // as the start of the eased phase.
        if (!stop)
        {
            _startLerpTime += Time.deltaTime;
            t = _startLerpTime / 1f;
            angle = 500 * Time.deltaTime * curve_start.Evaluate(t);
            wheel.localEulerAngles += new Vector3(0, 0, angle) * spin_direction;
            last_angle = wheel.localEulerAngles.z;
        }
        else
        {
            _endLerpTime += Time.deltaTime;
            t = _endLerpTime / _endtime;
            // Over _endtime seconds the angle moves from last_angle to _finalAngle along
            // curve_end. Mathf.Lerp clamps its parameter, so the exact equality below is reached
            // only once curve_end yields at least 1, and the stop depends on that.
            float curve_time = curve_end.Evaluate(t);
            float angle = Mathf.Lerp(last_angle, _finalAngle, curve_time);
            wheel.localEulerAngles = new Vector3(0, 0, angle * spin_direction);

            if (angle == _finalAngle) // Stop
            {
                _isSpin = false;
                Scale_Slot();
                OnStop();
            }
        }
    }

    void Init()
    {
        // Инициализация секторов и цветов

        sector_text_array = new Text[sector_array.Length];
        // The two color arrays and price_array are indexed by sector, so each needs at least as
        // many entries as sector_array. Each sector needs a child named circle whose first child
        // holds a Text. The rotation uses integer division: with 16 sectors, sector 1 gets 22
        // degrees and sector 3 gets 67.
        for (int i = 0; i < sector_array.Length; i++)
        {
            sector_array[i].localEulerAngles = new Vector3(0, 0, i * 360 / sector_array.Length);
            sector_array[i].GetComponent<Image>().color = sector_color_array[i];
            sector_array[i].Find("circle").GetComponent<Image>().color = circle_color_array[i];

            sector_text_array[i] = sector_array[i].Find("circle").GetChild(0).GetComponent<Text>();
        }

        for (int i = 0; i < sector_array.Length; i++)
        { 
            sector_text_array[i].text = price_array[i].ToString();
        }

        Reset_All();
        combo_count = 0;
    }

    void Reset_Wheel()
    {
        btn_spin.enabled = true;   
        txt_spin.color = Color.white;

        wheel.localEulerAngles = new Vector3(0, 0, 0);
        angle = 0f;
        last_angle = 0f;

        _finalAngle = 0f;
        _startLerpTime = 0f;
        _endLerpTime = 0f;
        _endtime = 0f;

        // Resest slot position and scale

        Vector3 point_b_pos;
        for (int i = 0; i < sector_array.Length; i++)
        {
            // Each circle returns to its sector's point_b at normal scale, which undoes
            // Scale_Slot. Its label goes back to the base price, dropping any bonus added to it.
            point_b_pos = sector_array[i].Find("point_b").localPosition;
            sector_array[i].Find("circle").localPosition = point_b_pos;
            sector_array[i].Find("circle").localScale = Vector3.one;

            sector_text_array[i].text = price_array[i].ToString();
        }

        img_fade.enabled = false;
    }

    void Scale_Slot()
    {
        Vector3 _to_OrgPos = sector_array[target_index].Find("point_a").position;
        Transform circle = sector_array[target_index].Find("circle");

        circle.DOMove(_to_OrgPos, 0.6f).SetEase(Ease.OutQuint);
        circle.DOScale(1.71f, 0.6f).SetEase(Ease.OutQuint);

        text_current_price = circle.GetChild(0).GetComponent<Text>();
        rect_priceCircle = circle.GetComponent<RectTransform>();

        // If the label is not a whole number, TryParse leaves money at 0 and the payout starts
        // from nothing.
        int money = 0;
        int.TryParse(text_current_price.text, out money);

        price_init = money;
        current_price = price_init;
    }

    public void Spin()
    {
        _startLerpTime = 0f;
        _endLerpTime = 0f;

        // Each landing angle is close to the negated rotation Init gives that sector. Sector 3
        // sits at 67 degrees, so turning the wheel to -67 brings it to where sector 0 started.
        _sectorsAngles = new float[] {                    0f, -22f, -45f, -67f, -90f, -112f, -135f, -157f,
                                               -180f, -202f, -225f, -247f, -269f, -291f, -314f, -336f };
        target_index = UnityEngine.Random.Range(0, _sectorsAngles.Length);
        float angle = _sectorsAngles[target_index];

        _finalAngle = angle;
        _isSpin = true;
        stop = false;

        txt_spin.DOFade(0, 0.5f).SetEase(Ease.OutQuint);
        // Disabling the button blocks another spin until Reset_Wheel enables it again. Stop is
        // invoked by name one second later and ends the free phase.
        btn_spin.enabled = false;
        Invoke("Stop", 1f);
    }

    void Stop()
    {
        stop = true;
        // Four extra turns make the eased phase travel forward. For target 3, _finalAngle becomes
        // -67 + 1440 = 1373, which rests at 293 degrees, the same pose as -67.
        int cycles = 4;
        _endtime = 5f;
        _finalAngle += 360 * cycles;
    }

    void OnStop()
    {
        if (OnWheelStop != null)
        {
            OnWheelStop();
        }

        img_fade.enabled = true;
        img_fade.color = new Color(1, 1, 1, 0);
        img_fade.DOFade(1, 0.5f).SetEase(Ease.OutCirc);

        if (Local_Settings.instance.Get_Video_Bonus_Percent() != 0)
        {
            StartCoroutine(IE_Calc_Bonus(0.5f));
        }

        // The payout waits 1.5 seconds, or 2 with a combo, and its loop starts 0.5 seconds later.
        // The bonus is added at 0.85 seconds and the combo at 1 second, so both are in
        // current_price before the first crystal.
        float add_time = 0.5f;
        if (combo_count != 0)
        {
            StartCoroutine(IE_Calc_Combo(0.5f));
            add_time += 0.5f;
        }

        StartCoroutine(Increment_Crystall(1 + add_time));
    }

    void Reset_Bonus()
    {
        text_bonus.text = Local_Settings.instance.Get_Video_Bonus_Percent() + "%";

        rect_bonus.localEulerAngles = Vector3.zero;
        rect_bonus.localPosition = new Vector3(-1100, 482, 0);
        rect_bonus.DOLocalMoveX(-409, 0.5f).SetEase(Ease.OutCubic);
        cg_bonus.alpha = 1;
    }

    IEnumerator IE_Calc_Bonus(float d)
    {
        yield return new WaitForSeconds(d);

        int percent = Local_Settings.instance.Get_Video_Bonus_Percent();
        // Percentages apply to price_init, not to the running total, so bonus and combo do not
        // compound; each is rounded up. A price of 17 with a 20% bonus adds ceil(3.4) = 4.
        float current_price_percent = (float)price_init * (float)percent / 100f;
        int price_int_percent = Mathf.CeilToInt(current_price_percent);

        rect_bonus.DOMove(rect_priceCircle.position, 0.5f).SetEase(Ease.OutCubic);
        cg_bonus.DOFade(0, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.35f);
        current_price += price_int_percent;
        text_current_price.text = current_price.ToString();
        text_current_price.rectTransform.DOScale(2.5f, 0.3f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.3f);
        text_current_price.rectTransform.DOScale(2.11f, 0.3f).SetEase(Ease.OutCubic);
    }

    void Reset_Combo()
    {
        text_combo.text = array_combo_precent[combo_count].ToString() + "%";

        rect_combo.localEulerAngles = Vector3.zero;
        rect_combo.localPosition = new Vector3(1100, 482, 0);
        rect_combo.DOLocalMoveX(409, 0.5f).SetEase(Ease.OutCubic);
        cg_combo.alpha = 1;

        if (combo_count == 0) cg_combo.alpha = 0;
    }

    IEnumerator IE_Calc_Combo(float d)
    {
        yield return new WaitForSeconds(d);

        int percent = array_combo_precent[combo_count];
        // With a price of 17 and combo_count 2 (50%), ceil(8.5) = 9 is added. Together with a
        // 4-crystal bonus the wheel pays 30.
        float current_price_percent = (float)price_init * (float)percent / 100f;
        int price_int_percent = Mathf.CeilToInt(current_price_percent);

        rect_combo.DOMove(rect_priceCircle.position, 0.5f).SetEase(Ease.OutCubic);
        cg_combo.DOFade(0, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.5f);
        current_price += price_int_percent;
        text_current_price.text = current_price.ToString();
        text_current_price.rectTransform.DOScale(2.5f, 0.3f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.3f);
        text_current_price.rectTransform.DOScale(2.11f, 0.3f).SetEase(Ease.OutCubic);
    }

    IEnumerator Increment_Crystall(float d)
    {
        yield return new WaitForSeconds(d);
        rect_ui_crystall.DOLocalMoveY(650, 0.5f).SetEase(Ease.OutCubic);
        rect_ui_crystall.DOScale(1.5f, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.5f);

        // Crystals are added one at a time, 0.07 seconds apart, so 30 take about 2.1 seconds. The
        // total is saved once after the loop, and the popup closes one second after the counter
        // moves back.
        for (int i = 0; i < current_price; i++)
        {
            Game_Manager.instance.Increment_Crystall(1);
            yield return new WaitForSeconds(0.07f);
        }
        Local_Settings.instance.Save_Crystalls(Game_Manager.instance.Get_CrystallCount());

        rect_ui_crystall.DOLocalMoveY(696.4f, 0.3f).SetEase(Ease.OutCubic);
        rect_ui_crystall.DOScale(1f, 0.3f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(1f);
        Home();
    }

    void Show_Video_Offer()
    {
        btn_video.GetComponent<RectTransform>().DOScale(1f, 0.5f).SetEase(Ease.OutCubic);
        cg_info.DOFade(1, 0.5f).SetEase(Ease.OutCubic);

        // Each call raises the combo one step: the first call shows +20%, and the sixth and later
        // calls show +200%.
        combo_count++;
        if (combo_count > array_combo_precent.Length - 1)
        {
            combo_count = array_combo_precent.Length - 1;
        }

        text_info.text = "+" + array_combo_precent[combo_count].ToString() + "%";
    }

    void Hide_Video_Offer()
    {
        btn_video.GetComponent<RectTransform>().DOScale(0, 0.5f).SetEase(Ease.OutCubic);
        cg_info.DOFade(0, 0.5f).SetEase(Ease.OutCubic);
    }

    void Show_Home_Btn()
    {
        btn_home.GetComponent<RectTransform>().DOScale(1f, 0.5f).SetEase(Ease.OutCubic);
    }

    void Hide_Home_Bnt()
    {
        btn_home.GetComponent<RectTransform>().DOScale(0, 0.5f).SetEase(Ease.OutCubic);
    }

    // ## ## ## ## 

    void OnVideoFinish()
    {
        // Reset_All leaves combo_count as it is, so a nonzero combo is shown by Reset_Combo and
        // added at the next stop. Only Home sets the count back to 0.
        Reset_All();
    }

    void Fade_In_Wheel()
    {
        btn_spin.enabled = false;
    }

    void Home()
    {
        combo_count = 0;
        UI_Controller.instance.Close_WHEEL_PP();
    }

    public delegate void WheelDelegate();

    public void Reset_All()
    {
        Reset_Wheel();
        Reset_Bonus();
        Reset_Combo();

        Hide_Home_Bnt();        
        Hide_Video_Offer();
    }


    // **** **** *** *** **

    Text text_current_price;
    /// <summary>
    /// Both fields, together with text_current_price, are set by Scale_Slot from the landed circle.
    /// The bonus and combo coroutines use them.
    /// </summary>
    RectTransform rect_priceCircle;
}
