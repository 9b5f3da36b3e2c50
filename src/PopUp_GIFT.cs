/*
 * Runs a gift-box opening that pays out crystals. Start wires the open button to OPEN, which
 * disables the button and starts the IE_OPEN coroutine. _Reset must run before each showing to put
 * the box, button and flash image back. IE_OPEN plays the box animation, covers the box-to-diamond
 * swap with a white flash, adds crystals one at a time, saves the new total and then asks
 * UI_Controller to close the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopUp_GIFT : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    [Space(15f)]
    [SerializeField] private Button btn_open;

    [SerializeField] private Animation gift_box_anim;
    [SerializeField] private Animation crystall_anim;

    [SerializeField] private ParticleSystem p_sys_back;
    [SerializeField] private ParticleSystem p_sys_diamond;

    [SerializeField] private GameObject box;
    [SerializeField] private GameObject diamond;

    [SerializeField] private Image white_img;

    [Space(10f)]
    [SerializeField] private RectTransform rect_ui_crystall;

    //===============================
    private void Start()
    {
        btn_open.onClick.AddListener(() => { OPEN(); });
    }

    /// <summary>
    /// Restores the unopened state before each showing, because OPEN hides the box, shrinks and
    /// disables the button and leaves the diamond active.
    /// </summary>
    public void _Reset()
    {
        box.SetActive(true);
        gift_box_anim.Play("gift_box_idle");
        diamond.SetActive(false);
        p_sys_back.Play();

        btn_open.transform.localScale = Vector3.one;
        btn_open.enabled = true;

        white_img.enabled = false;
        white_img.color = new Color(1f, 1f, 1f, 0f);

        Camera_Controller.instance.ToPopUpView();
    }

    //===============================================
    private void OPEN()
    {
        // One open a showing: a second tap would pay the reward twice.
        btn_open.enabled = false;
        StartCoroutine(IE_OPEN());
    }

    /// <summary>
    /// Timeline from the tap: blow animation at 0 s, flash at 1.15 s, swap at 1.25 s, payout from
    /// 1.45 s, and close 2 s after the last crystal.
    /// </summary>
    IEnumerator IE_OPEN()
    {
        gift_box_anim.Play("gift_box_blow");
        btn_open.transform.DOScale(0f, 0.3f).SetEase(Ease.OutQuint);

        yield return new WaitForSeconds(1.15f);

        white_img.enabled = true;
        white_img.DOFade(1f, 0.1f).SetEase(Ease.OutQuint).OnComplete(() => {
            white_img.DOFade(0f, 0.3f).SetEase(Ease.OutQuint).OnComplete(() => {
                white_img.enabled = false;
            }); 
        });

        yield return new WaitForSeconds(0.1f);

        // The flash reaches full white 0.1 s after it starts, which is when this swap happens.
        box.SetActive(false);
        p_sys_diamond.Play();
        diamond.SetActive(true);
        crystall_anim.Play("gift_diamond_start");

        yield return new WaitForSeconds(0.2f);

        // Reward size by play count is 40 on the first play, 30 on the fifth and 20 otherwise;
        // multiples of ten also give 20.
        int count = 20;
        int playcount = Local_Settings.instance.Get_PlayCount();

        if (playcount == 1)
        {
            count = 40;

        }
        else if (playcount == 5)
        {
            count = 30;
        }
        else if (playcount % 10 == 0 && playcount > 0)
        {
            count = 20;
        }

        // One crystal and one sound every 0.07 s, so 20 crystals take 1.4 s and 40 take 2.8 s.
        for (int a = 0; a < count; a++)
        {
            Game_Manager.instance.Increment_Crystall(1);
            Audio_Manager.instance._Play(1, 0f);

            yield return new WaitForSeconds(0.07f);
        }

        // Saved once after the loop, from Game_Manager's running total.
        Local_Settings.instance.Save_Crystalls(Game_Manager.instance.Get_CrystallCount());

        yield return new WaitForSeconds(2f);
        UI_Controller.instance.Close_GIFT_PP();
    }
}
