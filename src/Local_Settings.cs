/*
 * Wraps PlayerPrefs as the one store for the player's saved progress: counters, best score,
 * crystals, max lives, skin, colour, texture and sticker states, and mission flags. On the first
 * launch, which is detected by the absence of the Launch_Count key, Awake seeds every key with a
 * default. Start then raises the launch count, so the seeded 0 becomes 1 on that same run. Other
 * scripts reach the store through the static instance, and the mission classes pass their own keys
 * to Set_Mission_State and read them back with Get_Mission_State. Every getter and setter goes
 * straight to PlayerPrefs with no cached copy here, so values carry across scenes and sessions.
 */
using UnityEngine;

public class Local_Settings : MonoBehaviour
{
    /// <summary>
    /// Each Awake sets this, so if more than one component exists, the one that woke last is held.
    /// It stays null until an Awake has run, so other scripts must not read it before then.
    /// </summary>
    public static Local_Settings instance;

    void Awake()
    {
        instance = this;

        // Launch_Count is the first-run marker: it is written in this block and again in every
        // Start, so after any launch this whole block is skipped and saved progress is not
        // overwritten. A key added to this block later is never seeded for players who already
        // have Launch_Count; its getter then returns PlayerPrefs' default of 0 or an empty string.
        if (!PlayerPrefs.HasKey("Launch_Count"))
        {
            PlayerPrefs.SetInt("Launch_Count", 0);
            PlayerPrefs.SetInt("Play_Count", 0);
            PlayerPrefs.SetInt("best", 0);
            PlayerPrefs.SetInt("crystall", 0);

            PlayerPrefs.SetInt("crystall_doubler_unlocked", 0);
            // Max lives, highest platform index and level start at 1, unlike the zeroed counters;
            // Mission_Life.Complete later overwrites max_lives with its own configured value.
            PlayerPrefs.SetInt("max_lives", 1);
            PlayerPrefs.SetInt("highest_platform_index", 1);
            PlayerPrefs.SetInt("level", 1);

            PlayerPrefs.SetInt("indexCurrentColor", 0);
            PlayerPrefs.SetInt("indexCurrentTexture", 0);
            PlayerPrefs.SetInt("levelDifficultyRate", 0);
            PlayerPrefs.SetInt("spinCount", 0);
            PlayerPrefs.SetInt("unlock_count_ALL", 0);

            //Colors
            PlayerPrefs.SetInt("current_skin_index", 4);

            // sk_4 is the only skin seeded as 1. It matches the default current_skin_index of 4
            // set just above, so the selected skin starts as the one marked entry. The indices run
            // from 0 to 35.
            PlayerPrefs.SetInt("sk_0", 0);

            PlayerPrefs.SetInt("sk_1", 0);

            PlayerPrefs.SetInt("sk_2", 0);

            PlayerPrefs.SetInt("sk_3", 0);

            PlayerPrefs.SetInt("sk_4", 1);

            PlayerPrefs.SetInt("sk_5", 0);

            PlayerPrefs.SetInt("sk_6", 0);

            PlayerPrefs.SetInt("sk_7", 0);

            PlayerPrefs.SetInt("sk_8", 0);

            PlayerPrefs.SetInt("sk_9", 0);

            PlayerPrefs.SetInt("sk_10", 0);

            PlayerPrefs.SetInt("sk_11", 0);

            PlayerPrefs.SetInt("sk_12", 0);

            PlayerPrefs.SetInt("sk_13", 0);

            PlayerPrefs.SetInt("sk_14", 0);

            PlayerPrefs.SetInt("sk_15", 0);

            PlayerPrefs.SetInt("sk_16", 0);

            PlayerPrefs.SetInt("sk_17", 0);

            PlayerPrefs.SetInt("sk_18", 0);

            PlayerPrefs.SetInt("sk_19", 0);

            PlayerPrefs.SetInt("sk_20", 0);

            PlayerPrefs.SetInt("sk_21", 0);

            PlayerPrefs.SetInt("sk_22", 0);

            PlayerPrefs.SetInt("sk_23", 0);

            PlayerPrefs.SetInt("sk_24", 0);

            PlayerPrefs.SetInt("sk_25", 0);

            PlayerPrefs.SetInt("sk_26", 0);

            PlayerPrefs.SetInt("sk_27", 0);

            PlayerPrefs.SetInt("sk_28", 0);

            PlayerPrefs.SetInt("sk_29", 0);

            PlayerPrefs.SetInt("sk_30", 0);

            PlayerPrefs.SetInt("sk_31", 0);

            PlayerPrefs.SetInt("sk_32", 0);

            PlayerPrefs.SetInt("sk_33", 0);

            PlayerPrefs.SetInt("sk_34", 0);

            PlayerPrefs.SetInt("sk_35", 0);

            // Colour entries are strings, unlike the int sk_ keys, and are read and written by
            // full key through GetColorState and SetColorState. color_5 is the only one seeded
            // with a value different from the rest. Keys run from color_0 to color_23 and are
            // written here out of numeric order.
            PlayerPrefs.SetString("color_0", "0_0");

            PlayerPrefs.SetString("color_5", "1_1");

            PlayerPrefs.SetString("color_2", "0_0");

            PlayerPrefs.SetString("color_1", "0_0");

            PlayerPrefs.SetString("color_3", "0_0");

            PlayerPrefs.SetString("color_4", "0_0");

            PlayerPrefs.SetString("color_6", "0_0");

            PlayerPrefs.SetString("color_7", "0_0");

            PlayerPrefs.SetString("color_8", "0_0");

            PlayerPrefs.SetString("color_9", "0_0");

            PlayerPrefs.SetString("color_10", "0_0");

            PlayerPrefs.SetString("color_11", "0_0");

            PlayerPrefs.SetString("color_12", "0_0");

            PlayerPrefs.SetString("color_13", "0_0");

            PlayerPrefs.SetString("color_14", "0_0");

            PlayerPrefs.SetString("color_15", "0_0");

            PlayerPrefs.SetString("color_16", "0_0");

            PlayerPrefs.SetString("color_17", "0_0");

            PlayerPrefs.SetString("color_18", "0_0");

            PlayerPrefs.SetString("color_19", "0_0");

            PlayerPrefs.SetString("color_20", "0_0");

            PlayerPrefs.SetString("color_21", "0_0");

            PlayerPrefs.SetString("color_22", "0_0");

            PlayerPrefs.SetString("color_23", "0_0");

            //Textures

            PlayerPrefs.SetInt("current_texture_index", 0);

            // texture_0 is seeded as 1 to match the default current_texture_index of 0; the other
            // nine textures start at 0.
            PlayerPrefs.SetInt("texture_0", 1);

            PlayerPrefs.SetInt("texture_1", 0);

            PlayerPrefs.SetInt("texture_2", 0);

            PlayerPrefs.SetInt("texture_3", 0);

            PlayerPrefs.SetInt("texture_4", 0);

            PlayerPrefs.SetInt("texture_5", 0);

            PlayerPrefs.SetInt("texture_6", 0);

            PlayerPrefs.SetInt("texture_7", 0);

            PlayerPrefs.SetInt("texture_8", 0);

            PlayerPrefs.SetInt("texture_9", 0);

            //Stickers

            PlayerPrefs.SetString("sticker_0", "0_0");

            // Stickers 0 to 20 take the same seed string as most colour entries and are accessed
            // by full key through GetStickerState and SetStickerState.
            PlayerPrefs.SetString("sticker_1", "0_0");

            PlayerPrefs.SetString("sticker_2", "0_0");

            PlayerPrefs.SetString("sticker_3", "0_0");

            PlayerPrefs.SetString("sticker_4", "0_0");

            PlayerPrefs.SetString("sticker_5", "0_0");

            PlayerPrefs.SetString("sticker_6", "0_0");

            PlayerPrefs.SetString("sticker_7", "0_0");

            PlayerPrefs.SetString("sticker_8", "0_0");

            PlayerPrefs.SetString("sticker_9", "0_0");

            PlayerPrefs.SetString("sticker_10", "0_0");

            PlayerPrefs.SetString("sticker_11", "0_0");

            PlayerPrefs.SetString("sticker_12", "0_0");

            PlayerPrefs.SetString("sticker_13", "0_0");

            PlayerPrefs.SetString("sticker_14", "0_0");

            PlayerPrefs.SetString("sticker_15", "0_0");

            PlayerPrefs.SetString("sticker_16", "0_0");

            PlayerPrefs.SetString("sticker_17", "0_0");

            PlayerPrefs.SetString("sticker_18", "0_0");

            PlayerPrefs.SetString("sticker_19", "0_0");

            PlayerPrefs.SetString("sticker_20", "0_0");


            ////MISSIONS
            //LIFES
            PlayerPrefs.SetInt("mission_life_2", 0);
            // Life mission flags cover indices 2 to 8. A Mission_Life writes 1 to its own key on
            // completion, and its Load_Data tests for exactly 1.
            PlayerPrefs.SetInt("mission_life_3", 0);
            PlayerPrefs.SetInt("mission_life_4", 0);
            PlayerPrefs.SetInt("mission_life_5", 0);
            PlayerPrefs.SetInt("mission_life_6", 0);
            PlayerPrefs.SetInt("mission_life_7", 0);
            PlayerPrefs.SetInt("mission_life_8", 0);
            PlayerPrefs.SetInt("mission_life_complete",0);
           
            // This counter is separate from Play_Count. Mission_Life measures its progress against
            // it and resets it to 0 whenever a life mission completes, while the missions never
            // touch Play_Count.
            PlayerPrefs.SetInt("Play_Count_Mission", 0);

            //CRYSTALL
            PlayerPrefs.SetInt("mission_crystall_2", 0);
            PlayerPrefs.SetInt("mission_crystall_3", 0);
            PlayerPrefs.SetInt("mission_crystall_4", 0);
            PlayerPrefs.SetInt("mission_crystall_5", 0);
            PlayerPrefs.SetInt("mission_crystall_6", 0);

            PlayerPrefs.SetInt("mission_crytsall_complete", 0);

            // mode_crystall starts at 1, not 0; Mission_Crystall.Complete replaces it with the
            // mode configured on that mission.
            PlayerPrefs.SetInt("mode_crystall", 1);

            //VIDEO
            PlayerPrefs.SetInt("mission_video_2", 0);
            PlayerPrefs.SetInt("mission_video_3", 0);
            PlayerPrefs.SetInt("mission_video_4", 0);
            PlayerPrefs.SetInt("mission_video_5", 0);
            PlayerPrefs.SetInt("mission_video_6", 0);
            PlayerPrefs.SetInt("mission_video_7", 0);
            PlayerPrefs.SetInt("mission_video_8", 0);

            PlayerPrefs.SetInt("mission_video_complete", 0);

            PlayerPrefs.SetInt("video_watch_count", 0);

            PlayerPrefs.SetInt("video_bonus_percent", 0);
        }
    }

