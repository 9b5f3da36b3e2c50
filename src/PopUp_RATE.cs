/*
 * Rating popup: OK hands off to Monetization_System.Rate, and close asks UI_Controller to dismiss
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_RATE : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    [Space(15f)]
    [SerializeField] private Button btn_close;
    [SerializeField] private Button btn_ok;

    //===============================
    private void Start()
    {
        btn_close.onClick.AddListener(() => { Close(); });
        btn_ok.onClick.AddListener(() => { Rate(); });

    }

    public void _Reset()
    {
        
    }

    /// <summary>
    /// Rating leaves the popup open; only Close dismisses it.
    /// </summary>
    private void Rate()
    {
        Monetization_System.instance.Rate();
    }

    private void Close()
    {
        UI_Controller.instance.Close_RATE_PP();
    }
}
