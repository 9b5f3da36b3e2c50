/*
 * Checks the services around play: sound effects and mute, the music crossfade and filter, the
 * no-ads purchase, rewarded-video continue, the second-chance panel, rating and social links, and
 * the crystal doubler. Results come from audio source state, Local_Settings, Monetization_System
 * fields and the log lines captured in output. Store.AnswerPaid decides whether a purchase
 * succeeds. Most steps click the real buttons, so a button that is not clickable fails the test at
 * once.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : SceneTest
{
    static AudioSource Effects { get { return Find("Audio_Manager").GetComponent<AudioSource>(); } }
    /// <summary>
    /// Reads the manager's private clip array by reflection, to compare it with what played.
    /// </summary>
    static AudioClip[] Clips { get { return Field<AudioClip[]>(Audio_Manager.instance, "clips"); } }
    static Sprite Icon(string button) { return Find(button).transform.GetChild(0).Find("icon").GetComponent<Image>().sprite; }

    [Fact]
    public void Clips_play_by_index_and_by_name_and_mute_from_settings_is_kept()
    {
        Launch();
        Click("btn_Settings");
        // Opening settings plays the SOFT_CLICK clip, and _Play with index 10 plays Clips[10].
        Assert.Equal(Clips[(int)AudioName.SOFT_CLICK], Effects.lastOneShot);
        Assert.True(Effects.isPlaying);
        Audio_Manager.instance._Play(10);
        Assert.Equal(Clips[10], Effects.lastOneShot);
        Assert.Equal("sp_AudioEn", Icon("btnSound").name);

        // Muting shows the disabled icon, mutes the music and stops later effects from playing.
        Click("btnSound");
        Assert.True(Audio_Manager.instance.Is_Muted());
        Assert.Equal("sp_AudioDis", Icon("btnSound").name);
        Assert.True(Music_Controller.instance.a_source.mute);
        Host.Wait(1f);
        Audio_Manager.instance._Play(10);
        Assert.False(Effects.isPlaying);

        // Mute survives the relaunch on both music sources, and unmuting works from the kept
        // state. Closing then hides the settings panel.
        Relaunch();
        Assert.True(Audio_Manager.instance.Is_Muted());
        Assert.True(Music_Controller.instance.b_source.mute);
        Click("btn_Settings");
        Assert.Equal("sp_AudioDis", Icon("btnSound").name);
        Click("btnSound");
        Assert.False(Audio_Manager.instance.Is_Muted());
        Click("btn_close");
        Host.Wait(0.1f);
        Assert.False(Find("pp_settings").transform.GetChild(0).gameObject.activeInHierarchy);
    }

    [Fact]
    public void Music_starts_with_the_first_game_crossfades_and_is_filtered_at_game_over()
    {
        Launch();
        // Music is off on the menu. It starts with the first run on source a, with clip 0 at
        // volume 0.7 and no filter.
        Assert.False(Music_Controller.instance.is_Music_Playing());
        Harmless_Obstacles();
        Click("btn_Play");
        Host.Wait(1f);
        Music_Controller m = Music_Controller.instance;
        Assert.True(m.a_source.isPlaying);
        Assert.Equal(m.clips[0], m.a_source.clip);
        Assert.Equal(0.7f, m.a_source.volume);
        Assert.False(m.filter_a.enabled);

        // About 33 s later the music has crossed to source b, with clip 1 at 0.7 and source a at
        // 0.
        Host.Wait(33f);
        Assert.Equal(m.clips[1], m.b_source.clip);
        Assert.Equal(0.7f, m.b_source.volume);
        Assert.Equal(0f, m.a_source.volume);

        Click("btn_Next");
        Host.Wait(1f);
        Harmless_Obstacles(false);
        Assert.True(Until(() => Find("canvas_gover").GetComponent<Canvas>().enabled, 30f));
        // After a game over, the filters on both sources are on.
        Assert.True(m.filter_a.enabled && m.filter_b.enabled);

        // With a single clip, Play_Music runs on a background thread and must return within 5 s.
        // Afterwards source a plays and source b holds that one clip.
        m.Stop_Music();
        Host.Wait(0.5f);
        m.clips = new[] { m.clips[0] };
        Thread play = new Thread(() => m.Play_Music(39.5f)) { IsBackground = true };
        play.Start();
        Assert.True(play.Join(5000), "one clip never yields");
        Host.Wait(0.7f);
        Assert.True(m.a_source.isPlaying);
        Assert.Equal(m.clips[0], m.b_source.clip);
    }

    [Fact]
    public void No_ads_shows_the_price_buying_is_unpaid_and_restore_finds_nothing()
    {
        Launch();
        Click("btn_NoADS");
        // The base constructor answers unpaid, so buying logs "not paid", restoring finds nothing
        // and interstitials still show. After a paid answer, interstitials stop and restoring
        // succeeds.
        Assert.Equal("$1.99", Shown("txtPrice"));
        Click("btnBuy");
        Click("btnRestore");
        Assert.Contains("[log] no ads: not paid", output);
        Assert.Contains("[log] no ads: nothing to restore", output);
        Monetization_System.instance.Check_Inter();
        Assert.Contains("[log] [ads] interstitial shown", output);

        Store.AnswerPaid(true);
        Click("btnBuy");
        Assert.Contains("[log] no ads: bought", output);
        output.Clear();
        Monetization_System.instance.Check_Inter();
        Click("btnRestore");
        Assert.DoesNotContain("[log] [ads] interstitial shown", output);
        Assert.Contains("[log] no ads: restored", output);
        Click("btn_close");
        Host.Wait(0.1f);
        Assert.False(Find("popup_canvas").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void A_watched_video_counts_and_resumes_the_run_from_the_current_platform()
    {
        Launch();
        Click("btn_Play");
        Assert.True(Until(() => Find("canvas_gover").GetComponent<Canvas>().enabled, 30f));
        // A death leaves the player below y -5. A rewarded video is counted, puts the player back
        // at (-0.5, 0, -5) and marks continueUsed, and the run then moves z again.
        Assert.True(Player.instance.Get_Pos().y < -5f);

        Monetization_System.instance.Show_RewardVideo();
        Assert.Contains("[log] [ads] rewarded video watched", output);
        Assert.Equal(1, Local_Settings.instance.Get_Watched_Video_Count());
        Assert.Equal(new Vector3(-0.5f, 0f, -5f), Player.instance.Get_Pos());
        Assert.True(Game_Manager.instance.continueUsed);
        Host.Wait(0.5f);
        Assert.NotEqual(-5f, Player.instance.Get_Pos().z);
    }

    [Fact]
    public void The_second_chance_panel_continues_with_a_video_or_skips_to_game_over()
    {
        Launch();
        Click("btn_Play");
        Host.Wait(1f);
        // ShowSecondChance is called directly. Continue counts a video and hides the panel; the
        // later check fails only if game over shows while the player is at or above y 0. Skip,
        // after a relaunch, reaches game over within 1 s.
        UI_Controller.instance.ShowSecondChance();
        Click("btnContinue");
        Assert.Equal(1, Local_Settings.instance.Get_Watched_Video_Count());
        Assert.False(Find("cgSecondChance").activeSelf);
        Host.Wait(4.5f);
        Assert.False(Find("canvas_gover").GetComponent<Canvas>().enabled && Player.instance.Get_Pos().y >= 0f);

        Relaunch();
        Click("btn_Play");
        Host.Wait(1f);
        UI_Controller.instance.ShowSecondChance();
        Click("btnSkip");
        Host.Wait(1f);
        Assert.True(Find("canvas_gover").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void Rate_leaderboard_and_socials_reach_their_pages()
    {
        Launch();
        // Rate opens the review page, and the leaderboard logs that the player is not signed in.
        // The social buttons can be clicked only while the social panel is open: not before the
        // first toggle, and not after the second.
        Click("btn_Rate");
        Assert.Contains("[open url] http://gamestudio.example/review", output);
        Click("btn_Leader");
        Assert.Contains("[log] leaderboard: the player is not signed in", output);

        Assert.False(Host.Click("btn_FB"));
        Click("btn_Social");
        Host.Wait(0.5f);
        Click("btn_FB");
        Click("btn_TW");
        Click("btn_IN");
        Assert.Contains("[open url] http://gamestudio.example/facebook", output);
        Assert.Contains("[open url] http://gamestudio.example/twitter", output);
        Assert.Contains("[open url] http://gamestudio.example/instagram", output);
        Click("btn_Social");
        Host.Wait(0.5f);
        Assert.False(Host.Click("btn_TW"));

        output.Clear();
        // Open_RATE_PP is private, so it is invoked through reflection. Its ok button opens the
        // review page.
        UI_Controller.instance.GetType().GetMethod("Open_RATE_PP", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(UI_Controller.instance, null);
        Click("btn_ok");
        Assert.Contains("[open url] http://gamestudio.example/review", output);
    }

    [Fact]
    public void Reaching_level_six_asks_for_a_rating()
    {
        Launch();
        // Starting at level 5 with harmless obstacles, finishing it within 120 s reaches level 6
        // and opens the review page.
        PlayerPrefs.SetInt("level", 5);
        Relaunch();
        Harmless_Obstacles();
        Click("btn_Play");
        Assert.True(Until(() => output.Contains("[open url] http://gamestudio.example/review"), 120f));
        Assert.Equal(6, Local_Settings.instance.Get_Level());
    }

    [Fact]
    public void The_crystal_doubler_doubles_what_a_crystal_gives()
    {
        Launch();
        // coiner_x is 1 by default and 2 once the doubler key is set and read at relaunch. A
        // crystal then brings the count to 10 instead of 5.
        Assert.Equal(1, Monetization_System.instance.coiner_x);
        PlayerPrefs.SetInt("crystall_doubler_unlocked", 1);
        Relaunch();
        Assert.Equal(2, Monetization_System.instance.coiner_x);
        Harmless_Obstacles();
        Click("btn_Play");
        Assert.True(Until(() => Game_Manager.instance.Get_CrystallCount() == 10, 25f));
    }
}