    //LAUNCH COUNT
    private void Start()
    {
        // Requests 60 frames per second before the launch count is touched.
        Application.targetFrameRate = 60;

        // Start runs only after every Awake in the scene has finished, so on a first launch the
        // seeded 0 is already stored and becomes 1 here.
        Increment_LaunchCount();
    }

    /// <summary>
    /// Read-modify-write on PlayerPrefs: a stored 4 is read, raised to 5 and written back. The
    /// play, spin, unlock, video and mission play counters below use the same pattern.
    /// </summary>
    public void Increment_LaunchCount()
    {
        int LAUNCHCOUNT = Get_LaunchCount();
        LAUNCHCOUNT++;

        Save_LaunchCount(LAUNCHCOUNT);
    }
    public void Save_LaunchCount(int c)
    {
        PlayerPrefs.SetInt("Launch_Count", c);
    }
    public int Get_LaunchCount()
    {
        return PlayerPrefs.GetInt("Launch_Count");
    }
    /// <summary>
    /// This writes 0 rather than deleting the key, so the first-run block in Awake still finds
    /// Launch_Count and does not reseed.
    /// </summary>
    public void Reset_LaunchCount()
    {
        Save_LaunchCount(0);
    }

    //PLAY COUNT
    public void Increment_PlayCount()
    {
        int PLAYCOUNT = Get_PlayCount();
        PLAYCOUNT++;

        Save_PlayCount(PLAYCOUNT);
    }
    public void Save_PlayCount(int c)
    {
        PlayerPrefs.SetInt("Play_Count", c);
    }
    public int Get_PlayCount()
    {
        return PlayerPrefs.GetInt("Play_Count");
    }
    public void Reset_PlayCount()
    {
        Save_PlayCount(0);
    }

