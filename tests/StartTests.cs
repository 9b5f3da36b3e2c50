/*
 * Tests drive the game's start scene through a host that launches it, advances simulated time,
 * clicks objects by name and reads on-screen text. They then check progress saved through
 * Local_Settings and PlayerPrefs. Relaunch keeps the saved state within a test, so each test can
 * seed or change values, relaunch, and check what a fresh start loads and shows.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void First_launch_seeds_progress_and_a_second_launch_keeps_it()
    {
        Launch();
        Assert.Equal(0, Local_Settings.instance.Get_Best());
        Assert.Equal(1, Local_Settings.instance.Get_Level());
        // A first launch marks skin 4 and texture 0 as owned with the value 1, and selects skin
        // index 4.
        Assert.Equal(1, PlayerPrefs.GetInt("sk_4"));
        Assert.Equal(4, Local_Settings.instance.GetCurrentSkinIndex());
        Assert.Equal(1, PlayerPrefs.GetInt("texture_0"));
        Assert.Equal(1, Local_Settings.instance.Get_LaunchCount());
        // The best score is written mid-session so the relaunch below can show it survives, while
        // the launch count goes from 1 to 2.
        Local_Settings.instance.Set_Best(12);

        Relaunch();
        Assert.Equal(2, Local_Settings.instance.Get_LaunchCount());
        Assert.Equal(12, Local_Settings.instance.Get_Best());
        Assert.Equal(4, Local_Settings.instance.GetCurrentSkinIndex());
    }

    [Fact]
    public void The_menu_shows_after_three_seconds_with_best_and_crystals()
    {
        Launch(menu: false);
        // After 2 simulated seconds the menu is not up yet: the best text is absent and Host.Click
        // returns false for the unclickable Play button.
        Host.Wait(2f);
        Assert.Null(Shown("text_MenuBest"));
        Assert.False(Host.Click("btn_Play"));

        // By 3.5 seconds the menu shows the seeded best score of 0.
        Host.Wait(1.5f);
        Assert.Equal("0", Shown("text_MenuBest"));
        Assert.NotNull(Shown("text_crystall"));
    }

    [Fact]
    public void Play_hides_the_menu_and_starts_level_one()
    {
        Launch();
        Click("btn_Play");
        Host.Wait(1.5f);

        Assert.Null(Shown("text_MenuBest"));
        Assert.Equal("0", Shown("text_inGameScore"));
        Assert.Equal("1", Shown("txtLevelCurrent"));
        // output holds the log lines the game printed during the test.
        Assert.Contains("[log] analytics: level_start 1", output);
        Assert.Equal(1, Local_Settings.instance.Get_PlayCount());
    }

    [Fact]
    public void The_shop_opens_switches_tabs_and_closes()
    {
        Launch();
        Click("btn_Shop");
        Host.Wait(1f);
        Assert.True(Find("scroll_SKINS").activeInHierarchy);
        // Host.Click returns true here only because the skins scroll is active and its item can
        // take the click.
        Assert.True(Host.Click("sk_4"));

        Click("btn_Colors");
        Host.Wait(0.5f);
        Assert.False(Find("scroll_SKINS").activeSelf);
        Assert.True(Find("scroll_COLORS").activeInHierarchy);
        Click("btn_Textures");
        Host.Wait(0.5f);
        Assert.True(Find("scroll_TEXTURES").activeInHierarchy);
        Click("btn_Stickers");
        Host.Wait(0.5f);
        Assert.True(Find("scroll_STICKERS").activeInHierarchy);
        // The active tab's own button has its Hit_Zone disabled. Going to Textures and back after
        // only 0.1 s must still end on the stickers tab.
        Assert.False(Find("btn_Stickers").GetComponent<Hit_Zone>().enabled);
        Click("btn_Textures");
        Host.Wait(0.1f);
        Click("btn_Stickers");
        Host.Wait(0.5f);
        Assert.True(Find("scroll_STICKERS").activeInHierarchy);

        Click("btn_back_shop");
        Host.Wait(1f);
        // After leaving the shop its items no longer take clicks.
        Assert.False(Host.Click("sticker_0"));
        Assert.Equal("0", Shown("text_MenuBest"));
    }

    [Fact]
    public void Selecting_owned_items_shows_them_selected_and_is_saved_while_locked_ones_stay_out()
    {
        Launch();
        // Ownership is seeded straight into PlayerPrefs and then loaded by the relaunch. Colors
        // and stickers store a string pair where the test expects "1_0" to become "1_1" once
        // selected.
        PlayerPrefs.SetInt("sk_7", 1);
        PlayerPrefs.SetInt("texture_3", 1);
        PlayerPrefs.SetString("color_2", "1_0");
        PlayerPrefs.SetString("sticker_5", "1_0");
        Relaunch();
        Click("btn_Shop");
        Host.Wait(1f);

        Click("sk_7");
        Assert.True(Find("sk_7").transform.Find("outline").GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.False(Find("sk_4").transform.Find("outline").GetComponent<UnityEngine.UI.Image>().enabled);
        // sk_8 was never made owned, so clicking it leaves the selection at 7.
        Click("sk_8");
        Assert.False(Find("sk_8").transform.Find("outline").GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.Equal(7, Local_Settings.instance.GetCurrentSkinIndex());
        Click("sk_4");
        Assert.False(Find("sk_7").transform.Find("outline").GetComponent<UnityEngine.UI.Image>().enabled);
        Click("sk_7");
        Host.Wait(0.1f);
        Assert.Equal("skin_7", Find("skin_holder").transform.GetChild(0).name);

        Click("btn_Textures");
        Host.Wait(0.5f);
        // texture_5 is not owned, so the following texture_3 click decides the saved index of 3.
        Click("texture_5");
        Click("texture_3");
        Assert.False(Find("texture_0").transform.Find("outline").GetComponent<UnityEngine.UI.Image>().enabled);
        Click("btn_Colors");
        Host.Wait(0.5f);
        Click("color_3");
        Click("color_2");
        Click("btn_Stickers");
        Host.Wait(0.5f);
        Click("sticker_5");
        Assert.True(Find("sticker_5").transform.Find("outline").GetComponent<UnityEngine.UI.Image>().enabled);

        Relaunch();
        Assert.Equal(7, Local_Settings.instance.GetCurrentSkinIndex());
        Assert.Equal(3, Local_Settings.instance.GetCurrentTextureIndex());
        Assert.Equal("1_1", Local_Settings.instance.GetColorState("color_2"));
        // color_3 was never owned and reads "0_0" even after its click.
        Assert.Equal("0_0", Local_Settings.instance.GetColorState("color_3"));
        Assert.Equal("1_1", Local_Settings.instance.GetStickerState("sticker_5"));
        // The selected texture also reaches the first platform's material after the relaunch.
        Assert.Equal("texture_3", Game_Manager.instance.Get_FirstPlatform().GetComponentInChildren<platform>().GetComponentInChildren<MeshRenderer>().material.GetTexture("_MainTex").name);
    }
}
