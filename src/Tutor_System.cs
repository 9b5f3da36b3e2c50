/*
 * Shows and hides a tutorial overlay made of three sprite children and a text mesh. While the
 * ready flag is set, Update moves the overlay along z to follow the player. Awake hides it at
 * once. Show and Hide set the flag and fade everything in or out. Set_Tutor_State changes only the
 * flag, so it can start or stop the following without any fade.
 */
using UnityEngine;

using DG.Tweening;

public class Tutor_System : MonoBehaviour
{
    public static Tutor_System instance;



    [SerializeField] private GameObject go_Tutor;
    [SerializeField] private Transform trans_Tutor;
    [SerializeField] private TextMesh tmesh_Tutor;

    private bool ready = false;



    private void Awake()
    {
        instance = this;

        Hide();
    }



    private void Update()
    {
        if (!ready)
            return;

        // Only z follows Player.instance, which must exist whenever ready is true. x and y stay as
        // they were.
        trans_Tutor.position = new Vector3(trans_Tutor.position.x, trans_Tutor.position.y, Player.instance.Get_Pos().z);
    }



    public void Show()
    {
        ready = true;

        go_Tutor.SetActive(true);

        trans_Tutor.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1f, 0.5f);
        trans_Tutor.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1f, 0.5f);
        trans_Tutor.GetChild(2).GetComponent<SpriteRenderer>().DOFade(1      , 0.5f);
        // The text fades to white at half opacity, not full opacity like the sprites.
        DOTween.To(() => tmesh_Tutor.color, x => tmesh_Tutor.color = x, new Color(1f ,1 ,1, 0.5f), 0.5f);

    }

    public void Hide()
    {
        ready = false;

        // The object is deactivated before the 0.2 s fades start, not after them.
        go_Tutor.SetActive(false);

        trans_Tutor.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
        trans_Tutor.GetChild(1).GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
        trans_Tutor.GetChild(2).GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
        DOTween.To(() => tmesh_Tutor.color, x => tmesh_Tutor.color = x, new Color(1f, 1, 1, 0f), 0.2f);
    }



    public void Set_Tutor_State(bool b) {
        ready = b;
    }
}
