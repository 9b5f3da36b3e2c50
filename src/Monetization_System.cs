using System.Linq;
using UnityEngine;

/// <summary>
/// Ads, the no-ads purchase, rating, the leaderboard and the studio's pages. The ad network and the
/// store are reached through AdNetwork and Store.
/// </summary>
public class Monetization_System : MonoBehaviour
{
    public static Monetization_System instance;

    /// <summary>
    /// Crystal multiplier: 2 once the crystal doubler is unlocked, else 1.
    /// </summary>
    public int coiner_x = 1;

    public delegate void RewardFinish();
    public event RewardFinish OnRewardFinish;



    [SerializeField] private string id_NoAds = "no_ads";
    [SerializeField] private string url_Studio = "http://gamestudio.example/";



    void Awake()
    {
        instance = this;
    }



    void Start()
    {
        coiner_x = (PlayerPrefs.GetInt("crystall_doubler_unlocked") == 1) ? 2 : 1;
    }



    /// <summary>
    /// A watched video counts for the video missions and raises OnRewardFinish.
    /// </summary>
    public void Show_RewardVideo()
    {
        AdNetwork.ShowRewardedVideo(watched =>
        {
            if (!watched)
                return;

            Local_Settings.instance.Increment_Watched_Video_Count();

            if (OnRewardFinish != null) OnRewardFinish();
        });
    }

    public void Check_Inter()
    {
        if (Store.Owns(id_NoAds))
            return;

        AdNetwork.ShowInterstitial();
    }



    public void Purchase()
    {
        Store.Purchase(id_NoAds, paid => Debug.Log(paid ? "no ads: bought" : "no ads: not paid"));
    }

    public void Restore()
    {
        Store.Restore(ids => Debug.Log(ids.Contains(id_NoAds) ? "no ads: restored" : "no ads: nothing to restore"));
    }

    public string GetPriceNoAds()
    {
        return Store.GetPrice(id_NoAds);
    }



    public void Rate()
    {
        NativeReviewRequest.RequestReview();
    }

    public void Show_LeaderBoard()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
                Social.ShowLeaderboardUI();
            else
                Debug.Log("leaderboard: the player is not signed in");
        });
    }



    public void TO_FB_Jalrotra()
    {
        Application.OpenURL(url_Studio + "facebook");
    }

    public void TO_TW_Jalrotra()
    {
        Application.OpenURL(url_Studio + "twitter");
    }

    public void TO_INSTAGRAM_Jalrotra()
    {
        Application.OpenURL(url_Studio + "instagram");
    }
}
