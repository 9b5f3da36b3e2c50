/*
 * Sets the scene's look and short visual effects from a single object that other scripts reach
 * through the static instance. A saved palette number is remapped through ConvertIndex into a slot
 * of arr_color_group, and that slot colours the background, foreground, fog, player, obstacles,
 * fill bar light and jump gradient. The same remapped slot also feeds the platform colour getters
 * and the default jump effect tint, so the palette number held in indexCurrentColor ties these
 * methods together. Stickers are drawn at random from a refillable pool of allowed indices.
 * DOTween drives the fill bar, jump gradient and sun tweens, and a coroutine drives the delayed
 * quake animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Awake must run before any other method, because it sets instance and creates the sticker lists
/// that Set_AllowedSticker and Get_CurrentSticker use.
/// </summary>
public class Effect_Manager : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened Effect_Manager, and read through Effect_Manager.instance
    /// wherever this object is needed.
    /// </summary>
    public static Effect_Manager instance;

    [Space(5f)]
    [SerializeField]
    private SpriteRenderer foreground_spRend;
    [SerializeField]
    private Material background_mat;
    [SerializeField]
    private Renderer fog_rend;
    [SerializeField]
    private Material mat_JumpGrad;
    [SerializeField]
    private Light light_FillBar;
    [SerializeField]
    private Transform trans_Fill_Bar;

    /// <summary>
    /// Local positions the sun slides between: Show_SUN moves it to sun_active_pos and Hide_SUN
    /// moves it to sun_inactive_pos.
    /// </summary>
    private Vector3 sun_active_pos = new Vector3(2.74f, 10.52f, 0f);
    private Vector3 sun_inactive_pos = new Vector3(9f, 18f, 0f);

    /// <summary>
    /// Indexed by slot numbers 0 to 23 from ConvertIndex and from the switch in Set_Colors, so the
    /// array needs at least 24 entries or palette lookups go out of range.
    /// </summary>
    [Space(10f)]

    [Header("_Color_")]
    [SerializeField]
    Color_Group[] arr_color_group;

    /// <summary>
    /// Indexed directly by indexCurrentTexture in Get_CurrentTexture, with no range check.
    /// </summary>
    [Space(10f)]

    [Header("_Texture_")]
    [SerializeField]
    Texture_Group[] arr_texture_group;

    /// <summary>
    /// Indexed by the sticker numbers passed to Set_AllowedSticker and by the index drawn in
    /// Set_RandomSticker.
    /// </summary>
    [Space(10f)]

    [Header("_Sticker_")]
    [SerializeField]
    Sticker_Group[] arr_sticker_group;

    [Space(20f)]

    [Header("_Other_References_")]
    [SerializeField]
    Transform trans_JumpGrad;
    /// <summary>
    /// A pool of score popups. Add_Score_Effect uses the first one that reports itself ready.
    /// </summary>
    [SerializeField]
    ScoreEffect[] arr_ScoreEff;
    [SerializeField]
    private ParticleSystem p_sys_stars;
    [SerializeField]
    Animation Quake_Anim;
    [SerializeField]
    private Transform trans_SUN;

    /// <summary>
    /// One palette: the colours Set_Colors applies and the platform and jump colours the getters
    /// return. The selected and name fields are not read anywhere in this class.
    /// </summary>
    [System.Serializable]
    private class Color_Group
    {
        [SerializeField]
        public bool selected;

        [SerializeField, Space(10f)]
        public string name;


        [SerializeField, Space(10f)]
        public Color c_back_gr_top;

        [SerializeField]
        public Color c_back_gr_bottom;

        [SerializeField]
        public Color c_foreground;

        [SerializeField]
        public Color c_fog;



        [SerializeField, Space(10f)]
        public Color c_player;



        [SerializeField, Space(10f)]
        public Color c_obstacles;



        [SerializeField, Space(10f)]
        public Color c_platform;

        [SerializeField]
        public Color c_platform_down;

        [SerializeField]
        public Color c_fill_bar;

        [SerializeField]
        public Color c_jump_eff;

        [SerializeField]
        public Color c_platform_index;
    }

    /// <summary>
    /// Pairs a texture with a static_color flag. Only texture is read here, in Get_CurrentTexture.
    /// </summary>
    [System.Serializable]
    private class Texture_Group
    {
        [SerializeField]
        public bool static_color;

        [SerializeField, Space(10f)]
        public Texture texture;
    }

    /// <summary>
    /// Its selected flag is written by Set_AllowedSticker, but the draw reads list_stickers_cycle,
    /// not this flag.
    /// </summary>
    [System.Serializable]
    private class Sticker_Group
    {
        [SerializeField]
        public bool selected;

        [SerializeField, Space(10f)]
        public Sprite sticker;
    }




    /// <summary>
    /// Holds the palette number (0 to 23) before remapping, not the array slot. Every lookup passes
    /// it through ConvertIndex first.
    /// </summary>
    private int indexCurrentColor;
    private int indexCurrentTexture;
    private int current_sticker_index;
    /// <summary>
    /// The allowed sticker indices, in the order they were enabled. Enabling the same index twice
    /// adds it twice, and each disable removes one copy.
    /// </summary>
    private List<int> list_stickers_cycle;
    /// <summary>
    /// A shrinking bag of indices not yet drawn in the current round. Drawing removes one, and
    /// Init_CycleSticker refills the bag from list_stickers_cycle.
    /// </summary>
    private List<int> list_stickers_temp;

    void Awake ()
    {
        instance         = this;
        list_stickers_cycle     = new List<int>();
        list_stickers_temp     = new List<int>();
    }

    /// <summary>
    /// Restores the saved palette number and applies it. The t argument of 1 is passed through to
    /// Player.Set_Color.
    /// </summary>
    public void Init_Colors ()
    {
        indexCurrentColor = Local_Settings.instance.Get_IndexCurrentColor ();

        Set_Colors (indexCurrentColor, 1f);
    }

    /// <summary>
    /// Applies palette 0, which maps to slot 5, and resets indexCurrentColor to 0 through
    /// Set_Colors without changing the saved value.
    /// </summary>
    public void Init_MainColor ()
    {
        Set_Colors (0, 1f);
    }

    /// <summary>
    /// Only advances and saves the palette number, wrapping 23 to 0. It does not repaint anything,
    /// so call Set_Colors or Init_Colors afterwards to show the change.
    /// </summary>
    public void Set_NextColor ()
    {
        indexCurrentColor++;
        // With 24 palettes numbered 0 to 23, for example 23 + 1 = 24 wraps back to 0.
        if (indexCurrentColor > 23)
        {
            indexCurrentColor = 0;
        }
        Local_Settings.instance.Set_IndexCurrentColor (indexCurrentColor);
    }

    /// <summary>
    /// Returns a fresh array of {top, down, index} platform colours for the current palette. For
    /// example, with indexCurrentColor 2, ConvertIndex gives slot 1.
    /// </summary>
    public Color[] Get_ColorsForPlatform ()
    {
        return new Color[]{
            arr_color_group [ConvertIndex (indexCurrentColor)].c_platform,
            arr_color_group [ConvertIndex (indexCurrentColor)].c_platform_down,
            arr_color_group [ConvertIndex (indexCurrentColor)].c_platform_index
        };
    }

    /// <summary>
    /// Always reads palette 0, which ConvertIndex maps to slot 5, whatever palette is currently
    /// active.
    /// </summary>
    public Color[] Get_ColorsForPlatformMain ()
    {
        return new Color[]{
            arr_color_group [ConvertIndex(0)].c_platform,
            arr_color_group [ConvertIndex(0)].c_platform_down,
            arr_color_group [ConvertIndex(0)].c_platform_index
        };
    }

    /// <summary>
    /// Applies one palette to every colour target at once. t is handed to Player.Set_Color
    /// unchanged. Most targets change at once, but the jump gradient tint tweens to its new colour
    /// over 0.3 s after a 2 s delay.
    /// </summary>
    public void Set_Colors (int index, float t)
    {
        int _i = 0;

        // Every case chooses the same slot ConvertIndex returns for that index (for example 8 → 19
        // and 21 → 0), then runs the same eight assignments. Keep the two tables in step when
        // adding or reordering palettes.
        switch (index)
        {
        // An index outside 0 to 23 matches no case, so nothing is repainted, yet indexCurrentColor
        // is still set to that index below.
        case 0:
            _i = 5;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            // This tween is separate from the immediate SetColor calls in Set_JumpEffect, so a
            // jump within the 2.3 s window can be overwritten when this tween runs.
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 1:
            _i = 6;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 2:
            _i = 1;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 3:
            _i = 4;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 4:
            _i = 3;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 5:
            _i = 7;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 6:
            _i = 9;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 7:
            _i = 2;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 8:
            _i = 19;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 9:
            _i = 20;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 10:
            _i = 22;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 11:
            _i = 11;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 12:
            _i = 8;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 13:
            _i = 10;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 14:
            _i = 21;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 15:
            _i = 13;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 16:
            _i = 12;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 17:
            _i = 23;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 18:
            _i = 14;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 19:
            _i = 15;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 20:
            _i = 16;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 21:
            _i = 0;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 22:
            _i = 17;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;

        case 23:
            _i = 18;
            background_mat.SetColor ("_TopColor", arr_color_group [_i].c_back_gr_top);
            background_mat.SetColor ("_BottomColor", arr_color_group [_i].c_back_gr_bottom);
            foreground_spRend.color = arr_color_group [_i].c_foreground;
            fog_rend.material.SetColor ("_Color", arr_color_group [_i].c_fog);
            Player.instance.Set_Color (arr_color_group [_i].c_player, t);
            Obstacle_Controller.instance.Set_Color (arr_color_group [_i].c_obstacles);
            mat_JumpGrad.DOColor (arr_color_group [_i].c_jump_eff, "_TintColor", 0.3f).SetDelay (2f);
            light_FillBar.color = arr_color_group [_i].c_fill_bar;
            break;
        }

        // Stores the palette number, not the slot, so the later ConvertIndex lookups in the
        // getters and Set_JumpEffect resolve to the slot just applied.
        indexCurrentColor = index;
    }

    /// <summary>
    /// Maps a palette number to its slot in arr_color_group. Each of 0 to 23 gives a different slot
    /// from 0 to 23, so the mapping is one to one.
    /// </summary>
    public int ConvertIndex (int _index)
    {
        switch (_index)
        {
        case 0:
            return 5;
        case 1:
            return 6;
        case 2:
            return 1;
        case 3:
            return 4;
        case 4:
            return 3;
        case 5:
            return 7;
        case 6:
            return 9;
        case 7:
            return 2;
        case 8:
            return 19;
        case 9:
            return 20;
        case 10:
            return 22;
        case 11:
            return 11;
        case 12:
            return 8;
        case 13:
            return 10;
        case 14:
            return 21;
        case 15:
            return 13;
        case 16:
            return 12;
        case 17:
            return 23;
        case 18:
            return 14;
        case 19:
            return 15;
        case 20:
            return 16;
        case 21:
            return 0;
        case 22:
            return 17;
        case 23:
            return 18;
        }
        // Any number outside 0 to 23 falls back to slot 0, the same slot palette 21 uses.
        return 0;
    }

    /// <summary>
    /// Stores the index without checking it. The check happens only when Get_CurrentTexture indexes
    /// arr_texture_group.
    /// </summary>
    public void Set_CurrentTextureIndex (int _index)
    {
        indexCurrentTexture = _index;
    }

    /// <summary>
    /// Gives the first platform the current texture and the current palette's three platform
    /// colours.
    /// </summary>
    public void Update_FirstPlatformTexture ()
    {
        Texture t = Get_CurrentTexture ();
        Game_Manager.instance.Get_FirstPlatform ().Set_Texture (t);
        // Each Get_ColorsForPlatform call builds a new array, so this line builds three arrays and
        // uses one element from each.
        Game_Manager.instance.Get_FirstPlatform ().Set_ColorData (Get_ColorsForPlatform () [0], Get_ColorsForPlatform () [1], Get_ColorsForPlatform () [2]);
    }

    /// <summary>
    /// Throws if indexCurrentTexture is outside arr_texture_group.
    /// </summary>
    public Texture Get_CurrentTexture ()
    {
        return arr_texture_group [indexCurrentTexture].texture;
    }

    /// <summary>
    /// Draws without replacement from list_stickers_temp and records the result in
    /// current_sticker_index. Once the bag is empty it is refilled first.
    /// </summary>
    void Set_RandomSticker ()
    {
        // Refilling here starts a new round only after every sticker in the previous round has
        // been drawn.
        if (list_stickers_temp.Count == 0)
        {
            Init_CycleSticker ();
        }
        // Random.Range with int arguments excludes the upper bound, so _ind is always a valid
        // position in the list.
        int _ind = Random.Range (0, list_stickers_temp.Count);
        current_sticker_index = list_stickers_temp[_ind];
        // Removes by value. Duplicate allowed entries leave a copy behind, so that sticker can
        // come up again in the same round.
        list_stickers_temp.Remove (current_sticker_index);
    }

    /// <summary>
    /// Returns null when no sticker is allowed. Otherwise it draws a new sticker on every call, so
    /// calling it twice advances the cycle twice.
    /// </summary>
    public Sprite Get_CurrentSticker ()
    {
        if (list_stickers_cycle.Count == 0)
        {
            return null;
        }
        Set_RandomSticker ();
        return arr_sticker_group [current_sticker_index].sticker;
    }

    /// <summary>
    /// Refills the bag with every allowed index. When more than one is allowed, it leaves out the
    /// one just shown, so a round never starts with the sticker that ended the last one.
    /// </summary>
    public void Init_CycleSticker ()
    {
        list_stickers_temp.Clear ();
        for (int i = 0; i < list_stickers_cycle.Count; i++)
        {
            list_stickers_temp.Add (list_stickers_cycle [i]);
        }
        // With exactly one allowed sticker it stays in the bag, so it repeats.
        // current_sticker_index starts at 0, so the first refill also leaves out index 0 when it
        // is allowed alongside others.
        if (list_stickers_temp.Count > 1)
        {
            list_stickers_temp.Remove (current_sticker_index);
        }
    }

    /// <summary>
    /// Throws if i is outside arr_sticker_group. The change reaches the draw pool only at the next
    /// refill, because list_stickers_temp is not touched here.
    /// </summary>
    public void Set_AllowedSticker (int i, bool b)
    {
        arr_sticker_group [i].selected = b;
        if (b)
        {
            list_stickers_cycle.Add (i);
        }
        else
        {
            list_stickers_cycle.Remove (i);
        }
    }

    /// <summary>
    /// Restarts the fill animation from scratch: existing tweens are killed, the bar is placed 10
    /// units below y and the light is switched off, then both tween linearly over t seconds. For
    /// example, y = 3 and t = 2 starts the bar at local Y −7, moves its world Y to 3 and raises
    /// intensity from 0 to 2.5 over 2 s.
    /// </summary>
    public void FillBarProcess (float y, float t)
    {
        // Without these kills, an older tween could keep moving the bar or light after the reset
        // below.
        trans_Fill_Bar.DOKill ();
        light_FillBar.DOKill ();
        // The start point is set in local space, but DOMoveY below tweens world Y, so the travel
        // is exactly 10 units only when the parent adds no Y offset or scale.
        trans_Fill_Bar.localPosition = new Vector3 (0, y - 10f, 0);
        light_FillBar.intensity = 0f;
        // Linear easing keeps both the bar's motion and the light's intensity proportional to
        // elapsed time over the same duration t.
        trans_Fill_Bar.DOMoveY (y, t).SetEase (Ease.Linear);
        light_FillBar.DOIntensity (2.5f, t).SetEase (Ease.Linear);
    }

    /// <summary>
    /// Fades only the light to 0 over 0.7 s. The bar's transform stays where FillBarProcess left
    /// it.
    /// </summary>
    public void FillBarHide ()
    {
        light_FillBar.DOKill ();
        light_FillBar.DOIntensity (0f, 0.7f).SetEase (Ease.Linear);
    }

    /// <summary>
    /// Sets local rotation directly, so it does not touch the position tween that DOMoveY runs.
    /// </summary>
    public void Set_FillBarRotation (Vector3 _v)
    {
        trans_Fill_Bar.localEulerAngles = _v;
    }

    /// <summary>
    /// Shows a flash at v: x scale grows with pl_count, z scale tweens up, and the tint fades out.
    /// With the default pl_count of 0 the x scale is 0, and with no colour the current palette's
    /// jump colour is used.
    /// </summary>
    public void Set_JumpEffect (Vector3 v, int pl_count = 0, Color? new_color = null)
    {
        trans_JumpGrad.position = v;

        float _fl = 4.15f;

        // For example, pl_count 3 gives an x scale of 3 × 4.15 = 12.45. The y scale is fixed, and
        // z starts at 0 so the tween below grows it from nothing.
        trans_JumpGrad.localScale = new Vector3 (pl_count * _fl, 14.40574f, 0f);
        trans_JumpGrad.DOScaleZ (5f, 0.3f).SetEase (Ease.OutQuint);

        // A Color? compared with null is the same as checking HasValue, so Color.clear still
        // counts as a supplied colour.
        if (new_color != null)
        {
            mat_JumpGrad.SetColor ("_TintColor", new_color.Value);
        }
        else
        {
            mat_JumpGrad.SetColor ("_TintColor", arr_color_group [ConvertIndex (indexCurrentColor)].c_jump_eff);
        }

        // When the 1.5 s fade ends, z scale drops back to 0 and alpha returns to 0.5, so the next
        // call starts from that alpha whether or not it sets a colour.
        mat_JumpGrad.DOFade (0f, "_TintColor", 1.5f).SetEase (Ease.OutQuint).OnComplete (delegate () {
            trans_JumpGrad.localScale = new Vector3 (trans_JumpGrad.localScale.x, trans_JumpGrad.localScale.y, 0f);
            mat_JumpGrad.DOFade (0.5f, "_TintColor", 0.1f);
        });
    }

    /// <summary>
    /// The delay is in seconds and is passed straight through to the coroutine.
    /// </summary>
    public void DO_EartQuake (Vector3 v, float delay)
    {
        StartCoroutine (IE_Quake (v, delay));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the quake is delayed longer when Time.timeScale is below
    /// 1. The coroutine also stops if this object is disabled before the delay ends.
    /// </summary>
    IEnumerator IE_Quake (Vector3 v, float d = 0f)
    {
        yield return new WaitForSeconds (d);
        Quake_Anim.transform.position = v;
        Quake_Anim.Play ();
    }

    /// <summary>
    /// Starts at most one popup per call. If no pooled effect is ready, the score text is not
    /// shown.
    /// </summary>
    public void Add_Score_Effect (Vector3 v, string str)
    {
        for (int i = 0; i < arr_ScoreEff.Length; i++)
        {
            if (arr_ScoreEff [i].Is_Ready ())
            {
                arr_ScoreEff [i].Process (v, str);
                break;
            }
        }
    }

    /// <summary>
    /// Gives each new particle a random start size between scale_min and scale_max. Particles
    /// already emitted keep their size.
    /// </summary>
    public void RescaleParticles (float scale_min, float scale_max)
    {
        ParticleSystem.MainModule _m = p_sys_stars.main;
        ParticleSystem.MinMaxCurve _c = new ParticleSystem.MinMaxCurve (scale_min, scale_max);
        _m.startSize = _c;
    }

    public void Show_SUN ()
    {
        // A slide out still running would hide the sun once it ends.
        trans_SUN.DOKill();
        trans_SUN.gameObject.SetActive(true);
        trans_SUN.DOLocalMove(sun_active_pos, 0.7f).SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// Slides the sun out over 0.5 s and deactivates it only when the tween ends. If Show_SUN runs
    /// first it kills this tween, so the deactivation never happens.
    /// </summary>
    public void Hide_SUN ()
    {
        trans_SUN.DOLocalMove (sun_inactive_pos, 0.5f).SetEase (Ease.Linear).OnComplete(delegate() {
            trans_SUN.gameObject.SetActive(false);
        });
    }
}
