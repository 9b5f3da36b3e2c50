/*
 * Drives the game-over offers, missions, settings and info popup through the SceneTest helpers. It
 * checks persisted settings, PlayerPrefs keys and the text the host reports as shown. A test
 * usually seeds values through Local_Settings or PlayerPrefs, then relaunches so the game reads
 * them at start-up. Die is the shared route into game over: it presses play without
 * Harmless_Obstacles, so a hit ends the run, then waits for the panels to settle before the test
 * clicks an offer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OfferTests : SceneTest
{
    /// <summary>
    /// Uses activeInHierarchy rather than activeSelf, so an object counts as shown only when every
    /// parent is active too.
    /// </summary>
    static bool Shows(string name) { return Find(name).activeInHierarchy; }

    /// <summary>Plays from the menu until the player is hit, then waits for the game-over panels.</summary>
    void Die()
    {
        Click("btn_Play");
        // Fails the test if game over has not come within 40 seconds of stepped frames. The extra
        // 2.5 s lets the panels finish appearing before any click.
        Assert.True(Until(() => Find("canvas_gover").GetComponent<Canvas>().enabled, 40f));
        Host.Wait(2.5f);
    }

    /// <summary>
    /// Waits out the offer's closing and compares the menu's best label with the stored best. A
    /// match proves control came back to the menu.
    /// </summary>
    void Back_To_Menu(float seconds)
    {
        Host.Wait(seconds);
        Assert.Equal(Local_Settings.instance.Get_Best().ToString(), Shown("text_MenuBest"));
    }

    [Fact]
    public void The_gift_offer_adds_forty_then_thirty_crystals_and_returns_to_the_menu()
    {
        Launch();
        Die();
        Assert.True(Shows("go_GIFT"));
        // btn_G_Right_Panel opens the offer the game-over screen holds. The half-second wait lets
        // the offer open so that btn_open can be clicked.
        Click("btn_G_Right_Panel");
        Host.Wait(0.5f);
        Click("btn_open");
        Back_To_Menu(8f);
        // The first gift pays 40, both in storage and on the crystal label.
        Assert.Equal(40, Local_Settings.instance.Get_Crystalls());
        Assert.Equal("40", Shown("text_crystall"));

        // The play count is stored before the relaunch so the next game over offers the gift
        // again. That gift's 30 crystals take the total from 40 to 70.
        Local_Settings.instance.Save_PlayCount(4);
        Relaunch();
        // The 40 crystals survive the relaunch because they are read back from the prefs file.
        Assert.Equal("40", Shown("text_crystall"));
        Die();
        Click("btn_G_Right_Panel");
        Host.Wait(0.5f);
        Click("btn_open");
        Back_To_Menu(8f);
        Assert.Equal(70, Local_Settings.instance.Get_Crystalls());
    }

    [Fact]
    public void The_unlock_offer_unlocks_a_skin_then_a_sticker_then_a_texture_for_a_hundred_each()
    {
        Launch();
        // 350 crystals pay for three unlocks at 100 each: after rounds 0, 1 and 2 the balance is
        // 250, 150 and 50, which is 250 - 100 * round. The final label also shows 50.
        Local_Settings.instance.Save_Crystalls(350);
        Relaunch();
        string[] kinds = { "sk_", "sticker_", "texture_" };
        for (int round = 0; round < 3; round++)
        {
            Die();
            Assert.True(Shows("go_UNLOCK"));
            Click("btn_G_Right_Panel");
            Back_To_Menu(5f);
            Assert.Equal(250 - 100 * round, Local_Settings.instance.Get_Crystalls());
            // The unlock count rises by one per round, from 1 to 3.
            Assert.Equal(round + 1, Local_Settings.instance.Get_Unlock_Item_Count());
        }
        // Exactly two of the 36 skin keys hold 1, and the worn skin is no longer index 4, the one
        // worn on a fresh launch. The holder's child name proves the model was swapped as well.
        Assert.Equal(2, Enumerable.Range(0, 36).Count(i => PlayerPrefs.GetInt("sk_" + i) == 1));
        int skin = Local_Settings.instance.GetCurrentSkinIndex();
        Assert.NotEqual(4, skin);
        Assert.Equal("skin_" + skin, Find("skin_holder").transform.GetChild(0).name);
        // An unlocked sticker stores the string "1_1", and exactly one of the 21 sticker keys has
        // it.
        Assert.Single(Enumerable.Range(0, 21), i => PlayerPrefs.GetString("sticker_" + i) == "1_1");
        int texture = Local_Settings.instance.GetCurrentTextureIndex();
        // A fresh platform wears texture_0, so a nonzero current texture that is stored as 1 shows
        // the texture round switched and unlocked it.
        Assert.NotEqual(0, texture);
        Assert.Equal(1, PlayerPrefs.GetInt("texture_" + texture));
        // Ads leave no visible trace, so at least one interstitial is checked through the captured
        // log.
        Assert.Contains("[log] [ads] interstitial shown", output);

        // After relaunch the chosen skin and the 50-crystal balance are read back from prefs.
        Relaunch();
        Assert.Equal(skin, Local_Settings.instance.GetCurrentSkinIndex());
        Assert.Equal("50", Shown("text_crystall"));
    }

    [Fact]
    public void The_wheel_pays_its_price_and_the_video_bonus_and_closes()
    {
        Launch();
        // Play count 1 leads to the video wheel offer at game over. A 50% video bonus makes a
        // prize pay half again, rounded up.
        Local_Settings.instance.Save_PlayCount(1);
        Local_Settings.instance.Save_Crystalls(10);
        Local_Settings.instance.Set_Video_Bonus_Percent(50);
        Relaunch();
        Die();
        Assert.True(Shows("go_VIDEO"));
        Click("btn_G_Right_Panel");
        Host.Wait(0.5f);
        Assert.Equal("50%", Shown("text_bonus"));
        Click("btn_spin");
        // A second spin is refused while the first is running. Host.Click returns false here,
        // where Click would fail the test.
        Assert.False(Host.Click("btn_spin"));
        Host.Wait(7f);
        Wheel_Controller wheel = Find("pp_wheel").GetComponent<Wheel_Controller>();
        // The landed price is read from the wheel's private fields by reflection. For example, a
        // price of 25 pays 25 + ceil(12.5) = 38, and that total is what the landed sector's circle
        // shows.
        int price = Field<int[]>(wheel, "price_array")[Field<int>(wheel, "target_index")];
        int paid = price + Mathf.CeilToInt(price * 0.5f);
        Assert.Equal(paid.ToString(), Find("sector_" + Field<int>(wheel, "target_index")).transform.Find("circle").GetChild(0).GetComponent<Text>().text);
        Host.Wait(8f);
        // The 10 seeded crystals plus the amount paid. By now the wheel panel has closed and one
        // spin is counted.
        Assert.Equal(10 + paid, Local_Settings.instance.Get_Crystalls());
        Assert.False(Find("pp_wheel").transform.Find("main_gb").gameObject.activeSelf);
        Assert.Equal(1, Local_Settings.instance.Get_SpinCount());
        // Calls Spin 200 times directly; the random target must reach index 15 at least once.
        Assert.Contains(15, Enumerable.Range(0, 200).Select(i => { wheel.Spin(); return Field<int>(wheel, "target_index"); }).ToList());
    }

    [Fact]
    public void The_missions_popup_opens_from_game_over_and_a_slot_closes_it()
    {
        Launch();
        Die();
        // Opening missions hides go_button while go_popup is up. Clicking the crystal slot closes
        // the popup and brings the button back within 0.2 s.
        Click("btn_Missions");
        Assert.True(Shows("go_popup"));
        Assert.False(Shows("go_button"));
        Click("btn_crystalls");
        Host.Wait(0.2f);
        Assert.False(Shows("go_popup"));
        Assert.True(Shows("go_button"));
    }

    [Fact]
    public void A_life_mission_completes_after_its_plays_and_raises_max_lives()
    {
        Launch();
        Die();
        // The first death leaves max lives at 1. The second play completes mission_life_2, which
        // raises max lives to 2, resets the mission play counter and shows the next life mission.
        Assert.Equal(1, Local_Settings.instance.Get_MaxLives());
        Click("btn_G_Home");
        Host.Wait(1f);
        Die();
        Host.Wait(5f);
        Assert.Equal(1, PlayerPrefs.GetInt("mission_life_2"));
        Assert.Equal(2, Local_Settings.instance.Get_MaxLives());
        Assert.Equal(0, Local_Settings.instance.Get_PlayCount_Mission());
        Assert.True(Shows("mission_life_3"));
        Click("btn_G_Home");
        Host.Wait(1f);
        // With two max lives, the next run starts with the life_1 icon active.
        Click("btn_Play");
        Host.Wait(1f);
        Assert.True(Find("life_1").activeSelf);
    }

    [Fact]
    public void A_crystal_mission_completes_at_its_platform_count_and_switches_the_crystal_mode()
    {
        Launch();
        // Harmless obstacles let the run last to the level-up screen. Reaching it completes
        // mission_crystall_2 and switches crystal mode to 2.
        Harmless_Obstacles();
        Click("btn_Play");
        Assert.True(Until(() => Find("levelUp_canvas").GetComponent<Canvas>().enabled, 32f));
        Host.Wait(6f);
        Assert.Equal(1, PlayerPrefs.GetInt("mission_crystall_2"));
        Assert.Equal(2, Local_Settings.instance.Get_Crystall_Mode());
        Assert.True(Shows("mission_crystall_3"));
        // The finished mission must be either inactive or fully faded to alpha 0.
        Assert.False(Find("mission_crystall_2").activeSelf && Find("mission_crystall_2").GetComponent<CanvasGroup>().alpha > 0f);
    }

    [Fact]
    public void A_video_mission_completes_after_its_videos_and_sets_the_wheel_bonus()
    {
        Launch();
        Die();
        Harmless_Obstacles();
        // Rewarded videos are shown directly. The first leaves mission_video_2 at 0; the second
        // completes it, opens the popup and sets the wheel bonus to 10%.
        Monetization_System.instance.Show_RewardVideo();
        Host.Wait(1f);
        Assert.Equal(0, PlayerPrefs.GetInt("mission_video_2"));
        Monetization_System.instance.Show_RewardVideo();
        Host.Wait(1f);
        Assert.True(Shows("go_popup"));
        Assert.Equal(1, PlayerPrefs.GetInt("mission_video_2"));
        Assert.Equal(10, Local_Settings.instance.Get_Video_Bonus_Percent());
        // The next video mission appears only after the popup has had time to finish.
        Host.Wait(5f);
        Assert.True(Shows("mission_video_3"));
    }

    [Fact]
    public void The_settings_vibration_button_switches_vibration_only_and_is_kept()
    {
        Launch();
        // While vibration is on, exactly one vibrate line is logged.
        Vibro_Controller.instance.Vibrate_Soft();
        Assert.Single(output, "[vibrate]");
        Click("btn_Settings");
        Assert.Equal("sp_VibroEn", Find("btnVibro").transform.GetChild(0).Find("icon").GetComponent<Image>().sprite.name);
        Click("btnVibro");
        Assert.False(Vibro_Controller.instance.Is_On());
        // The vibration button must leave sound mute untouched.
        Assert.False(Audio_Manager.instance.Is_Muted());
        Assert.Equal("sp_VibroDis", Find("btnVibro").transform.GetChild(0).Find("icon").GetComponent<Image>().sprite.name);

        Relaunch();
        Assert.False(Vibro_Controller.instance.Is_On());
        Click("btn_Settings");
        Assert.Equal("sp_VibroDis", Find("btnVibro").transform.GetChild(0).Find("icon").GetComponent<Image>().sprite.name);
        // The log is cleared, so any vibrate line after the relaunch would come from the off
        // state, soft or medium.
        output.Clear();
        Vibro_Controller.instance.Vibrate_Medium();
        Vibro_Controller.instance.Vibrate_Soft();
        Assert.DoesNotContain("[vibrate]", output);
    }

    [Fact]
    public void Game_over_shows_the_normal_best_panel_when_the_best_stands()
    {
        Launch();
        // A stored best of 50 that the Die run does not beat makes game over show the normal best
        // panel with 50.
        Local_Settings.instance.Set_Best(50);
        Relaunch();
        Die();
        Assert.True(Shows("go_NormalBest"));
        Assert.False(Shows("go_NewBest"));
        Assert.Equal("50", Shown("text_GOverBest"));
    }

    [Fact]
    public void The_info_popup_closes_and_opens_its_links()
    {
        Launch();
        // The info popup is opened by hand, by enabling its canvas and main object. Each link
        // button logs one opened address, checked in click order; the last one has an empty page
        // path.
        GameObject info = Find("pp_info").transform.Find("main_gb").gameObject;
        Find("popup_canvas").GetComponent<Canvas>().enabled = true;
        info.SetActive(true);
        foreach (string link in new[] { "btn_helix", "btn_fb", "btn_tw", "btn_inst", "btn_web" }) Click(link);
        Assert.Equal(new[] { "helix", "facebook", "twitter", "instagram", "" }.Select(p => "[open url] http://gamestudio.example/" + p), output.Where(l => l.StartsWith("[open url]")));
        Click("btn_closeAlt");
        Assert.False(info.activeSelf);
    }
}