    //SPIN COUNT
    public void Increment_Spin()
    {
        int COUNT = Get_SpinCount();

        COUNT++;

        Save_SpinCount(COUNT);
    }
    public void Save_SpinCount(int c)
    {
        PlayerPrefs.SetInt("spinCount", c);
    }
    public int Get_SpinCount()
    {
        return PlayerPrefs.GetInt("spinCount");
    }
    public void Reset_SpinCount()
    {
        Save_SpinCount(0);
    }


    //LEVEL
    public int Get_Level()
    {
        return PlayerPrefs.GetInt("level");
    }
    public void Set_Level(int _level)
    {
        PlayerPrefs.SetInt("level", _level);
    }

    //SKIN STATE
    public int GetCurrentSkinIndex()
    {
        return PlayerPrefs.GetInt("current_skin_index");
    }
    public void SetCurrentSkinIndex(int value)
    {
        PlayerPrefs.SetInt("current_skin_index", value);
    }

    public int GetCurrentTextureIndex()
    {
        return PlayerPrefs.GetInt("current_texture_index");
    }
    public void SetCurrentTextureIndex(int value)
    {
        PlayerPrefs.SetInt("current_texture_index", value);
    }

    /// <summary>
    /// The colour, sticker and mission accessors take the full PlayerPrefs key, such as color_5 or
    /// sticker_3, rather than an index, so the caller builds the name. A string key that was never
    /// seeded reads as an empty string.
    /// </summary>
    public string GetColorState(string id)
    {
        return PlayerPrefs.GetString(id);
    }

