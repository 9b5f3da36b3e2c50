/*
 * Settings panel for sound, vibration and a privacy policy link. Audio_Manager and
 * Vibro_Controller hold the actual states. This panel only flips them and keeps each button's icon
 * sprite in step with them, and _Reset reads both states again on every showing. Close goes
 * through UI_Controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_SETTINGS : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    [Space(10f)]
    [SerializeField] private Button btn_close;
    [SerializeField] private Button btnSound;
    [SerializeField] private Button btnVibro;
    [SerializeField] private Button btnPolicy;

    [Space(10f)]
    [SerializeField] private Sprite sp_AudioEn;
    [SerializeField] private Sprite sp_AudioDis;

    [SerializeField] private Sprite sp_VibroEn;
    [SerializeField] private Sprite sp_VibroDis;

    //===============================
    private void Start()
    {
        btn_close.onClick.AddListener(() => { Close(); });
        btnSound.onClick.AddListener(() => { Switch_Audio(); });
        btnVibro.onClick.AddListener(() => { Switch_Vibro(); });

        // Opens a fixed privacy policy page through OpenURL.
        btnPolicy.onClick.AddListener(() => {Application.OpenURL("http://gamestudio.example/privacy_policy/spinup_privacy_policy.html");});
    }

    /// <summary>
    /// Syncs icons with the current mute and vibration states each time the panel opens, since they
    /// may have changed while it was hidden.
    /// </summary>
    public void _Reset()
    {
        if(!Audio_Manager.instance.Is_Muted())
        {
            // Each icon lookup expects the button's first child to contain a child named icon that
            // has an Image; if Find returns null, the GetComponent call throws.
            btnSound.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_AudioEn;
        } else {
            btnSound.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_AudioDis;
        }

        if (Vibro_Controller.instance.Is_On())
        {
            btnVibro.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_VibroEn;
        }
        else
        {
            btnVibro.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_VibroDis;
        }
    }

    private void Close()
    {
        UI_Controller.instance.Close_SETTINGS_PP();
    }

    /// <summary>
    /// Reads the mute state once and sets the icon in the same branch, so the sprite shows the
    /// state just applied.
    /// </summary>
    private void Switch_Audio()
    {
        if(Audio_Manager.instance.Is_Muted())
        {
            Audio_Manager.instance.Mute(false);
            btnSound.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_AudioEn;
        } else
        {
            Audio_Manager.instance.Mute(true);
            btnSound.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_AudioDis;
        }
    }

    private void Switch_Vibro()
    {
        // Toggles first and reads Is_On afterwards, so the icon reflects the new state.
        Vibro_Controller.instance.Switch();
        if (Vibro_Controller.instance.Is_On())
        {
            btnVibro.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_VibroEn;
        }
        else
        {
            btnVibro.transform.GetChild(0).Find("icon").GetComponent<Image>().sprite = sp_VibroDis;
        }
    }
}
