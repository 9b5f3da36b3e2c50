/*
 * Share panel that previews the current screenshot and plays a timed highlight. The highlight
 * enlarges the share button and flashes the diamond images one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Share_UI : MonoBehaviour
{
    [Space(10)]
    [SerializeField] RectTransform rect_Social_Share;
    [SerializeField] Image[] img_array_diamond;

    [Space(10)]
    [SerializeField] RawImage share_MiniScreenShot; 

    public void UpdateMiniScreen()
    {
        Texture2D sst = ScreenShoter.instance.Get_Texture();
        // The UV rect below spans x from -0.2 to 1.2. With Clamp, this squeezes the whole
        // screenshot into the middle 1/1.4 of the image and stretches its edge pixels over both
        // sides instead of repeating the picture.
        sst.wrapMode = TextureWrapMode.Clamp;
        share_MiniScreenShot.texture = sst;

        share_MiniScreenShot.uvRect = new Rect(-0.2f, 0, 1.4f, 1);
    }

    public void HighLight(float delay = 1f)
    {
        StartCoroutine(IE_HighLight(delay));
    }

    IEnumerator IE_HighLight(float delay)
    {
        // The full run takes delay + 0.5 + 0.2 per diamond + 0.5 seconds. With 5 diamonds and the
        // default delay, the fade-out and return tweens start after 3 seconds.
        yield return new WaitForSeconds(delay);

        rect_Social_Share.DOLocalMove(new Vector3(30, -43, 0), 0.5f).SetEase(Ease.OutCubic);
        rect_Social_Share.DOScale(2f, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < img_array_diamond.Length; i++)
        {
            img_array_diamond[i].DOFade(1f, 0.3f).SetEase(Ease.OutCubic);
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < img_array_diamond.Length; i++)
        {
            img_array_diamond[i].DOFade(0f, 0.3f).SetEase(Ease.OutCubic);
        }

        rect_Social_Share.DOLocalMove(new Vector3(107, -113, 0), 0.5f).SetEase(Ease.OutCubic);
        rect_Social_Share.DOScale(1, 0.5f).SetEase(Ease.OutCubic);
    }
}
