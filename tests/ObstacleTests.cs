/*
 * Plays whole game runs through the scene helpers and the host clock, then checks obstacles by
 * reading positions, fields and printed output. Obstacle speeds come from position changes over
 * 0.1 s of game time. Each test changes saved settings through PlayerPrefs before Play. The Play
 * helper relaunches, so those values reach the new run. Deaths are forced by making obstacles
 * harmful, and the tests then check lives, the game-over canvas, saved best scores and the
 * difficulty rate.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObstacleTests : SceneTest
{
    static Obstacle[] Obstacles() { return Find("obstacle_container").GetComponentsInChildren<Obstacle>(); }
    static Canvas Canvas(string name) { return Find(name).GetComponent<Canvas>(); }

    /// <summary>
    /// Relaunches with the given seed and sets whether obstacles can hurt the player. It then
    /// presses Play and lets 0.4 s of game time pass, so the first obstacle already exists when a
    /// test looks.
    /// </summary>
    void Play(bool harmless = true, int seed = 1)
    {
        Relaunch(seed);
        Harmless_Obstacles(harmless);
        Click("btn_Play");
        Host.Wait(0.4f);
    }

    [Fact]
    public void Obstacles_rush_in_until_the_speed_limit_then_come_at_the_level_speed_in_the_field()
    {
        Launch();
        Play();
        Obstacle first = Obstacles().Single();
        Assert.InRange(first.transform.position.x, 12f, 14f);
        // The obstacle's mesh colour must equal c_obstacles of entry 5 in the effect manager's
        // colour group array.
        Assert.Equal(Field<Color>(Field<System.Array>(Effect_Manager.instance, "arr_color_group").GetValue(5), "c_obstacles"), first.GetComponentInChildren<MeshRenderer>().material.color);
        float x = first.transform.position.x;
        Host.Wait(0.1f);
        // Speed is distance over 0.1 s, compared at zero decimal places. For example, moving 2.1
        // units in that time gives 21.
        Assert.Equal(21f, (x - first.transform.position.x) / 0.1f, 0);

        Assert.True(Until(() => first.transform.position.x < 6f, 2f));
        x = first.transform.position.x;
        Host.Wait(0.1f);
        // Once inside x < 6 the obstacle has slowed to the field speed of 7 units per second.
        Assert.Equal(7f, (x - first.transform.position.x) / 0.1f, 0);

        Assert.True(Until(() => Obstacles().Length == 2, 2f));
        // A second obstacle follows at a distance of 8 units, give or take 0.2.
        Assert.InRange(Obstacles()[1].transform.position.x - first.transform.position.x, 7.8f, 8.2f);
        foreach (Obstacle o in Obstacles())
            Assert.InRange(Mathf.Abs(o.transform.position.z + 5f), 0f, (9 - o.lenght) / 2f);

        PlayerPrefs.SetInt("levelDifficultyRate", 50);
        Play();
        first = Obstacles().Single();
        Assert.True(Until(() => first.transform.position.x < 6f, 2f));
        x = first.transform.position.x;
        Host.Wait(0.1f);
        // At a levelDifficultyRate of 50 the field speed is 3.5, half the 7 seen at the default
        // rate.
        Assert.Equal(3.5f, (x - first.transform.position.x) / 0.1f, 0);
    }

    [Fact]
    public void A_step_drops_the_obstacles_near_the_player_and_every_obstacle_goes_after_fifteen_seconds()
    {
        Launch();
        PlayerPrefs.SetInt("mode_crystall", 6);
        Play();
        Obstacle[] near = null, far = null;
        // Each frame before the platform count reaches 2, this records which obstacles lie within
        // 19 units of the player and which lie beyond 21. The sets therefore hold the last state
        // before the step.
        Assert.True(Until(() =>
        {
            if (Game_Manager.instance.Get_PlatformsCount() == 2) return true;
            near = Obstacles().Where(o => Mathf.Abs(o.transform.position.x - Player.instance.Get_Pos().x) < 19f).ToArray();
            far = Obstacles().Where(o => Mathf.Abs(o.transform.position.x - Player.instance.Get_Pos().x) > 21f).ToArray();
            return false;
        }, 11f));
        Assert.NotEmpty(far);
        // After the step, near obstacles have their colliders off and are gone within a second,
        // while far ones remain.
        Assert.All(near, o => Assert.False(o.GetComponent<Collider>().enabled));
        Host.Wait(1f);
        Assert.All(near, o => Assert.True(o == null));
        Assert.All(far, o => Assert.True(o != null));
        Assert.True(Until(() => Find("obstacle_container").GetComponentInChildren<Crystall>() != null, 3f));

        Scene.Set(Game_Manager.instance, "stepTimer", 100f);
        Obstacle late = Obstacles().Last();
        // The last obstacle must still exist after 14.5 s and be gone by 15.5 s, matching the
        // fifteen-second lifetime in the test name.
        Host.Wait(14.5f);
        Assert.True(late != null);
        Host.Wait(1f);
        Assert.True(late == null);
    }

    [Fact]
    public void A_hit_with_two_lives_steps_back_and_takes_a_life()
    {
        Launch();
        PlayerPrefs.SetInt("max_lives", 2);
        Play();
        Image fill = Find("life_1").transform.GetChild(1).GetComponent<Image>();
        Assert.True(Until(() => fill.enabled, 14f));
        Platform_Controller second = Game_Manager.instance.Get_CurrentPlatform();
        // Obstacles become harmful only after the run has reached its second platform.
        Harmless_Obstacles(false);

        Assert.True(Until(() => Game_Manager.instance.Get_PlatformsCount() == 1, 10f));
        Assert.False(Find("life_1").activeSelf);
        Assert.Equal(Game_Manager.instance.Get_FirstPlatform(), Game_Manager.instance.Get_CurrentPlatform());
        Host.Wait(0.6f);
        // After the hit, the player is back on the first platform at x = -0.5, checked to two
        // decimal places.
        Assert.Equal(-0.5f, Player.instance.Get_Pos().x, 2);
        Assert.True(second != null);
        Host.Wait(0.5f);
        Assert.True(second == null);
        Assert.False(Canvas("canvas_gover").enabled);
    }

    [Fact]
    public void The_last_life_ends_the_run_with_score_best_offer_and_a_saved_new_best()
    {
        Launch();
        Play();
        Assert.True(Until(() => Game_Manager.instance.Get_PlatformsCount() == 2, 11f));
        Harmless_Obstacles(false);
        Assert.True(Until(() => Canvas("canvas_gover").enabled, 20f));
        Assert.Contains("[vibrate]", output);
        Assert.Contains("[log] analytics: level_fail 1", output);
        Host.Wait(1f);
        // With no earlier best, a score of 5 also becomes the best, so the new-best marker and the
        // gift offer show.
        Assert.Equal("5", Shown("text_GOverScore"));
        Assert.Equal("5", Shown("text_GOverBest"));
        Assert.True(Find("go_NewBest").activeSelf);
        Assert.True(Find("go_GIFT").activeSelf);
        Assert.True(Player.instance.Get_Pos().y < -5f);

        Relaunch();
        // After a relaunch the menu and Local_Settings both report the best of 5 saved by the
        // earlier run.
        Assert.Equal("5", Shown("text_MenuBest"));
        Assert.Equal(5, Local_Settings.instance.Get_Best());
    }

    [Fact]
    public void Two_deaths_on_a_level_lower_the_difficulty_and_replay_starts_it_again()
    {
        Launch();
        Play(false);
        Assert.True(Until(() => Canvas("canvas_gover").enabled, 30f));
        Host.Wait(2.5f);
        Click("btn_RePlay");
        Assert.Contains("[log] [ads] interstitial shown", output);
        Host.Wait(1f);
        Assert.False(Canvas("canvas_gover").enabled);
        Assert.Equal(1, Game_Manager.instance.Get_PlatformsCount());
        // After the first death and a replay, the run restarts on its first platform with the rate
        // still 0 and a play count of 2.
        Assert.Equal(0, PlayerPrefs.GetInt("levelDifficultyRate"));
        Assert.Equal(2, Local_Settings.instance.Get_PlayCount());

        Assert.True(Until(() => Canvas("canvas_gover").enabled, 30f));
        // The second death on the level raises the rate to 5. As the first test shows at 50, a
        // higher rate slows the obstacles.
        Assert.Equal(5, PlayerPrefs.GetInt("levelDifficultyRate"));
    }

    [Fact]
    public void A_bomb_adds_twenty_with_a_score_effect_and_drops_the_obstacles_near_the_player()
    {
        Launch();
        PlayerPrefs.SetInt("level", 3);
        Play();
        // Retries up to five more runs, with seeds 0 to 4, each waiting up to 40 s for a bomb to
        // appear.
        for (int run = 0; run < 5 && !Until(() => Object.FindObjectOfType<Bomb>() != null, 40f); run++) Play(true, run);
        int score = Field<int>(Game_Manager.instance, "score");
        Assert.True(Until(() => Field<int>(Game_Manager.instance, "score") == score + 20, 4f));
        Assert.Contains(EngineHost.AllObjects, g => g.activeInHierarchy && g.GetComponent<TextMesh>() != null && g.GetComponent<TextMesh>().text == "+20");
        // After the bomb, no obstacle with an enabled collider is left within 20 units of the
        // player along x.
        Assert.DoesNotContain(Obstacles(), o => o.GetComponent<Collider>().enabled && Mathf.Abs(o.transform.position.x - Player.instance.Get_Pos().x) <= 20f);
    }
}
