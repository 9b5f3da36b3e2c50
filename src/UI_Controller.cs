/*
 * Drives every screen of the game's interface (menu, header, in-game HUD, second-chance prompt,
 * game over, level-up, shop and pop-ups) by enabling canvases and running DOTween animations, and
 * forwards button presses to the game's singleton systems. Start wires button listeners and
 * subscribes to Game_Manager's score, best and crystal events, so displayed numbers change only
 * when those events fire. Screen changes are chained as coroutines that fade the screen, wait,
 * swap canvases, then move the camera or reset the game. Hide methods often start a dummy tween as
 * a timer so a canvas is disabled only after its fade-out has had time to run. Pop-ups share one
 * popup canvas, and each close turns the whole canvas off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Single scene-wide controller; other systems reach it through the static instance set in Awake.
/// </summary>
public class UI_Controller : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake with no duplicate check, so if several controllers exist the last one to
	/// wake wins.
	/// </summary>
	public static UI_Controller instance;

	[Space(10)]
	[SerializeField] EventSystem event_System;

	[Space(10)]
	[SerializeField] SpriteRenderer fade_screen;


	#region HEADER

	[Space(10)]
	[Header ("__________________HEADER________________________")]

	[SerializeField] private RectTransform rect_name;
	/// <summary>
	/// Fades the title block; rect_name moves it on and off screen.
	/// </summary>
	[SerializeField] private CanvasGroup canvas_name;

	[SerializeField] private RectTransform rect_crystall;
	[SerializeField] private CanvasGroup canvas_crystall;
	[SerializeField] private Text text_crystall;

	#endregion


	#region INGAME
	
	[Space(10)]
	[Header ("_________________InGame_______________________")]
	[SerializeField] Canvas inGame_canvas;
	[SerializeField] CanvasGroup content_canvas_group;

	[SerializeField] Animation best_anim;
	[SerializeField] Text text_inGameScore;
	[SerializeField] Text text_inGameCrystall;

	/// <summary>
	/// Life icons in slot order. Each icon's child 1 is an Image that Init_Lives and Add_Life
	/// switch on to show a filled life. The array must hold at most 8 entries, because Init_Lives
	/// indexes lifeSlotsPosX with the same index.
	/// </summary>
	[SerializeField] Transform[] trans_lives_array;
	
	[SerializeField] Image imgLevelBar;
	[SerializeField] Text txtLevelCurrent;
	[SerializeField] Text txtLevelNext;

	/// <summary>
	/// Second-chance prompt; imgTimer is its countdown bar.
	/// </summary>
	[SerializeField] CanvasGroup cgSecondChance;
	[SerializeField] Image imgTimer;
	[SerializeField] Button btnContinue;
	[SerializeField] Button btnSkip;
	
	#endregion


	#region POPUP
	
	[Space(15)]
	[Header ("_________________POPUP_______________________")]
	[SerializeField] Canvas popup_canvas;
	[SerializeField] PopUp_NOADS pp_noads;
	[SerializeField] PopUp_GIFT pp_gift;
	[SerializeField] PopUp_SKINS pp_skin;
	[SerializeField] Wheel_Controller pp_wheel;
	[SerializeField] PopUp_SETTINGS pp_settings;
	[SerializeField] PopUp_RATE pp_rate;
	
	[Space(10)]
	[SerializeField] GameObject go_GamePlay;

	#endregion 

	
	#region MAIN
	
	[Space(15)]
	[Header ("____________________Main______________________")]
	[SerializeField] Canvas canvas_main;
	[SerializeField] CanvasGroup canvas_scores;
	[SerializeField] Button btn_Play;
	
	[SerializeField] CanvasGroup cgSocials;
	[SerializeField] Button btn_FB;
	[SerializeField] Button btn_TW;
	[SerializeField] Button btn_IN;

	[SerializeField] Button btn_Settings;
	[SerializeField] Button btn_Social;
	[SerializeField] Button btn_Shop;
	[SerializeField] Button btn_NoADS;
	[SerializeField] Button btn_Leader;
	[SerializeField] Button btn_Rate;
	[SerializeField] Text text_MenuBest;
	[SerializeField] NoAds_Flipper noads_Flipper;

	#endregion


	#region OVER

	[Space(20)]
	[Header ("___________________GOver_______________________")]
	[SerializeField] Canvas canvas_gover;
	[SerializeField] CanvasGroup cgroup_scores;
	/// <summary>
	/// Offer button on the game-over screen. Offer_Click picks which pop-up it opens from
	/// Game_Manager's current offer.
	/// </summary>
	[SerializeField] Button btn_G_Right_Panel;
	[SerializeField] Button btn_RePlay;
	[SerializeField] Button btn_G_Settings;
	[SerializeField] Button btn_Missions;
	[SerializeField] Button btn_G_Home;
	
	/// <summary>
	/// Three alternative faces of the offer button; Show_GameOver activates exactly one per offer,
	/// except for Offer_Enum.Nothing.
	/// </summary>
	[Space(7)]
	[SerializeField] GameObject go_VIDEO;
	[SerializeField] GameObject go_UNLOCK;
	[SerializeField] GameObject go_GIFT;

	[Space(7)]
	[SerializeField] GameObject go_NewBest;
	[SerializeField] GameObject go_NormalBest;
	[SerializeField] Text text_GOverScore;
	[SerializeField] Text text_GOverBest;
	
	#endregion


	#region LEVEL UP

	[Space(20)]
	[Header ("____________________LEVEL UP_______________________")]
	[SerializeField] Canvas levelUp_canvas;
	[SerializeField] Button btn_Next;
	[SerializeField] RectTransform rect_levelUp;
	/// <summary>
	/// Needs at least three entries: 0 and 2 are faded in, and 1 shows the level number.
	/// </summary>
	[SerializeField] Text[] txt_levelUp;
	[SerializeField] ParticleSystem pSys_Confetti;

	#endregion


	#region SHOP

	[Space(20)]
	[Header ("____________________SHOP_______________________")]
	[SerializeField] Canvas shop_canvas;

	[Space(7)]
	[SerializeField] Button btn_Skins;
	[SerializeField] Button btn_Colors;
	[SerializeField] Button btn_Stickers;
	[SerializeField] Button btn_Textures;

	[Space(7)]
	[SerializeField] RectTransform scroll_SKINS, scroll_COLORS, scroll_TEXTURES, scroll_STICKERS;

	[Space(7)]
	[SerializeField] Button btn_back_shop;

	[Space(7)]
	[SerializeField] RectTransform right_popup;
	[SerializeField] RectTransform scrollers_parent;
	[SerializeField] RectTransform crystall_parent;

	[Space(7)]
	[SerializeField] Color selected_mode_color;
	/// <summary>
	/// Currently open shop tab, from 1 to 4. It starts at 0, so the first Select_ShopMode(1) is not
	/// skipped and finds no previous scroller to hide.
	/// </summary>
	private int current_shop_index;
	/// <summary>
	/// Anchored Y that Show_Shop slides the scroller parent to; Hide_Shop sends it to -200.
	/// </summary>
	public float scrollersY = 980;

	[Space(7)]
	[Header ("_skins_")]
	[SerializeField] Item_Skin[] skin_array;

	[Space(7)]
	[Header ("_colors_")]
	[SerializeField] Item_Color[] color_array;

	[Space(7)]
	[Header ("_stickers_")]
	[SerializeField] Item_Sticker[] sticker_array;

	[Space(7)]
	[Header ("_textures_")]
	[SerializeField] Item_Texture[] texture_array;
	/// <summary>
	/// Index of the selected skin in skin_array, or -1 for none; Init_Shop sets -1 before its first
	/// selection.
	/// </summary>
	private int current_skin_index;
	private int current_texture_index;

	#endregion


	void Awake ()
	{
		// Set in Awake so other components can use UI_Controller.instance from their own Start.
		instance = this;
	}
	
	void Start ()
	{
	
	   	// main:
		btn_Play.onClick.AddListener(() => Button_Click("play"));
		// Every menu button goes through Button_Click, which also plays the click sound, so new
		// buttons should be routed the same way.
		btn_Shop.onClick.AddListener(() => Button_Click("shop_open"));
		btn_Settings.onClick.AddListener(() => Button_Click("settings"));

		btn_Social.onClick.AddListener(() => Button_Click("social"));
		btn_TW.onClick.AddListener(() => Button_Click("tw"));
		btn_FB.onClick.AddListener(() => Button_Click("fb"));
		btn_IN.onClick.AddListener(() => Button_Click("in"));

		btn_NoADS.onClick.AddListener(() => Button_Click("open_NOADS_popup"));
		btn_Rate.onClick.AddListener(() => Button_Click("rate"));
		btn_Leader.onClick.AddListener(() => Button_Click("leader"));

		// gameover:
		btn_RePlay.onClick.AddListener(() => Button_Click("replay"));
		// The offer button goes through Offer_Click because its action depends on the current
		// offer, not on a fixed string.
		btn_G_Right_Panel.onClick.AddListener(() => Offer_Click());
		btn_Missions.onClick.AddListener(() => Button_Click("missions_open"));
		btn_G_Settings.onClick.AddListener(() => Button_Click("settings"));
		btn_G_Home.onClick.AddListener(() => Button_Click("home"));

		// shop:
		btn_Skins.onClick.AddListener(() => Select_ShopMode(1));
		// Textures are tab 3 and stickers are tab 4, matching the cases in Select_ShopMode and
		// Disable_ShopScrollers.
		btn_Colors.onClick.AddListener(() => Select_ShopMode(2));
		btn_Textures.onClick.AddListener(() => Select_ShopMode(3));
		btn_Stickers.onClick.AddListener(() => Select_ShopMode(4));
		btn_back_shop.onClick.AddListener(() => Button_Click("shop_close"));
	
		// levelup:
		btn_Next.onClick.AddListener(() => Next_Level());
		// 2nd chance:
		btnContinue.onClick.AddListener(() => Button_Click("continue"));
		// Continue and skip both close the prompt through Button_Click; HideSecondChance also
		// kills the countdown so its own game over does not fire.
		btnSkip.onClick.AddListener(() => Button_Click("skip"));


		// Game_Manager.instance must already exist here, so Game_Manager has to set its instance
		// before this Start runs. One score change updates three displays.
		Game_Manager.instance.OnScoreChange += Update_InGame_Score;
		Game_Manager.instance.OnScoreChange += Update_GOver_Score;
		Game_Manager.instance.OnScoreChange += Update_ProgressLevel;
		
		Game_Manager.instance.OnBestChange += Update_Menu_Best;
		Game_Manager.instance.OnBestChange += Update_GOver_Best;
		
		Game_Manager.instance.OnNewBest += Show_Best_Anim;
		Game_Manager.instance.OnCrystallChange += Update_InGame_Crystall;
		Game_Manager.instance.OnCrystallChange += Update_Crystall;

		// Input stays off for the 3 second delay before LateStart, so nothing can be tapped while
		// the screens are still hidden.
		event_System.enabled = false;

		// The shop loads saved item states before any screen is shown.
		Init_Shop ();

		// Every screen starts hidden; LateStart brings up the main menu, header and crystal
		// counter.
		Hide_GOver ();
		Hide_Shop ();
		Hide_Main ();
		Hide_PopUPs ();

		// Invoked by name, so renaming LateStart silently stops the intro.
		Invoke ("LateStart", 3);
	}

	void LateStart ()
	{
		// Input comes back on at the same time the menu appears.
		event_System.enabled = true;

		Show_Main ();
		Show_Header ();

		Show_Crystall ();

		// inital game reset:
		Game_Manager.instance.Init_Game ();
	}

	void Offer_Click ()
	{
		// Offer_Enum.Nothing does nothing. Every other offer maps to the matching pop-up action in
		// Button_Click.
		switch (Game_Manager.instance.Get_CurrentOffer ()) {
		case Offer_Enum.Nothing:
			break;
		case Offer_Enum.New_Content:
			Button_Click ("open_Unlock_popup");
			break;
		case Offer_Enum.Video_Wheel:
			Button_Click ("open_Wheel_popup");
			break;
		case Offer_Enum.Gift_Crystall:
			Button_Click ("open_GIFT_popup");
			break;
		}
	}


	/// <summary>
	/// Dispatches a button action by its string key. Unknown keys fall through the switch but still
	/// play the click sound afterwards.
	/// </summary>
	void Button_Click (string action)
	{
		switch (action) {
		case "play":
			// The game starts before the UI coroutine runs; To_MainGame then hides the menu and
			// shows the HUD.
			Game_Manager.instance.Start_Game (0.3f);
			StartCoroutine (To_MainGame ());
			break;
		case "replay":
			// The interstitial check runs before the fade-and-restart coroutine.
			Monetization_System.instance.Check_Inter();
			StartCoroutine (To_OverGame ());
			break;
		case "home":
			StartCoroutine (To_OverMain ());
			break;
		case "settings":
			Open_SETTINGS_PP ();
			break;
		case "social":
			Switch_Socials();
			break;
		case "rate":
			Monetization_System.instance.Rate();
			break;
		case "leader":
			Monetization_System.instance.Show_LeaderBoard ();
			break;
		case "fb":
			Monetization_System.instance.TO_FB_Jalrotra ();
			break;
		case "tw":
			Monetization_System.instance.TO_TW_Jalrotra ();
			break;
		case "in":
			Monetization_System.instance.TO_INSTAGRAM_Jalrotra ();
			break;

		case "shop_open":
			StartCoroutine (To_MainShop ());
			break;
		case "shop_close":
			StartCoroutine (To_ShopMain ());
			break;

		case "open_Unlock_popup":
			Open_UNLOCK_PP ();
			break;
		case "open_NOADS_popup":
			Open_NOADS_PP ();
			break;
		// Shares the settings pop-up with the "settings" key.
		case "open_MODES_popup":
			Open_SETTINGS_PP ();
			break;
		case "open_GIFT_popup":
			Open_GIFT_PP ();
			break;
		case "open_Wheel_popup":
			Open_WHEEL_PP ();
			// Each opening of the wheel also increments the stored spin counter.
			Local_Settings.instance.Increment_Spin ();
			break;
		
		case "missions_open":
			Mission_System.instance.Show_PopUp ();
			break;

		case "continue":
			// The prompt is hidden immediately after the reward video is requested; the countdown
			// tween is killed, so it cannot end the game.
			Monetization_System.instance.Show_RewardVideo();
			HideSecondChance();
			break;
		case "skip":
			HideSecondChance();
			// Skip ends the game itself with a 0.5 second delay, because HideSecondChance killed
			// the countdown that would otherwise call Game_Over.
			Game_Manager.instance.Game_Over(0.5f);
			break;
		}

		Audio_Manager.instance._Play(AudioName.SOFT_CLICK);
	}


	/// <summary>
	/// Returns from game over to the menu behind a fade. Fade_Screen(0.7) reaches full cover after
	/// 0.35 s, which is when the wait ends, so the screen swap and the level reset happen while the
	/// screen is covered.
	/// </summary>
	IEnumerator To_OverMain ()
	{
		Fade_Screen (0.7f);
		yield return new WaitForSeconds (0.35f);

		Hide_GOver ();
		Show_Main ();

		// The camera moves back to the menu view, then the player and all platforms are reset, and
		// a first platform is created for the menu scene.
		Camera_Controller.instance.ToMenuView(5, 0.3f);
		
		Player.instance.Reset();
		Player.instance.Hide_LightAura ();

		Game_Manager.instance.Destroy_PlatformAll();
		Effect_Manager.instance.Hide_SUN();
		Effect_Manager.instance.Init_MainColor ();
		Game_Manager.instance.Init_FirstPlatform ();

		yield return new WaitForSeconds(0.35f);
	}

	IEnumerator To_MainShop()
	{
		// The menu and header go out first; the shop slides in 0.3 s later and the camera is
		// lowered to -2.7.
		Hide_Main ();
		Hide_Header ();
		Show_Crystall ();

		yield return new WaitForSeconds(0.3f);

		Show_Shop ();
		Camera_Controller.instance.Move_Y (-2.7f, 0.4f);
	}

	IEnumerator To_ShopMain()
	{
		// Reverse of To_MainShop: the shop slides out, and after 0.2 s the menu returns and the
		// camera goes back up to -1.7.
		Hide_Shop ();

		yield return new WaitForSeconds(0.2f);

		Show_Main ();
		Show_Header ();
		Show_Crystall ();

		Camera_Controller.instance.Move_Y (-1.7f, 0.4f);
	}

	IEnumerator To_MainGame ()
	{
		// Waiting zero seconds still defers the swap to a later frame, after Start_Game has been
		// called in Button_Click.
		yield return new WaitForSeconds(0);

		Hide_Main ();
		Hide_Header ();
		Hide_Crystall ();

		Show_InGame ();
	}

	/// <summary>
	/// Used for replay and for the next level. Fade_Screen(1.2) takes 0.6 s to reach full cover,
	/// while the swap happens after 0.35 s. All platforms are destroyed before a new game starts
	/// with a 0.1 delay.
	/// </summary>
	IEnumerator To_OverGame ()
	{
		Fade_Screen (1.2f);
		yield return new WaitForSeconds (0.35f);

		Hide_GOver ();
		Hide_Header ();
		Hide_Crystall ();

		Show_InGame ();
		Game_Manager.instance.Destroy_PlatformAll();
		Game_Manager.instance.Start_Game(0.1f);
	}

	/// <summary>
	/// True when the last run ended in a level completion rather than a loss; it is passed to
	/// Show_GameOver.
	/// </summary>
	bool finish;
	/// <summary>
	/// A loss shows the full game-over screen with header and crystals; To_GameFinish instead shows
	/// the level-up overlay over a reduced game-over screen.
	/// </summary>
	public void To_GameOver ()
	{
		finish = false;
		Show_GameOver ();
		Show_Header ();
		Show_Crystall ();
		Hide_InGame ();
	}

	public void To_GameFinish ()
	{
		finish = true;
		Hide_InGame ();
		Show_GameOver (finish);
		Show_LevelUp ();
	}

	void Show_Header ()
	{
		canvas_name.DOFade(1, 0.4f).SetEase(Ease.OutCubic); 

		// iPhone X gets its own header positions both on screen and off screen.
		if (UI_IphoneX.Is_IphoneX ()) {
			rect_name.DOAnchorPosY (-200, 0.4f).SetEase(Ease.OutCubic);
		} else {
			rect_name.DOAnchorPosY (-111f, 0.4f).SetEase(Ease.OutCubic);
		}
	}
	void Hide_Header ()
	{
		canvas_name.DOFade(0, 0.4f).SetEase(Ease.OutCubic);

		if (UI_IphoneX.Is_IphoneX ()) {
			rect_name.DOAnchorPosY (350, 0.4f).SetEase(Ease.OutCubic);
		} else {
			rect_name.DOAnchorPosY (400, 0.4f).SetEase(Ease.OutCubic);
		}
	}

	/// <summary>
	/// Fades the crystal counter in and, unless change_pos is false, also slides it into its
	/// device-specific position.
	/// </summary>
	void Show_Crystall (bool change_pos = true)
	{
		canvas_crystall.DOFade(1, 0.4f).SetEase(Ease.OutCubic); 

		if (change_pos) {
			if (UI_IphoneX.Is_IphoneX ()) {
				rect_crystall.DOAnchorPosY (-377, 0.4f).SetEase(Ease.OutCubic);
			} else {
				rect_crystall.DOAnchorPosY (-263, 0.4f).SetEase(Ease.OutCubic);
			}
		}
	}
	/// <summary>
	/// Only fades; the counter keeps its position.
	/// </summary>
	void Hide_Crystall ()
	{
		canvas_crystall.DOFade(0, 0.4f).SetEase(Ease.OutCubic);
	}
	void Update_Crystall (int c)
	{
		text_crystall.text = c.ToString ();
	}

	/// <summary>
	/// The HUD canvas is enabled at once, but its content fades in over 1 s after a 1 s delay.
	/// </summary>
	public void Show_InGame ()
	{
		inGame_canvas.enabled = true;

		// content:
		content_canvas_group.alpha = 0;
		content_canvas_group.DOFade(1, 1.0f).SetDelay(1);

		// best:
		best_anim["best_score"].speed = -1;
		// Setting speed to -1 at time 0 and playing rewinds the best-score badge to its first
		// frame. Show_Best_Anim later plays it forward.
		best_anim["best_score"].normalizedTime = 0.0f;
		best_anim.Play ();
	}

	void Hide_InGame ()
	{
		// The content fades in 0.3 s; the dummy 0.7 s tween below only acts as a timer that
		// disables the canvas afterwards.
		content_canvas_group.DOFade(0, 0.3f);

		float temp_float = 0;
		DOTween.To (() => temp_float, x => temp_float = x, 1, 0.7f).OnComplete (() => {
			inGame_canvas.enabled = false;
		});
	}

	public void Show_Best_Anim ()
	{
		best_anim["best_score"].speed = 1f;
		// Plays the best-score clip forward; the clip must be named "best_score".
		best_anim.Play ();
	}

	public void Update_InGame_Score (int s)
	{
		text_inGameScore.text = s.ToString ();
	}

	public void Update_InGame_Crystall (int s)
	{
		text_inGameCrystall.text = s.ToString ();
	}

	List<Transform> lifeTempList;
	/// <summary>
	/// Local X of each life slot, 50 units apart, with up to eight slots.
	/// </summary>
	float[] lifeSlotsPosX = { 0f, 50f, 100f, 150f, 200f, 250f, 300f, 350f };
	
	/// <summary>
	/// Rebuilds the working list from the full icon array and moves every icon back to its slot.
	/// Icon 0 is shown filled, icons 1 to _max-1 are shown empty, and the rest stay hidden. _max
	/// must not exceed the array length.
	/// </summary>
	public void Init_Lives (int _max)
	{
		lifeTempList = new List<Transform> ();

		for (int i=0; i<trans_lives_array.Length; i++) {
			lifeTempList.Add (trans_lives_array [i]);

			trans_lives_array [i].gameObject.SetActive (false);
			trans_lives_array [i].localPosition = new Vector3 (lifeSlotsPosX [i], trans_lives_array [i].localPosition.y, 0);
		}

		trans_lives_array [0].gameObject.SetActive (true);
		trans_lives_array [0].GetChild(1).GetComponent<Image>().enabled = true;
		
		for (int i=1; i<_max; i++) {
			trans_lives_array [i].gameObject.SetActive (true);
			
			trans_lives_array [i].GetChild(1).GetComponent<Image>().enabled = false;
		}
	}

	/// <summary>
	/// Fills the icons at list positions _currentCount up to _currentCount+_addCount-1. For
	/// example, (1, 2) fills positions 1 and 2. The sum must stay within the list's count.
	/// </summary>
	public void Add_Life (int _currentCount, int _addCount)
	{	
		for (int i=_currentCount; i<(_currentCount + _addCount); i++) {
			lifeTempList [i].GetChild(1).GetComponent<Image>().enabled = true;
		}
	}

	/// <summary>
	/// _currentCount is the count before the loss. With one life left, icon 0 is only hidden and
	/// stays in the list.
	/// </summary>
	public void Remove_Life (int _currentCount)
	{
		if (_currentCount == 1) {
			lifeTempList [0].gameObject.SetActive (false);
			return;
		}
			
		// With 3 lives, icon 2 is hidden, each icon from position 2 onward slides one slot left,
		// and icon 2 is removed, so later indices match the new count.
		lifeTempList [_currentCount-1].gameObject.SetActive (false);

		for (int i=_currentCount-1; i<lifeTempList.Count; i++) {
			lifeTempList [i].DOLocalMoveX(lifeSlotsPosX[i-1], 0.2f);
		}

		lifeTempList.RemoveAt (_currentCount-1);
	}


	void Update_ProgressLevel (int _score)
	{
		// The bar fills only to 0.87 of its length during a level; Complete_ProgressLevel fills it
		// to 1. For example, 50% progress gives a fill of 0.435.
		float prog = 0.87f * Game_Manager.instance.Get_LevelProgress ();

		imgLevelBar.DOFillAmount (prog, 0.5f).SetEase(Ease.OutCubic);
		// The labels show the current level and the one after it.
		txtLevelCurrent.text = Game_Manager.instance.Get_Level ().ToString ();
		txtLevelNext.text = (Game_Manager.instance.Get_Level () + 1).ToString ();
	}

	public void Init_ProgressLevel ()
	{
		imgLevelBar.fillAmount = 0;
		Debug.Log ("fill amount **************");
	}

	public void Complete_ProgressLevel ()
	{
		imgLevelBar.DOFillAmount (1, 0.5f).SetEase (Ease.OutCubic);
	}

	#region 2nd Chance / secondChance

	public void ShowSecondChance ()
	{
		// The prompt is activated and faded in from zero alpha each time.
		cgSecondChance.gameObject.SetActive (true);
		cgSecondChance.alpha = 0;
		cgSecondChance.DOFade(1, 0.2f);

		imgTimer.fillAmount = 0;
		// The 4 second linear countdown ends the game when it completes, unless HideSecondChance
		// kills it first.
		imgTimer.DOFillAmount (1, 4.0f).SetEase (Ease.Linear).OnComplete (() => {
			
			HideSecondChance ();
			Game_Manager.instance.Game_Over (0.5f);

		});
	}

	public void HideSecondChance ()
	{
		// Killing with complete=false skips the OnComplete callback, so an early hide never
		// triggers a game over.
		imgTimer.DOKill (false);
		cgSecondChance.alpha = 0;
		cgSecondChance.gameObject.SetActive (false);
	}


	#endregion


	void Show_Main ()
	{
		// Slides the side buttons in, then pops the three round buttons one by one 0.1 s apart,
		// and scales the play button's child to 0.85.
		canvas_main.enabled = true;
		btn_Leader.GetComponent<RectTransform>().DOLocalMoveX(-355, 0.3f).SetEase(Ease.OutQuart);
		btn_Rate.GetComponent<RectTransform>().DOLocalMoveX(355, 0.3f).SetEase(Ease.OutQuart);

		btn_Social.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
		btn_Settings.transform.DOScale(0.9f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btn_Shop.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);

		btn_NoADS.GetComponent<UI_Spoil_Effect>().Show();

		btn_Play.transform.GetChild (0).DOScale (0.85f, 0.3f).SetDelay (0.3f).SetEase (Ease.OutQuart);

		canvas_scores.DOFade(1, 0.3f).SetEase(Ease.OutQuart);

		
	}
	void Hide_Main ()
	{
		// Mirror of Show_Main with the opposite stagger. The dummy 0.7 s tween disables the menu
		// canvas once the slides have finished.
		canvas_scores.DOFade(0, 0.3f).SetDelay(0.2f).SetEase(Ease.OutQuart);

		btn_Leader.GetComponent<RectTransform>().DOLocalMoveX(-1000, 0.5f).SetEase(Ease.OutCubic);
		btn_Rate.GetComponent<RectTransform>().DOLocalMoveX(1000, 0.5f).SetEase(Ease.OutCubic);

		btn_Social.transform.DOScale(0, 0.2f).SetDelay(0.2f).SetEase(Ease.InBack);
		btn_Settings.transform.DOScale(0, 0.2f).SetDelay(0.1f).SetEase(Ease.InBack);
		btn_Shop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack);

		btn_NoADS.GetComponent<UI_Spoil_Effect>().Hide();

		btn_Play.transform.GetChild (0).DOScale (0f, 0.1f).SetEase (Ease.OutCubic);

		float temp_float = 0;
		DOTween.To (() => temp_float, x => temp_float = x, 1, 0.7f).OnComplete (() => {
			canvas_main.enabled = false;
		});



	}
	public void Update_Menu_Best (int s)
	{
		text_MenuBest.text = s.ToString ();
	}

	void Switch_Socials ()
	{
		// The current state is read from alpha, so a tap during a fade-out, when alpha is above 0,
		// runs the hide branch again.
		if (cgSocials.alpha == 0) {
			cgSocials.DOFade(1, 0.15f).SetEase(Ease.OutQuart); // 0.15
			// Buttons become interactable only when the slide-in ends, and stop being interactable
			// only when the slide-out ends.
			cgSocials.transform.DOLocalMoveX(0, 0.2f).SetEase(Ease.OutQuart).OnComplete(() => {
				cgSocials.interactable = true;
			});
		} else {
			cgSocials.DOFade(0, 0.15f).SetEase(Ease.OutQuart); // 0.15
			cgSocials.transform.DOLocalMoveX(-50, 0.2f).SetEase(Ease.OutQuart).OnComplete(() => {
				cgSocials.interactable = false;
			});
		}
	}
	/// <summary>
	/// Always hides the social buttons, whatever their current state.
	/// </summary>
	public void Hide_Socials ()
	{
		cgSocials.DOFade(0, 0.15f).SetEase(Ease.OutQuart);
		cgSocials.transform.DOLocalMoveX(-50, 0.2f).SetEase(Ease.OutQuart).OnComplete(() => {
			cgSocials.interactable = false;
		});
	}

	/// <summary>
	/// Builds the game-over screen for the current offer. Nothing leaves the offer button
	/// off-screen with no delays. New_Content slides it in but stops the other buttons from moving
	/// (move_Other_Buttons is false). Gift_Crystall and Video_Wheel slide it in and delay the other
	/// buttons by 2 s.
	/// </summary>
	void Show_GameOver (bool _finish = false)
	{
		canvas_gover.enabled = true;

		// On a level finish, the score group is not faded in, and the bottom buttons and missions
		// stay off-screen.
		if (!_finish) {
			cgroup_scores.DOFade(1, 0.3f).SetEase(Ease.OutQuart);
		}

		float wheel_delay = 0;
		float replay_delay = 0;
		bool move_Other_Buttons = true;

		btn_G_Right_Panel.gameObject.SetActive(true);

		switch (Game_Manager.instance.Get_CurrentOffer()) {
		case Offer_Enum.Nothing:
			move_Other_Buttons = true;
			break;
		case Offer_Enum.New_Content:
			go_UNLOCK.SetActive(true);
			go_GIFT.SetActive(false);
			go_VIDEO.SetActive(false);
			
			btn_G_Right_Panel.GetComponent<RectTransform>().DOLocalMoveX(345, 0.3f).SetDelay(0.35f).SetEase(Ease.OutQuart);
			wheel_delay = 2;
			move_Other_Buttons = false;
			break;
		case Offer_Enum.Gift_Crystall:
			go_UNLOCK.SetActive(false);
			go_GIFT.SetActive(true);
			go_VIDEO.SetActive(false);
			
			btn_G_Right_Panel.GetComponent<RectTransform>().DOLocalMoveX(345, 0.3f).SetDelay(0.35f).SetEase(Ease.OutQuart);
			wheel_delay = 2;
			replay_delay = 2;
			break;
		case Offer_Enum.Video_Wheel:
			go_UNLOCK.SetActive(false);
			go_GIFT.SetActive(false);
			go_VIDEO.SetActive(true);

			btn_G_Right_Panel.GetComponent<RectTransform>().DOLocalMoveX(345, 0.3f).SetDelay(0.35f).SetEase(Ease.OutQuart);
			wheel_delay = 2;
			replay_delay = 2;
			break;
		}

		if (move_Other_Buttons && !_finish) {
			// After a gift offer on a loss, settings and home slide up at 2 s and replay scales in
			// at 2.35 s. With no offer they slide up at once and replay scales in at 0.35 s.
			btn_G_Settings.GetComponent<RectTransform>().DOLocalMoveY(-659f, 0.3f).SetDelay(wheel_delay).SetEase(Ease.OutQuart);
			btn_G_Home.GetComponent<RectTransform>().DOLocalMoveY(-659f, 0.3f).SetDelay(wheel_delay).SetEase(Ease.OutQuart);

			btn_RePlay.GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.35f + wheel_delay).SetEase(Ease.OutQuart);
		}

		if (!_finish) {
			btn_Missions.gameObject.SetActive(true);
			btn_Missions.GetComponent<RectTransform>().DOLocalMoveX(-408, 0.3f).SetDelay(0.35f).SetEase(Ease.OutQuart);
		}

		bool newBest = Game_Manager.instance.Is_newBestReady ();
		go_NewBest.SetActive(newBest);
		go_NormalBest.SetActive(!newBest);

		// The Next button is hidden first and only reappears on a finish where the other buttons
		// may move. With a New_Content offer it is not shown here.
		btn_Next.gameObject.SetActive(false);

		if (_finish && move_Other_Buttons) {
			// The delay is 2 s for gift or video offers and 0 with no offer.
			Run.After(replay_delay, delegate {
				btn_Next.gameObject.SetActive(true);
			});
		}

	}

	void Hide_GOver ()
	{
		

		// Moves every game-over button back to the off-screen point that Show_GameOver animates
		// from, so the next showing starts there.
		btn_G_Settings.GetComponent<RectTransform>().anchoredPosition = new Vector2(btn_G_Settings.GetComponent<RectTransform>().anchoredPosition.x, -1100);
		btn_G_Home.GetComponent<RectTransform>().anchoredPosition = new Vector2(btn_G_Home.GetComponent<RectTransform>().anchoredPosition.x, -1100);
		btn_G_Right_Panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1100, btn_G_Right_Panel.GetComponent<RectTransform>().anchoredPosition.y);
		btn_Missions.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, btn_Missions.GetComponent<RectTransform>().anchoredPosition.y);
		
		btn_RePlay.GetComponent<RectTransform>().transform.localScale = Vector3.zero;
		cgroup_scores.DOFade(0, 0.3f).SetEase(Ease.OutQuart);

		float temp_float = 0;
		// The canvas is disabled after 0.1 s, before the 0.3 s score fade has ended.
		DOTween.To (() => temp_float, x => temp_float = x, 1, 0.1f).OnComplete (() => {
			canvas_gover.enabled = false;
			
		});
	}

	public void Update_GOver_Score (int s)
	{
		text_GOverScore.text = s.ToString ();
	}

	public void Update_GOver_Best (int s)
	{
		text_GOverBest.text = s.ToString ();
	}

	void Show_LevelUp ()
	{
	
		levelUp_canvas.enabled = true;
		
		// Shows one less than Game_Manager's current level.
		txt_levelUp [1].text = (Game_Manager.instance.Get_Level () -1).ToString();

		txt_levelUp[0].DOFade(1, 0.5f);
		txt_levelUp[2].DOFade(1, 0.5f);
		txt_levelUp[1].rectTransform.localScale = Vector3.zero;
		// The level number pops in from zero scale to 2.85 with an overshoot.
		txt_levelUp[1].rectTransform.DOScale(2.85f, 0.3f).SetEase(Ease.OutBack);
		
		pSys_Confetti.Play();
	}

	void Hide_LevelUP ()
	{
		levelUp_canvas.enabled = false;
	}

	void Next_Level ()
	{
		// The restart coroutine and its fade start first; the level-up canvas is then disabled at
		// once, without a fade.
		StartCoroutine (To_OverGame());
		Hide_LevelUP ();
	}



	void Show_Shop ()
	{
		shop_canvas.enabled = true;

		btn_back_shop.transform.DOScale(1, 0.3f).SetEase(Ease.OutQuad);
		// Skins and colors come in from the left and textures and stickers from the right, each
		// with its own delay; the scrollers follow after 0.32 s.
		btn_Skins.GetComponent<RectTransform>().DOAnchorPosX(-600, 0.5f).SetEase(Ease.OutQuart);
		btn_Colors.GetComponent<RectTransform>().DOAnchorPosX(-600, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.2f);
		btn_Textures.GetComponent<RectTransform>().DOAnchorPosX(600, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.1f);
		btn_Stickers.GetComponent<RectTransform>().DOAnchorPosX(600, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.3f);

		scrollers_parent.DOAnchorPosY(scrollersY, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.32f);

		right_popup.DOAnchorPosX(483, 0.3f).SetEase (Ease.OutQuad);
		crystall_parent.DOAnchorPosY(723, 0.5f).SetEase(Ease.OutQuad);

	}
	void Hide_Shop ()
	{
		btn_back_shop.transform.DOScale(0, 0.3f).SetEase(Ease.OutQuad);
		btn_Skins.GetComponent<RectTransform>().DOAnchorPosX(-1000, 0.3f).SetEase(Ease.OutQuad);
		btn_Colors.GetComponent<RectTransform>().DOAnchorPosX(-1000, 0.3f).SetEase(Ease.OutQuad);
		btn_Textures.GetComponent<RectTransform>().DOAnchorPosX(1000, 0.3f).SetEase(Ease.OutQuad);
		btn_Stickers.GetComponent<RectTransform>().DOAnchorPosX(1000, 0.3f).SetEase(Ease.OutQuad);

		scrollers_parent.DOAnchorPosY(-200, 0.4f).SetEase(Ease.OutQuart);

		right_popup.DOAnchorPosX(1000, 0.3f).SetEase (Ease.OutQuad);
		crystall_parent.DOAnchorPosY(1000, 0.2f).SetEase(Ease.OutQuad);

		float temp_float = 0;
		// Dummy 0.7 s timer: the shop canvas turns off only after every slide-out has ended.
		DOTween.To (() => temp_float, x => temp_float = x, 1, 0.7f).OnComplete (() => {
			shop_canvas.enabled = false;
		});
	}



	// INIT:
	void Init_Shop ()
	{
		// The skins tab is opened first. Since current_shop_index is still 0, no previous scroller
		// is hidden.
		Select_ShopMode (1);
		
		// Skins
		for (int i=0; i< skin_array.Length; i++) {
			// Skin states are read as integers from PlayerPrefs under each item's ID; a missing
			// key reads as 0.
			int item_state = PlayerPrefs.GetInt (skin_array [i].GetID ());
			skin_array[i].Load_Data (item_state);	
		}
		current_skin_index = -1;
		// current_skin_index was set to -1 just before, so the saved skin is applied even if its
		// index is 0, and no previous skin is deselected.
		int skin_index = Local_Settings.instance.GetCurrentSkinIndex ();
		Item_Skin_Select (skin_index);


		// Colors
		for (int i=0; i< color_array.Length; i++) {
			// Color and sticker states come as strings from Local_Settings, not from PlayerPrefs.
			string item_state = Local_Settings.instance.GetColorState (color_array[i].GetID ());
			color_array [i].Load_Data (item_state);
		}



		// Stickers
		for (int i=0; i<sticker_array.Length; i++) {
			string item_state = Local_Settings.instance.GetStickerState (sticker_array[i].GetID());
			sticker_array[i].Load_Data (item_state);
		}


		// Textures
		for (int i=0; i< texture_array.Length; i++) {
			int item_state = PlayerPrefs.GetInt (texture_array[i].GetID ());
			texture_array[i].Load_Data (item_state);
		}
		current_texture_index = -1;
		// The saved texture index goes to Effect_Manager before the shop item is selected.
		int texture_index = Local_Settings.instance.GetCurrentTextureIndex ();
		Effect_Manager.instance.Set_CurrentTextureIndex (texture_index);
		Item_Texture_Select (texture_index);
	}


	// Mode SELECT:
	void Select_ShopMode (int index)
	{
		// Reselecting the open tab does nothing, so its animations do not restart.
		if (current_shop_index == index) {
			return;
		}

		// hide last mode:
		Disable_ShopScrollers (current_shop_index);
		// setup:
		Disable_ShopButtons ();

		// enable current_index
		current_shop_index = index;
		// The chosen tab's Hit_Zone is disabled and its icon tinted. Its child slides 100 toward
		// the centre (+100 for left-hand tabs, -100 for right-hand ones), and its scroller's
		// pending tweens are killed before it is reactivated and slid to 0.
		switch (index) {
		case 1:
			btn_Skins.GetComponent<Hit_Zone> ().enabled = false;
			btn_Skins.transform.GetChild(0).GetChild(0).GetComponent<Image> ().DOColor (selected_mode_color, 0.4f).SetEase(Ease.OutQuint);
			btn_Skins.transform.GetChild(0).GetComponent<RectTransform> ().DOLocalMoveX (100, 0.3f).SetEase (Ease.OutBounce);
			scroll_SKINS.DOKill ();
			scroll_SKINS.gameObject.SetActive (true);
			scroll_SKINS.DOAnchorPosY (0, 0.4f).SetEase (Ease.OutQuart);
			scroll_SKINS.GetComponent<CanvasGroup> ().DOFade (1, 0.3f).SetEase (Ease.OutQuart);
			break;
		case 2:
			btn_Colors.GetComponent<Hit_Zone> ().enabled = false;
			btn_Colors.transform.GetChild(0).GetChild(0).GetComponent<Image> ().DOColor (selected_mode_color, 0.4f).SetEase(Ease.OutQuint);
			btn_Colors.transform.GetChild(0).GetComponent<RectTransform> ().DOLocalMoveX (100, 0.3f).SetEase (Ease.OutBounce);
			scroll_COLORS.DOKill ();
			scroll_COLORS.gameObject.SetActive (true);
			scroll_COLORS.DOAnchorPosY (0, 0.4f).SetEase (Ease.OutQuart);
			scroll_COLORS.GetComponent<CanvasGroup> ().DOFade (1, 0.3f).SetEase (Ease.OutQuart);
			break;
		case 3:
			btn_Textures.GetComponent<Hit_Zone> ().enabled = false;
			btn_Textures.transform.GetChild(0).GetChild(0).GetComponent<Image> ().DOColor (selected_mode_color, 0.4f).SetEase(Ease.OutQuint);
			btn_Textures.transform.GetChild(0).GetComponent<RectTransform> ().DOLocalMoveX (-100, 0.3f).SetEase (Ease.OutBounce);
			scroll_TEXTURES.DOKill ();
			scroll_TEXTURES.gameObject.SetActive (true);
			scroll_TEXTURES.DOAnchorPosY (0, 0.4f).SetEase (Ease.OutQuart);
			scroll_TEXTURES.GetComponent<CanvasGroup> ().DOFade (1, 0.3f).SetEase (Ease.OutQuart);
			break;
		case 4:
			btn_Stickers.GetComponent<Hit_Zone> ().enabled = false;
			btn_Stickers.transform.GetChild(0).GetChild(0).GetComponent<Image> ().DOColor (selected_mode_color, 0.4f).SetEase(Ease.OutQuint);
			btn_Stickers.transform.GetChild(0).GetComponent<RectTransform> ().DOLocalMoveX (-100, 0.3f).SetEase (Ease.OutBounce);
			scroll_STICKERS.DOKill ();
			scroll_STICKERS.gameObject.SetActive (true);
			scroll_STICKERS.DOAnchorPosY (0, 0.4f).SetEase (Ease.OutQuart);
			scroll_STICKERS.GetComponent<CanvasGroup> ().DOFade (1, 0.3f).SetEase (Ease.OutQuart);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Puts all four tab buttons back in the unselected state: Hit_Zone on, icon white at 50%
	/// alpha, child at anchored zero.
	/// </summary>
	void Disable_ShopButtons ()
	{
		btn_Colors.GetComponent<Hit_Zone> ().enabled = true;
		btn_Colors.transform.GetChild (0).GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
		btn_Colors.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;

		btn_Stickers.GetComponent<Hit_Zone> ().enabled = true;
		btn_Stickers.transform.GetChild (0).GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
		btn_Stickers.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;

		btn_Textures.GetComponent<Hit_Zone> ().enabled = true;
		btn_Textures.transform.GetChild (0).GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
		btn_Textures.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;

		btn_Skins.GetComponent<Hit_Zone> ().enabled = true;
		btn_Skins.transform.GetChild (0).GetChild (0).GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
		btn_Skins.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Slides the given tab's scroller down by 300 and fades it out. Index 0 or any value outside 1
	/// to 4 does nothing.
	/// </summary>
	void Disable_ShopScrollers (int index)
	{
		switch (index) {
		case 1:
			// The scroller is deactivated only after its slide-out ends. Selecting the same tab
			// again within 0.4 s kills this tween, so the callback cannot turn it off.
			scroll_SKINS.DOAnchorPosY (-300, 0.4f).SetEase (Ease.OutQuart).OnComplete(()=>{
				scroll_SKINS.gameObject.SetActive(false);
			});
			scroll_SKINS.GetComponent<CanvasGroup> ().DOFade (0, 0.3f).SetEase (Ease.OutQuart);
			break;
		case 2:
			scroll_COLORS.DOAnchorPosY (-300, 0.4f).SetEase (Ease.OutQuart).OnComplete(()=>{
				scroll_COLORS.gameObject.SetActive(false);
			});
			scroll_COLORS.GetComponent<CanvasGroup> ().DOFade (0, 0.3f).SetEase (Ease.OutQuart);
			break;
		case 3:
			scroll_TEXTURES.DOAnchorPosY (-300, 0.4f).SetEase (Ease.OutQuart).OnComplete(()=>{
				scroll_TEXTURES.gameObject.SetActive(false);
			});
			scroll_TEXTURES.GetComponent<CanvasGroup> ().DOFade (0, 0.3f).SetEase (Ease.OutQuart);
			break;
		case 4:
			scroll_STICKERS.DOAnchorPosY (-300, 0.4f).SetEase (Ease.OutQuart).OnComplete(()=>{
				scroll_STICKERS.gameObject.SetActive(false);
			});
			scroll_STICKERS.GetComponent<CanvasGroup> ().DOFade (0, 0.3f).SetEase (Ease.OutQuart);
			break;
		default:
			break;
		}
	}


	#region SKINS

	/// <summary>
	/// current_skin_index is set only when skin k is unlocked, so a locked one leaves the selected
	/// skin as it is. k must be a valid index into skin_array.
	/// </summary>
	public void Item_Skin_Select (int k)
	{
		// The selected item is marked before the previous one is deselected.
		if (k == current_skin_index) {
			return;
		}

		if (skin_array [k].Is_UnLocked ()) {
			skin_array [k].Select ();

			if (current_skin_index != -1) {
				skin_array [current_skin_index].DeSelect ();
			}

			// Called on every successful skin change.
			Player.instance.Inverse ();
			current_skin_index = k;
		}
	}

	/// <summary>
	/// Unlocks a random locked skin, returns its index through index_output and selects it. At
	/// least one skin must still be locked: with none, Random.Range(0, 0) returns 0 and indexing
	/// the empty list throws.
	/// </summary>
	public void Random_Skin_Unlock (ref int index_output)
	{
		List<Item_Skin> lockedSkins = new List<Item_Skin> ();

		for (int i=0; i<skin_array.Length; i++) {
			if (!skin_array [i].Is_UnLocked ()) {
				lockedSkins.Add (skin_array [i]);
			}
		}

		int randNumber = Random.Range (0, lockedSkins.Count);
		lockedSkins [randNumber].Unlock ();

		// The pool index differs from the array index, so the item reports its own index through
		// Get_INDEX.
		index_output = lockedSkins [randNumber].Get_INDEX ();
		 
		Item_Skin_Select (index_output);
	}

	#endregion

	#region COLORS

	/// <summary>
	/// Only selects the item; unlike skins and textures, the previous color is not deselected here.
	/// </summary>
	void Item_Color_Select (int k)
	{
		color_array [k].Select ();
	}

	/// <summary>
	/// Same process as Random_Skin_Unlock for colors; it needs at least one locked color.
	/// </summary>
	public void Random_Color_Unlock (ref int index_output)
	{
		List<Item_Color> pool = new List<Item_Color> ();
		
		for (int i=0; i<color_array.Length; i++) {
			if (!color_array [i].Is_Unlocked ()) {
				pool.Add (color_array [i]);
			}
		}
		
		int randomIndex = Random.Range (0, pool.Count);
		pool [randomIndex].Unlock ();
		
		index_output = pool[randomIndex].Get_INDEX ();
		
		Item_Color_Select(index_output);
	}

	#endregion

	#region STICKERS

	/// <summary>
	/// Selects a sticker without deselecting others; DeselectAllStickers clears them all when
	/// needed.
	/// </summary>
	void Item_Sticker_Select (int k)
	{
		sticker_array[k].Select ();
	}

	public void DeselectAllStickers() {

		for (int i=0; i<sticker_array.Length; i++) {
			sticker_array[i].DeSelect ();
		}
	}

	/// <summary>
	/// Same process for stickers; it needs at least one locked sticker.
	/// </summary>
	public void Random_Sticker_Unlock (ref int index_output)
	{
		List<Item_Sticker> pool = new List<Item_Sticker> ();
		
		for (int i=0; i<sticker_array.Length; i++) {
			if (!sticker_array [i].Is_Unlocked ()) {
				pool.Add (sticker_array [i]);
			}
		}
		
		int randomIndex = Random.Range (0, pool.Count);
		pool [randomIndex].Unlock ();
		
		index_output = pool[randomIndex].Get_INDEX ();
		
		Item_Sticker_Select(index_output);
	}

	#endregion

	#region TEXTURES

	/// <summary>
	/// Same rules as Item_Skin_Select: the index is recorded only when the texture is unlocked, and
	/// -1 means no previous texture.
	/// </summary>
	public void Item_Texture_Select (int k)
	{
		if (k == current_texture_index) {
			return;
		}

		if (texture_array [k].Is_UnLocked ()) {
			texture_array [k].Select ();
			
			if (current_texture_index != -1) {
				texture_array [current_texture_index].DeSelect ();
			}
			current_texture_index = k;
		}
	}

	/// <summary>
	/// Same process for textures; selection goes through Item_Texture_Select, so the previous
	/// texture is deselected.
	/// </summary>
	public void Random_Texture_Unlock (ref int index_output)
	{
		List<Item_Texture> pool = new List<Item_Texture> ();

		for (int i=0; i<texture_array.Length; i++) {
			if (!texture_array [i].Is_UnLocked ()) {
				pool.Add (texture_array [i]);
			}
		}

		int randomIndex = Random.Range (0, pool.Count);
		pool [randomIndex].Unlock ();

		index_output = pool [randomIndex].Get_INDEX ();
		
		Item_Texture_Select (index_output);
	}

	#endregion 



	// POPUPS:
	void Hide_PopUPs ()
	{
		// All pop-ups share this one canvas, so disabling it hides whichever pop-up is open.
		popup_canvas.enabled = false;
	}


	/// <summary>
	/// Gift, unlock and wheel use sorting order 24 with a screen fade; no-ads, settings and rate
	/// use 30 with no fade. The gift pop-up also hides game over and level-up and turns off
	/// gameplay.
	/// </summary>
	void Open_GIFT_PP ()
	{
		popup_canvas.enabled = true;
		popup_canvas.sortingOrder = 24;
		Fade_Screen(0.2f);
		pp_gift.main_gb.SetActive(true);
		pp_gift._Reset ();

		Hide_GOver ();
		Hide_LevelUP ();

		Show_Header ();
		Show_Crystall ();

		go_GamePlay.SetActive(false);
	}

	/// <summary>
	/// Like the gift pop-up, but the header and crystal counter are not brought back.
	/// </summary>
	void Open_UNLOCK_PP ()
	{
		popup_canvas.enabled = true;
		popup_canvas.sortingOrder = 24;
		Fade_Screen(0.2f);
		pp_skin.main_gb.SetActive(true);
		pp_skin._Reset ();

		Hide_GOver ();
		Hide_LevelUP ();

		go_GamePlay.SetActive(false);
	}

	/// <summary>
	/// Opens on top without hiding any screen or the gameplay root.
	/// </summary>
	void Open_NOADS_PP ()
	{
		popup_canvas.enabled = true;
		popup_canvas.sortingOrder = 30;
		pp_noads.main_gb.SetActive(true);
		pp_noads._Reset ();
	}

	void Open_SETTINGS_PP ()
	{
		popup_canvas.enabled = true;
		popup_canvas.sortingOrder = 30;
		pp_settings.main_gb.SetActive(true);
		pp_settings._Reset ();
	}

	void Open_RATE_PP ()
	{
		popup_canvas.enabled = true;
		popup_canvas.sortingOrder = 30;
		pp_rate.main_gb.SetActive(true);
		pp_rate._Reset ();
	}

	/// <summary>
	/// The gameplay root stays active, unlike the gift and unlock pop-ups.
	/// </summary>
	void Open_WHEEL_PP ()
	{
		popup_canvas.enabled = true;
		popup_canvas.sortingOrder = 24;
		Fade_Screen(0.2f);
		pp_wheel.main_gb.SetActive(true);

		pp_wheel.Reset_All ();

		Show_Header ();
		Show_Crystall ();
	}



	public void Close_GIFT_PP ()
	{
		StartCoroutine (IE_Close_GIFT_PP ());
	}
	/// <summary>
	/// Fade_Screen(0.8) covers the screen at 0.4 s, so the pop-up closes and To_OverMain starts
	/// behind full cover.
	/// </summary>
	IEnumerator IE_Close_GIFT_PP ()
	{
		Fade_Screen(0.8f);
		
		yield return new WaitForSeconds(0.4f);
		
		pp_gift.main_gb.SetActive(false);
		popup_canvas.enabled = false;

		go_GamePlay.SetActive(true);
		StartCoroutine (To_OverMain ());
	}

	public void Close_UNLOCK_PP ()
	{
		StartCoroutine (IE_Close_UNLOCK_PP ());
	}
	/// <summary>
	/// Returns to the menu like the gift close, then runs the interstitial check.
	/// </summary>
	IEnumerator IE_Close_UNLOCK_PP ()
	{
		Fade_Screen(0.8f);
		
		yield return new WaitForSeconds(0.4f);
		
		pp_skin.main_gb.SetActive(false);
		popup_canvas.enabled = false;

		go_GamePlay.SetActive(true);
		StartCoroutine (To_OverMain ());

		Show_Header ();
		Show_Crystall ();
		
		Monetization_System.instance.Check_Inter();
	}

	public void Close_NOADS_PP ()
	{
		StartCoroutine (IE_Close_NOADS_PP ());
	}

	/// <summary>
	/// The zero wait defers the close by a frame. Only the no-ads pop-up is deactivated, but the
	/// shared canvas is disabled as a whole.
	/// </summary>
	IEnumerator IE_Close_NOADS_PP ()
	{
		yield return new WaitForSeconds(0);
		
		pp_noads.main_gb.SetActive(false);
		popup_canvas.enabled = false;

		go_GamePlay.SetActive(true);
	}

	public void Close_SETTINGS_PP ()
	{
		StartCoroutine (IE_Close_SETTINGS_PP ());
	}

	IEnumerator IE_Close_SETTINGS_PP ()
	{
		yield return new WaitForSeconds(0);
		
		pp_settings.main_gb.SetActive(false);
		popup_canvas.enabled = false;

		go_GamePlay.SetActive(true);
	}
	public void Close_RATE_PP () 
	{
		StartCoroutine (IE_Close_RATE_PP ());
	}

	IEnumerator IE_Close_RATE_PP ()
	{
		yield return new WaitForSeconds(0);
		
		pp_rate.main_gb.SetActive(false);
		popup_canvas.enabled = false;

		go_GamePlay.SetActive(true);
	}

	public void Close_WHEEL_PP ()
	{
		StartCoroutine (IE_Close_WHEEL_PP ());
	}
	/// <summary>
	/// The offer button is deactivated, so the wheel cannot be opened again from this game-over
	/// screen. If the level-up overlay is still on, the header and crystals that Open_WHEEL_PP
	/// showed are hidden again.
	/// </summary>
	IEnumerator IE_Close_WHEEL_PP ()
	{
		Fade_Screen(0.8f);
		
		yield return new WaitForSeconds(0.4f);
		
		pp_wheel.main_gb.SetActive(false);
		popup_canvas.enabled = false;

		go_GamePlay.SetActive(true);
		btn_G_Right_Panel.gameObject.SetActive(false);
		
		if (levelUp_canvas.enabled) {
			Hide_Header();
			Hide_Crystall();
		}
	}




	/// <summary>
	/// Fades the cover sprite in over time/2, holds 0.1 s, then fades it out over time/2 and
	/// disables it. For time 0.8: 0.4 s in, 0.1 s pause, 0.4 s out.
	/// </summary>
	public void Fade_Screen (float time)
	{
		fade_screen.enabled = true;
		fade_screen.DOFade(1f, time / 2f).SetEase(Ease.OutQuint).OnComplete(()=>{
			fade_screen.DOFade(0f, time / 2f).SetEase(Ease.OutQuint).SetDelay(0.1f).OnComplete(()=>{
				fade_screen.enabled = false;
			});
		});
		
	}



	/// <summary>
	/// Blocks all UI input for 2 seconds, then restores it.
	/// </summary>
	IEnumerator IE_DelayControl ()
	{
		event_System.enabled = false;
		yield return new WaitForSeconds (2.0f);
		event_System.enabled = true;
	}

}
