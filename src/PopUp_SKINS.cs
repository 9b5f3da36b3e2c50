/*
 * Unlock-box popup that spins a box and grants a random skin, sticker or texture. With no Start,
 * _Reset restores the box pose and flash image, switches the camera and starts IE_SPIN, so every
 * call begins a new spin. IE_SPIN animates the box and picks the reward type. UI_Controller
 * chooses the exact item, and its prefab shows inside the box for 2.7 s. The coroutine then
 * records the unlock, charges 100 crystals and closes the popup through UI_Controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopUp_SKINS : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    [Space(15f)]
    [SerializeField] private Button btn_spin;

    [SerializeField] private Animation gift_box_anim;

    [SerializeField] private ParticleSystem p_sys_back;
    [SerializeField] private ParticleSystem p_sys_blow;

    [SerializeField] private Transform box_tr;
    [SerializeField] private Image white_img;

    [Space(10f)]
    [SerializeField] private GameObject[] array_skins_pref;
    [SerializeField] private GameObject[] array_colors_pref;
    [SerializeField] private GameObject[] array_textures_pref;
    [SerializeField] private GameObject[] array_stickers_pref;

    //===============================

    public void _Reset()
    {
        // Zeroed because IE_SPIN moves and rotates this child relative to where it starts.
        box_tr.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
        box_tr.GetChild(0).localEulerAngles = new Vector3(0f, 0f, 0f);
        // This grandchild is hidden when the reward appears, so it is shown again here.
        box_tr.GetChild(0).GetChild(0).gameObject.SetActive(true);

        p_sys_back.Play();

        white_img.enabled = false;
        white_img.color = new Color(1f, 1f, 1f, 0f);

        Camera_Controller.instance.ToPopUpView();

        StartCoroutine(IE_SPIN());
    }

    IEnumerator IE_SPIN()
    {
        yield return new WaitForSeconds(1f);

        box_tr.GetChild(0).DOLocalMoveY(0.4f, 1f).SetEase(Ease.OutCubic);
        // The rotation adds 700 and then 740 degrees, 1440 in all, which is exactly four turns, so
        // the box stops at the yaw it started from while it rises 0.4 and drops back.
        box_tr.GetChild(0).DOLocalRotate(new Vector3(0f, 700f, 0f), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.InCubic).OnComplete(() => 
        {
            box_tr.GetChild(0).DOLocalRotate(new Vector3(0f, 740f, 0f), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic);
            box_tr.GetChild(0).DOLocalMoveY(0f, 1f).SetEase(Ease.OutCubic);
        });

        yield return new WaitForSeconds(1f);

        p_sys_blow.Play();

        white_img.enabled = true;
        white_img.DOFade(1f, 0.1f).SetEase(Ease.OutQuint).OnComplete(() => {
            white_img.DOFade(0f, 0.3f).SetEase(Ease.OutQuint).OnComplete(() => {
                white_img.enabled = false;
            });
        });

        int type = 0;

        // Weighted pick: three of seven slots give a skin (type 0), two give a sticker (1) and two
        // give a texture (2).
        int[] array = new int[] { 0, 0, 0, 1, 1, 2, 2 };
        type = array[UnityEngine.Random.Range(0, array.Length)];

        int unlockcount = Local_Settings.instance.Get_Unlock_Item_Count();

        // The first three unlocks override the random pick, with count 0 giving a skin, 1 a
        // sticker and 2 a texture; from 3 on, the weighted pick stands.
        switch(unlockcount)
        {
            case 0: 
                type = 0;
                break;
            case 1:
                type = 1;
                break;
            case 2:
                type = 2;
                break;
        }

        // Each Random_*_Unlock call must set index to a valid slot of the matching prefab array;
        // if index stays at -1, the lookup throws.
        int index = -1;

        switch(type)
        {
            case 0: //skin
                UI_Controller.instance.Random_Skin_Unlock(ref index);

                box_tr.GetChild(0).GetChild(0).gameObject.SetActive(false);

                GameObject g = Instantiate(array_skins_pref[index], box_tr.GetChild(0));
                // Made kinematic so physics does not pull the skin away from the spinning box it
                // is parented to.
                g.GetComponent<Rigidbody>().isKinematic = true;

                g.transform.localPosition = new Vector3(0f, -0.3f, 0f);
                g.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                g.transform.localScale = Vector3.one;

                Destroy(g, 2.7f);

                break;

            case 1: //sticker
                UI_Controller.instance.Random_Sticker_Unlock(ref index);

                box_tr.GetChild(0).GetChild(0).gameObject.SetActive(false);

                GameObject g1 = Instantiate(array_stickers_pref[index], box_tr.GetChild(0));

                g1.transform.localPosition = new Vector3(0f, 0.7f, 0f);
                g1.transform.localEulerAngles = new Vector3(0f, -130f, 0f);
                g1.transform.localScale = Vector3.one;

                Destroy(g1, 2.7f);

                break;

            case 2: //texture
                UI_Controller.instance.Random_Texture_Unlock(ref index);

                box_tr.GetChild(0).GetChild(0).gameObject.SetActive(false);

                GameObject g2 = Instantiate(array_textures_pref[index], box_tr.GetChild(0));

                g2.transform.localPosition = new Vector3(0f, 0.7f, 0f);
                g2.transform.localEulerAngles = new Vector3(0f, -130f, 0f);
                g2.transform.localScale = Vector3.one;

                Destroy(g2, 2.7f);

                break;
        }

        // Counted after the reward so that the forced order in the switch above moves on for the
        // next spin.
        Local_Settings.instance.Increment_Unlock_Count();

        Game_Manager.instance.Decrement_Crystall(100);

        yield return new WaitForSeconds(1.5f);
        UI_Controller.instance.Close_UNLOCK_PP();
    }
}
