using UnityEngine;

using DG.Tweening;

/// <summary>
/// The camera rig follows the current step; its child camera moves between the menu, game,
/// game-over and popup views. The rig yaws +40 or -40 degrees by its angle index.
/// </summary>
public class Camera_Controller : MonoBehaviour
{
    public static Camera_Controller instance;



    [SerializeField] private Transform trans_Camera;

    [SerializeField] private float menu_Y = -1.7f;
    [SerializeField] private float angle = 40f;

    [SerializeField] private Vector3 view_Game = new Vector3(0f, 9f, -12f);
    [SerializeField] private Vector3 view_GameOver = new Vector3(0f, 6f, -9f);
    [SerializeField] private Vector3 view_PopUp = new Vector3(0f, 4f, -7f);

    private int angleIndex;



    void Awake()
    {
        instance = this;
    }



    public void Move(Vector3 v, float t)
    {
        transform.DOMove(v, t).SetEase(Ease.OutCubic);
    }

    public void Move_Y(float y, float t)
    {
        transform.DOMoveY(y, t).SetEase(Ease.OutCubic);
    }

    public void Shake(float strength, int vibrato)
    {
        trans_Camera.DOShakePosition(0.3f, Vector3.one * strength, vibrato);
    }

    /// <summary>
    /// Turns to the next of count angles (two: +angle and -angle).
    /// </summary>
    public void Set_Angle(int count)
    {
        angleIndex = (angleIndex + 1) % count;

        transform.DOLocalRotate(new Vector3(0f, (angleIndex == 0) ? angle : -angle, 0f), 1f).SetEase(Ease.OutCubic);
    }

    public int Get_AngleIndex()
    {
        return angleIndex;
    }



    public void ToMenuView(float distance, float t)
    {
        transform.DOMove(new Vector3(0f, menu_Y, -5f), t).SetEase(Ease.OutCubic);
        trans_Camera.DOLocalMove(new Vector3(0f, 0f, -distance), t).SetEase(Ease.OutCubic);
    }

    public void ToGameView(float t)
    {
        transform.DOMove(new Vector3(0f, 0f, -5f), t).SetEase(Ease.OutCubic);
        trans_Camera.DOLocalMove(view_Game, t).SetEase(Ease.OutCubic);
    }

    public void ToGameOverView()
    {
        trans_Camera.DOLocalMove(view_GameOver, 0.5f).SetEase(Ease.OutCubic);
    }

    public void ToPopUpView()
    {
        trans_Camera.DOLocalMove(view_PopUp, 0.5f).SetEase(Ease.OutCubic);
    }
}
