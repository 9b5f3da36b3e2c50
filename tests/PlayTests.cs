/*
 * Plays levels with a chosen level and seed and checks the run itself: platform setup, player
 * motion, steps that raise new platforms, pickups, obstacles by level, level completion, and the
 * theme, skin and balance hooks. Play stores the level, relaunches with a seed so random choices
 * repeat, makes obstacles harmless and starts the run, so most tests only wait for time-driven
 * events. Current re-reads the Game_Manager's current platform on each use, since steps replace
 * it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    static Platform_Controller Current { get { return Game_Manager.instance.Get_CurrentPlatform(); } }
    /// <summary>
    /// Reads the colour of the m_head mesh on the first platform element found under the
    /// controller. Tests compare it with the theme's first platform colour.
    /// </summary>
    static Color Head(Platform_Controller p) { return p.GetComponentInChildren<platform>().transform.Find("m_head").GetComponent<MeshRenderer>().material.color; }

    /// <summary>
    /// The level is written before the relaunch so the new launch reads it. The half-second wait
    /// lets play begin.
    /// </summary>
    void Play(int level = 1, int seed = 1)
    {
        PlayerPrefs.SetInt("level", level);
        Relaunch(seed);
        Harmless_Obstacles();
        Click("btn_Play");
        Host.Wait(0.5f);
    }

    [Fact]
    public void The_start_platform_is_set_up_and_the_player_runs_turning_at_taps_and_walls()
    {
        Launch();
        // Marks sticker 3 as unlocked so the start platform shows it.
        PlayerPrefs.SetString("sticker_3", "1_1");
        Play();
        Platform_Controller start = Game_Manager.instance.Get_FirstPlatform();
        // The start platform is 13 elements wide, numbered 1, closed by its end wall and coloured
        // with the first platform colour.
        Assert.Equal(13, start.Get_ElemActiveWidth());
        Assert.Equal("1", start.transform.Find("text_index").GetComponent<TextMesh>().text);
        Assert.Equal("sticker_3", start.transform.Find("sticker").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(start.transform.Find("wall_end").gameObject.activeSelf);
        Assert.Equal(Effect_Manager.instance.Get_ColorsForPlatform()[0], Head(start));

        // After 1.2 s the player runs at full speed: z moves 0.74 to 0.76 in 0.1 s, about 7.5
        // units per second.
        Host.Wait(1.2f);
        float z = Player.instance.Get_Pos().z;
        Host.Wait(0.1f);
        Assert.InRange(Mathf.Abs(Player.instance.Get_Pos().z - z) / 0.1f, 7.4f, 7.6f);

        z = Player.instance.Get_Pos().z;
        Host.Wait(0.1f);
        // The direction is sampled before and after a tap, and its sign must flip.
        float direction = Mathf.Sign(Player.instance.Get_Pos().z - z);
        Host.Tap();
        z = Player.instance.Get_Pos().z;
        Host.Wait(0.1f);
        Assert.Equal(-direction, Mathf.Sign(Player.instance.Get_Pos().z - z));

        // Over 300 frames at 60 per second, the player bounces between the walls: z bottoms out
        // between -11.8 and -10.5 and tops out between 0.5 and 1.8. min starts at 0 and max at
        // -10, so only real samples can push them into those ranges.
        float min = 0f, max = -10f;
        for (int i = 0; i < 300; i++)
        {
            Host.Wait(1f / 60);
            min = Mathf.Min(min, Player.instance.Get_Pos().z);
            max = Mathf.Max(max, Player.instance.Get_Pos().z);
        }
        Assert.InRange(min, -11.8f, -10.5f);
        Assert.InRange(max, 0.5f, 1.8f);
    }

    [Fact]
    public void A_step_raises_a_new_platform_the_player_jumps_onto_and_scores_five()
    {
        Launch();
        // With a stored highest index of 2, the step's new platform, numbered 2, carries go_best,
        // and the stored highest becomes 3 later. At 9 s only the start platform exists and the
        // tutorial is up. By 11 s the player stands on (4, 2, -5) at x 3.5, y 2, the score is 5,
        // the camera has followed and the tutorial is gone.
        PlayerPrefs.SetInt("highest_platform_index", 2);
        Play();
        Host.Wait(9f);
        Assert.Equal(1, Game_Manager.instance.Get_PlatformsCount());
        Assert.True(Find("go_Tutor").activeSelf);

        Host.Wait(2f);
        Platform_Controller p = Current;
        Assert.Equal(new Vector3(4f, 2f, -5f), p.transform.position);
        Assert.Equal("2", p.transform.Find("text_index").GetComponent<TextMesh>().text);
        Assert.Equal(Effect_Manager.instance.Get_ColorsForPlatform()[0], Head(p));
        Assert.Equal("texture_0", p.GetComponentInChildren<MeshRenderer>().material.GetTexture("_MainTex").name);
        Assert.True(p.transform.Find("go_best").gameObject.activeSelf);
        Assert.Equal(3.5f, Player.instance.Get_Pos().x, 3);
        Assert.Equal(2f, Player.instance.Get_Pos().y, 3);
        Assert.Equal("5", Shown("text_inGameScore"));
        Assert.Equal(new Vector3(4f, 2f, -5f), Find("Camera_Controller").transform.position);
        Assert.False(Find("go_Tutor").activeSelf);

        Host.Wait(10f);
        Assert.False(Current.transform.Find("go_best").gameObject.activeSelf);
        Assert.Equal(3, Local_Settings.instance.Get_HighPlatformIndex());
    }

    [Fact]
    public void The_player_stays_on_the_platform_through_a_step_that_meets_no_wall()
    {
        Launch();
        Play();
        // Tapping just before the 9 s step turns the player while the platform rises. For the next
        // 2.6 s, every frame's z must stay inside the wall range measured in the first test.
        Host.Wait(8.9f);
        Host.Tap();
        for (int i = 0; i < 2.6f * Host.Fps; i++)
        {
            Host.Wait(1f / Host.Fps);
            Assert.InRange(Player.instance.Get_Pos().z, -11.8f, 1.8f);
        }
    }

    [Fact]
    public void Every_fourth_step_slows_time_turns_the_camera_and_the_quake_pops_elements()
    {
        Launch();
        // Level 2 must slow time within 40 s. It then checks the camera angle and an element's
        // head being shaken off local y 0, and that time is back to scale 1 within 3 s.
        Play(2);
        Assert.True(Until(() => Time.timeScale < 0.5f, 40f));
        // PlatformsCount minus one counts steps taken, because the start platform alone gives a
        // count of 1.
        Assert.Equal(4, Game_Manager.instance.Get_PlatformsCount() - 1);
        Assert.Equal(1, Camera_Controller.instance.Get_AngleIndex());
        Platform_Controller p = Current;
        Assert.True(Until(() => p.GetComponentsInChildren<platform>().Any(e => e.transform.Find("m_head").localPosition.y != 0f), 3f));
        Assert.True(Until(() => Time.timeScale == 1f, 3f));
    }

    [Fact]
    public void Crystals_lie_on_every_third_platform_and_touching_one_adds_five()
    {
        Launch();
        Play();
        // When the count reaches 3, the first platform holds no crystal and the current one does.
        // Touching it brings the crystal count to 5.
        Assert.True(Until(() => Game_Manager.instance.Get_PlatformsCount() == 3, 25f));
        Assert.Null(Game_Manager.instance.Get_FirstPlatform().GetComponentInChildren<Crystall>());
        Assert.NotNull(Current.GetComponentInChildren<Crystall>());
        Assert.True(Until(() => Game_Manager.instance.Get_CrystallCount() == 5, 4f));
    }

    [Fact]
    public void Extra_lives_lie_on_platforms_up_to_the_max_lives_and_touching_one_fills_an_icon()
    {
        Launch();
        // With max lives 2, one extra-life icon shows, empty at first. Platform 2 holds a life
        // pickup that fills the icon, and platform 3 holds none once the lives are full.
        PlayerPrefs.SetInt("max_lives", 2);
        Play();
        Assert.True(Find("life_1").activeSelf);
        Image fill = Find("life_1").transform.GetChild(1).GetComponent<Image>();
        Assert.False(fill.enabled);
        Assert.True(Until(() => Game_Manager.instance.Get_PlatformsCount() == 2, 11f));
        Assert.NotNull(Current.GetComponentInChildren<Life>());
        Assert.True(Until(() => fill.enabled, 4f));
        Assert.True(Until(() => Game_Manager.instance.Get_PlatformsCount() == 3, 11f));
        Assert.Null(Current.GetComponentInChildren<Life>());
    }

    [Fact]
    public void Bombs_come_from_level_three_and_traps_from_level_five()
    {
        Launch();
        bool bomb = false;
        // Each level is tried with up to five seeds until the wanted obstacle appears, so one
        // unlucky seed cannot fail the test. An active width of 11 is how these loops detect a
        // trap, and level 3 must never show one.
        for (int run = 0; run < 5 && !bomb; run++)
        {
            Play(3, run);
            bomb = Until(() => Current.GetComponentInChildren<Bomb>() != null, 40f);
            Assert.False(Current.Get_ElemActiveWidth() == 11);
        }
        Assert.True(bomb);

        bool trap = false;
        for (int run = 0; run < 5 && !trap; run++)
        {
            Play(5, run);
            trap = Until(() => Current.Get_ElemActiveWidth() == 11, 60f);
        }
        Assert.True(trap);
        // A trap platform starts without its end wall, which comes up within 0.6 s.
        Assert.False(Current.transform.Find("wall_end").gameObject.activeSelf);
        Host.Wait(0.6f);
        Assert.True(Current.transform.Find("wall_end").gameObject.activeSelf);
    }

    [Fact]
    public void Reaching_the_score_finishes_the_level_and_next_starts_the_next_one_in_the_next_theme()
    {
        Launch();
        Play();
        // Level 1 finishes within 32 s. The level-up screen shows 1, the bar fills, the colour
        // index becomes 1, the level becomes 2, completion is logged and the score becomes the
        // best.
        Assert.True(Until(() => Find("levelUp_canvas").GetComponent<Canvas>().enabled, 32f));
        Assert.Equal("1", Shown("txt_levelUp_number"));
        Host.Wait(2.5f);
        Assert.Equal(1f, Find("imgLevelBar").GetComponent<Image>().fillAmount);
        Assert.Equal(1, Local_Settings.instance.Get_IndexCurrentColor());
        Assert.Equal(2, Local_Settings.instance.Get_Level());
        Assert.Contains("[log] analytics: level_complete 1", output);
        int best = Local_Settings.instance.Get_Best();
        Assert.Equal(Field<int>(Game_Manager.instance, "score"), best);

        Click("btn_Next");
        Host.Wait(2.5f);
        // Level 2 targets a score of 22 with a 9 s step timer, and ConvertIndex maps its colour
        // index to 6.
        Assert.Equal(22, Field<int>(Game_Manager.instance, "scoreFinish"));
        Assert.Equal(9f, Field<float>(Game_Manager.instance, "stepTimer"));
        Assert.Equal(Effect_Manager.instance.Get_ColorsForPlatform()[0], Head(Game_Manager.instance.Get_FirstPlatform()));
        Assert.Equal(6, Effect_Manager.instance.ConvertIndex(Field<int>(Effect_Manager.instance, "indexCurrentColor")));
        Assert.Equal("2", Shown("txtLevelCurrent"));

        // Obstacles are made harmful again so this run ends. The lower score must leave the stored
        // best unchanged.
        Harmless_Obstacles(false);
        Assert.True(Until(() => Find("canvas_gover").GetComponent<Canvas>().enabled, 30f));
        Assert.True(Field<int>(Game_Manager.instance, "score") < best);
        Assert.Equal(best, Local_Settings.instance.Get_Best());
    }

    [Fact]
    public void Home_returns_to_the_menu_with_the_start_platform_down_to_its_middle()
    {
        Launch();
        // Unprotected play ends at the first hit. Home shows a best of 0 and the start platform
        // down to one active element, and the game-over score label is no longer in the shown
        // text.
        Click("btn_Play");
        Assert.True(Until(() => Find("canvas_gover").GetComponent<Canvas>().enabled, 30f));
        Host.Wait(3f);
        Click("btn_G_Home");
        Host.Wait(1.5f);
        Assert.Equal("0", Shown("text_MenuBest"));
        Assert.Equal(1, Game_Manager.instance.Get_FirstPlatform().Get_ElemActiveWidth());
        Assert.Null(Shown("text_GOverScore"));
    }

    [Fact]
    public void The_chosen_skin_is_worn_and_tinted_by_theme_and_colors_and_level_apply()
    {
        Launch();
        Host.Wait(1f);
        // On a fresh launch skin 4 is worn, tinted with the c_player colour of colour group 5,
        // read by reflection.
        Transform skin = Find("skin_holder").transform.GetChild(0);
        Assert.Equal("skin_4", skin.name);
        Color player = Field<Color>(Field<System.Array>(Effect_Manager.instance, "arr_color_group").GetValue(5), "c_player");
        Assert.Equal(player, skin.GetComponentInChildren<MeshRenderer>().material.color);

        Colors colors = Find("Colors").GetComponent<Colors>();
        // Setting colour 5 through the Colors component recolours the platforms and the player,
        // and ConvertIndex maps 5 to 7.
        Scene.Set(colors, "_color", ColorsEnum.color_5);
        colors.Apply();
        Host.Wait(1.5f);
        Assert.Equal(Effect_Manager.instance.Get_ColorsForPlatform()[0], Head(Game_Manager.instance.Get_FirstPlatform()));
        Assert.Equal(7, Effect_Manager.instance.ConvertIndex(5));
        Assert.NotEqual(player, skin.GetComponentInChildren<MeshRenderer>().material.color);

        // Applying "4" sets level 4 and colour index 3.
        Find("Level").GetComponent<Level>().Apply("4");
        Assert.Equal(4, Game_Manager.instance.Get_Level());
        Assert.Equal(3, Local_Settings.instance.Get_IndexCurrentColor());
    }

    [Fact]
    public void Balance_buttons_sink_one_or_two_elements_at_each_end()
    {
        Launch();
        Play();
        Balance balance = Find("Balance").GetComponent<Balance>();
        // From 13 wide, sinking one element at each end leaves 11; sinking two more at each end
        // leaves 7.
        balance.MoveDownPlatform();
        Assert.Equal(11, Current.Get_ElemActiveWidth());
        balance.MoveDownDoublePlatform();
        Assert.Equal(7, Current.Get_ElemActiveWidth());
    }
}