    public void SetColorState(string id, string value)
    {
        PlayerPrefs.SetString(id, value);
    }

    public string GetStickerState(string id)
    {
        return PlayerPrefs.GetString(id);
    }

    public void SetStickerState(string id, string value)
    {
        PlayerPrefs.SetString(id, value);
    }

    //Item Unlock Count
    public void Increment_Unlock_Count()
    {
        int UNLOCK = Get_Unlock_Item_Count();

        UNLOCK++;

        Save_Unlock_Item_Count(UNLOCK);
    }

    public int Get_Unlock_Item_Count()
    {
        return PlayerPrefs.GetInt("unlock_count_ALL");
    }

    public void Save_Unlock_Item_Count(int c)
    {
        PlayerPrefs.SetInt("unlock_count_ALL", c);
    }

    //Max Lives
    public int Get_MaxLives()
    {
        return PlayerPrefs.GetInt("max_lives");
    }
    public void Save_MaxLives(int m)
    {
        PlayerPrefs.SetInt("max_lives", m);
    }

    //CRYSTALLS
    public int Get_Crystalls()
    {
        return PlayerPrefs.GetInt("crystall");
    }
    /// <summary>
    /// Stores the absolute crystal balance rather than a change; callers work out the new total and
    /// pass it in.
    /// </summary>
    public void Save_Crystalls(int c)
    {
        PlayerPrefs.SetInt("crystall", c);
    }

    //CRYSTALL MODE
    public int Get_Crystall_Mode()
    {
        return PlayerPrefs.GetInt("mode_crystall");
    }
    public void Set_Crystall_Mode(int m)
    {
        PlayerPrefs.SetInt("mode_crystall", m);
    }

    //Best Score
    public int Get_Best()
    {
        return PlayerPrefs.GetInt("best");
    }
    public void Set_Best(int s)
    {
        PlayerPrefs.SetInt("best", s);
    }

    //HIGH PLATFORM INDEX
    public int Get_HighPlatformIndex()
    {
        return PlayerPrefs.GetInt("highest_platform_index");
    }
    public void Set_HighPlatformIndex(int s)
    {
        PlayerPrefs.SetInt("highest_platform_index", s);
    }

    //CURRENT COLOR INDEX
    public int Get_IndexCurrentColor()
    {
        return PlayerPrefs.GetInt("indexCurrentColor");
    }
    public void Set_IndexCurrentColor(int _index)
    {
        PlayerPrefs.SetInt("indexCurrentColor", _index);
    }
    //Mission State

    public int Get_Mission_State(string key)
    {
        // Mission_Life and Mission_Crystall call this with their serialized key; 1 marks a
        // completed mission, and an unseeded key reads as 0.
        return PlayerPrefs.GetInt(key);
    }
    public void Set_Mission_State(string key,int v)
    {
        PlayerPrefs.SetInt(key, v);
    }
    //Mission Video Count
    public int Get_Watched_Video_Count()
    {
        return PlayerPrefs.GetInt("video_watch_count");
    }

    public void Increment_Watched_Video_Count()
    {
        int watch_c = Get_Watched_Video_Count();
        watch_c++;

        // Unlike the other counters, this writes the key directly instead of going through a Save
        // method.
        PlayerPrefs.SetInt("video_watch_count",watch_c);
    }
    public void Set_Video_Bonus_Percent(int p)
    {
        PlayerPrefs.SetInt("video_bonus_percent", p);
    }
    public int Get_Video_Bonus_Percent()
    {
        return PlayerPrefs.GetInt("video_bonus_percent");
    }

    //Mission playcount
    public void Increment_PlayCount_Mission()
    {
        // Mission_Life.Check_Progress and Get_LifeCounter read this counter; with a complete_count
        // of 5, three increments leave 2 plays remaining.
        int PLAYCOUNT = Get_PlayCount_Mission();
        PLAYCOUNT++;

        Save_PlayCount_Mission(PLAYCOUNT);
    }
    public void Save_PlayCount_Mission(int c)
    {
        PlayerPrefs.SetInt("Play_Count_Mission", c);
    }
    public int Get_PlayCount_Mission()
    {
        return PlayerPrefs.GetInt("Play_Count_Mission");
    }
    public void Reset_PlayCount_Mission()
    {
        // Mission_Life.Complete calls this, so the next life mission counts its plays from zero.
        Save_PlayCount_Mission(0);
    }
}
