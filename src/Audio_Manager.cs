using UnityEngine;

/// <summary>
/// Plays the effect clips. Muting also mutes the music and is kept in PlayerPrefs under
/// "settings.sound" (1 = sound on), as Vibro_Controller keeps "settings.vibro".
/// </summary>
public class Audio_Manager : MonoBehaviour
{
    public static Audio_Manager instance;



    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip[] clips;
    [SerializeField] private Music_Controller music;

    private bool muted;



    void Awake()
    {
        instance = this;

        if (!PlayerPrefs.HasKey("settings.sound"))
            PlayerPrefs.SetInt("settings.sound", 1);
    }



    void Start()
    {
        Mute(PlayerPrefs.GetInt("settings.sound") != 1);
    }



    /// <summary>
    /// volume is an offset in decibels: -10 plays a clip at about a third of its volume.
    /// </summary>
    public void _Play(int clip, float volume = 0f)
    {
        if (muted)
            return;

        source.PlayOneShot(clips[clip], Mathf.Pow(10f, volume / 20f));
    }

    public void _Play(AudioName clip)
    {
        _Play((int)clip);
    }

    public void Mute(bool b)
    {
        muted = b;

        source.mute = b;
        music.Mute(b);

        PlayerPrefs.SetInt("settings.sound", b ? 0 : 1);
    }

    public bool Is_Muted()
    {
        return muted;
    }
}
