using UnityEngine;

using DG.Tweening;

/// <summary>
/// Pops a menu button in and out (the no-ads button).
/// </summary>
public class UI_Spoil_Effect : MonoBehaviour
{
    public void Show()
    {
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);
    }

    public void Hide()
    {
        transform.DOScale(0f, 0.2f).SetEase(Ease.InBack);
    }
}
