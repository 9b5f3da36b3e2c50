/*
 * No-ads purchase popup: Start forwards buy and restore taps to Monetization_System and close taps
 * to UI_Controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_NOADS : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    [Space(15f)]
    [SerializeField] private Animation anim;

    [SerializeField] private Button btn_close;
    [SerializeField] private Button btnBuy;
    [SerializeField] private Button btnRestore;

    [SerializeField] private Text txtPrice;

    //===============================
    private void Start()
    {
        btn_close.onClick.AddListener(() => { Close(); });
        btnBuy.onClick.AddListener(() => { Monetization_System.instance.Purchase(); });
        btnRestore.onClick.AddListener(() => { Monetization_System.instance.Restore(); });
    }

    /// <summary>
    /// Runs on each showing, so the intro animation replays and the price label is fetched again
    /// from Monetization_System rather than set once.
    /// </summary>
    public void _Reset()
    {
        anim.Play();

        txtPrice.text = Monetization_System.instance.GetPriceNoAds();
    }

    private void Close()
    {
        UI_Controller.instance.Close_NOADS_PP();
    }
}
