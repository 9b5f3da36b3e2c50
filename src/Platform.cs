/*
 * Drives one platform tile. Awake finds the children "m_head", "m_body" and "collider" by name and
 * throws if they are missing. The Move methods tween the tile's height and its material colour
 * towards the colours given to Set_Color. Until Set_Color runs, both target colours are the
 * default Color. Because each renderer's .material is accessed, every tile edits its own copy of
 * the material.
 */
using UnityEngine;

using DG.Tweening;

public class platform : MonoBehaviour
{
    [SerializeField]private bool down = false;

    private Transform trans;

    private Renderer mRend_Head;
    private Renderer mRend_Body;
    private Collider coll;
    private Color normal_color;
    private Color down_color;



    void Awake()
    {
        trans = transform;

        mRend_Head = transform.Find("m_head").GetComponent<MeshRenderer>();
        mRend_Body = transform.Find("m_body").GetComponent<MeshRenderer>();
        coll = transform.Find("collider").GetComponent<Collider>();
    }



    void Start()
    {
        trans.localPosition = new Vector3(0f, trans.localPosition.y, trans.localPosition.z);
    }



    public void Move_Down(float y,float t) {
        // The flag is set at once, so Is_Down reports the requested state even while the tween is
        // still running.
        down = true;

        mRend_Head.material.DOColor(down_color, "_Color", t).SetEase(Ease.OutExpo);
        mRend_Body.material.DOColor(down_color, "_Color", t).SetEase(Ease.OutExpo);
        trans.DOLocalMoveY(y, t, false).SetEase(Ease.OutExpo);
    }

    public void Move_DownShaking(float y,float t) {
        down = true;

        // Shakes in x and z for one second, while the drop is delayed by that second; the colour
        // starts changing at once.
        trans.DOShakePosition(1f, new Vector3(0.2f, 0f, 0.2f), 100, 90f, false);
        mRend_Head.material.DOColor(down_color, "_Color", t).SetEase(Ease.OutExpo);
        mRend_Body.material.DOColor(down_color, "_Color", t).SetEase(Ease.OutExpo);
        trans.DOLocalMoveY(y, t, false).SetEase(Ease.OutExpo).SetDelay(1f);
    }

    public void Move_Up(float y,float t) {
        down = false;

        mRend_Head.material.DOColor(normal_color, "_Color", t).SetEase(Ease.OutExpo);
        mRend_Body.material.DOColor(normal_color, "_Color", t).SetEase(Ease.OutExpo);
        // When the rise finishes, x is snapped back to 0, matching what Start does.
        trans.DOLocalMoveY(y, t, false).SetEase(Ease.OutExpo).OnComplete(() => {
            trans.localPosition = new Vector3(0f, trans.localPosition.y, trans.localPosition.z);
        });
    }

    public bool Is_Down() { return down; }

    public void Set_Color(Color c_normal,Color c_down) {
        normal_color = c_normal;
        down_color = c_down;

        mRend_Head.material.SetColor("_Color", c_normal);
        mRend_Body.material.SetColor("_Color", c_normal);
    }

    public void Set_Texture(Texture texture) {
        mRend_Head.material.SetTexture("_MainTex", texture);
        mRend_Body.material.SetTexture("_MainTex", texture);
    }

    /// <summary>
    /// Passing true puts both renderers on layer 0, and passing false puts them on layer 8.
    /// </summary>
    public void Set_Dirty(bool d) {

        if (d)
        {
            mRend_Head.gameObject.layer = 0;
            mRend_Body.gameObject.layer = 0;
        }
        else
        {
            mRend_Head.gameObject.layer = 8;
            mRend_Body.gameObject.layer = 8;
        }
    }
}
