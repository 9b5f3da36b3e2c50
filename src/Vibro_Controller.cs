/*
 * Stores the vibration on/off setting in PlayerPrefs under "settings.vibro". Awake writes 1 if the
 * key is missing, Start loads it, and a pause writes the current state back. Changes made with the
 * Switch methods are saved only at the next pause. All three vibrate methods call the same
 * Handheld.Vibrate when the setting is on.
 */
using UnityEngine;

public class Vibro_Controller : MonoBehaviour
{
    public static Vibro_Controller instance;

    public delegate void VibroDelegate(bool enabled);
    public event VibroDelegate OnVibroUpdate;
    private bool vibrate = false;



    void Awake()
    {
        instance = this;

        if (!PlayerPrefs.HasKey("settings.vibro"))
            PlayerPrefs.SetInt("settings.vibro", 1);
    }



    void Start()
    {
        Load();
    }



    private void OnApplicationPause(bool pause)
    {
        if (pause)
            PlayerPrefs.SetInt("settings.vibro", (vibrate) ? 1 : 0);
    }



    public void Vibrate_Soft()
    {
        if(vibrate)
        {Handheld.Vibrate();}
    }



    public void Vibrate_Medium()
    {
        if(vibrate)
        {Handheld.Vibrate();}
    }



    public void Vibrate_High()
    {
        if (!vibrate)
            return;

        Handheld.Vibrate();
    }



    public void Load()
    {
        // Any stored value other than 1 turns vibration off.
        if (PlayerPrefs.GetInt("settings.vibro") == 1)
            Switch_ON();
        else
            Switch_OFF();
    }

    public void Switch_ON()
    {
        vibrate = true;
    }

    public void Switch_OFF()
    {
        vibrate = false;

    }

    public void Switch()
    {
        vibrate = !vibrate;
    }

    public bool Is_On()
    {
        return vibrate;
    }
}
