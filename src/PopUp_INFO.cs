/*
 * Info panel whose buttons either hide it or send the player somewhere external. Start maps two
 * close buttons to Close and five link buttons to Links, each with its own fixed key. Close
 * deactivates main_gb directly instead of going through UI_Controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_INFO : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    [Space(15f)]
    [SerializeField] private Button btn_close;
    [SerializeField] private Button btn_closeAlt;

    [SerializeField] private Button btn_helix;

    [SerializeField] private Button btn_fb;
    [SerializeField] private Button btn_tw;
    [SerializeField] private Button btn_inst;
    [SerializeField] private Button btn_web;

    //===============================
    private void Start()
    {
        // Both close buttons share one handler, so either one hides the panel the same way.
        btn_close.onClick.AddListener(() => { Close(); });
        btn_closeAlt.onClick.AddListener(() => { Close(); });

        btn_helix.onClick.AddListener(() => { Links("helix"); });

        btn_fb.onClick.AddListener(() => { Links("fb"); });
        btn_tw.onClick.AddListener(() => { Links("tw"); });
        btn_inst.onClick.AddListener(() => { Links("inst"); });
        btn_web.onClick.AddListener(() => { Links("web"); });
    }

    public void _Reset()
    {
        
    }

    private void Close()
    {
        main_gb.SetActive(false);
    }

    /// <summary>
    /// Two keys open fixed web pages and three hand off to Monetization_System; a key that matches
    /// no case does nothing.
    /// </summary>
    private void Links(string str)
    {
        switch (str)
        {
            case "helix":
                Application.OpenURL("http://gamestudio.example/helix");
                break;

            case "fb":
                Monetization_System.instance.TO_FB_Jalrotra();
                break;

            case "tw":
                Monetization_System.instance.TO_TW_Jalrotra();
                break;

            case "inst":
                Monetization_System.instance.TO_INSTAGRAM_Jalrotra();
                break;

            case "web":
                Application.OpenURL("http://gamestudio.example/");
                break;
        }
    }
}
