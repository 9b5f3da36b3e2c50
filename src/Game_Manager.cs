/*
 * Runs a play session as a singleton. IE_StartGame resets step, score, life and crystal state and
 * re-seeds the start platform. While ready is set, Update flips the player on click, scrolls
 * obstacles and calls StepForward whenever stepCounter reaches stepTimer. StepForward shifts the
 * step point by (4, 2), spawns and dresses a new platform, adds 5 points, and either finishes the
 * level or seeds pickups. Hit_Event either rolls back one platform with StepBack or ends the
 * session through Game_Over, and score, best, crystal and level changes reach listeners through
 * the events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Game_Manager : MonoBehaviour
{

	/// <summary>
	/// Assigned in Awake; other scripts and this class itself reach the manager through it, so only
	/// one Game_Manager should exist in a scene.
	/// </summary>
	public static Game_Manager instance;

	/// <summary>
	/// Raised by Update_Level with the current level, from Start and again from Finish after the
	/// level is incremented.
	/// </summary>
	public delegate void LevelUp( int _level );
	public event LevelUp OnLevelUp;

	/// <summary>
	/// Shared signature for three events that carry the score, the best score and the crystal count
	/// respectively.
	/// </summary>
	public delegate void ScoreChange( int s );
	public event ScoreChange OnScoreChange;
	public event ScoreChange OnBestChange;
	public event ScoreChange OnCrystallChange;

	public delegate void NewBest();
	/// <summary>
	/// Raised at most once per stretch between Check_Best calls, and only when a stored best above
	/// zero was beaten.
	/// </summary>
	public event NewBest OnNewBest;

	[Space(20)]
	[Header("_REFERENCES_")]
	[SerializeField]
	Transform platform_container;
	[SerializeField]
	Platform_Controller pl_controller_start;
	[SerializeField]
	SpeedLimit speedLimit;

	[Space(10)]
	[Header("_PREFABS_")]
	[SerializeField]
	GameObject pref_Platform;
	[SerializeField]
	public GameObject pref_Crystall;
	[SerializeField]
	public GameObject pref_Life;
	[SerializeField]
	public GameObject pref_Bomb;
	Offer_Enum Offer_Mode;


	/// <summary>
	/// Gates input, obstacle scrolling and the turn timer in Update; set by IE_StartGame and
	/// Continue, cleared by Finish and IE_GameOver.
	/// </summary>
	bool ready;

	int sessionCount;
	int score;
	int scoreBest;
	bool newBestBeat;
	/// <summary>
	/// Score needed to finish the level; holds 1 until Update_ScoreFinish runs at session start.
	/// </summary>
	int scoreFinish = 1;

	int level;
	/// <summary>
	/// Game overs since the last finish; every second one calls DifficultyDecrease and resets the
	/// count.
	/// </summary>
	int levelDieCount;

	int life;
	/// <summary>
	/// Platform indices that may still carry a life; each index is removed once it has produced
	/// one.
	/// </summary>
	List<int> life_take_array;

	int crystall;
	int cryst_count_platform;
	int cryst_count_road;
	/// <summary>
	/// Set by Update_CrystallScenario and consumed by the next obstacle generation in Update,
	/// giving one road crystal per flag.
	/// </summary>
	bool give_crystall;

	int step;
	float stepCounter;
	float stepTimer;
	/// <summary>
	/// Position of the current step point; the player, camera, speed limit and obstacle level all
	/// follow it.
	/// </summary>
	float stepNextX;
	float stepNextY;
	/// <summary>
	/// Every fourth step plays the slow-motion quake in StepForward.
	/// </summary>
	const int stepTurnMax = 4;
	const float nextStepDeltaX = 4;
	const float nextStepDeltaY = 2;

	Platform_Controller currentPlatformController;
	List<Platform_Controller> list_PlatformController;
	int maxPlatformPerSession;
		
	/// <summary>
	/// Cleared at session start and set by Continue.
	/// </summary>
	public bool continueUsed;




	

	void Awake()
	{
		// Set in Awake so it exists before any Start method reads it.
		instance = this;
		list_PlatformController = new List<Platform_Controller>();
	}


	void Start()
	{
		Reset_Score();
		Init_Crystall();
		Init_Best();
		level = Local_Settings.instance.Get_Level();
		Update_Level();
		// A finished reward resumes play through Continue.
		Monetization_System.instance.OnRewardFinish+=Continue;
	}


	void Update()
	{
		// Checked before the ready gate, so Space can call Continue while the session is stopped.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Continue();
		}

		if (!ready)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			Player.instance.Inverse();
		}


		//CHECK OBSTACLES
		Obstacle_Controller.instance.MoveLeft();
		if (Obstacle_Controller.instance.Is_LeftReady())
		{
			Obstacle_Controller.instance.GenerateFromRight(give_crystall);
			// Cleared after one generation so each flag yields a single road crystal.
			if(give_crystall)
				give_crystall = false;
		}


		//CHECK TURN
		stepCounter += Time.deltaTime;
		if (stepCounter >= stepTimer)
		{
			StepForward();
		}

	}

	public void StepForward()
	{
		step += 1;
		stepCounter = 0;
		// Each step moves 4 right and 2 up; after three steps the point is (12, 6).
		stepNextX += nextStepDeltaX;
		stepNextY += nextStepDeltaY;

		Audio_Manager.instance._Play(10);

		Vibro_Controller.instance.Vibrate_Medium();
		// Uses the outgoing platform, since currentPlatformController is replaced further down.
		Effect_Manager.instance.Set_JumpEffect(currentPlatformController.GetEffectPoint(), currentPlatformController.Get_ElemActiveWidth());


		//VANISH OBSTACLES
		Obstacle_Controller.instance.FallObstaclesInZone(20, false);


		// Obstacle generation points move by the same 4 units as the step.
		Obstacle_Controller.instance.Set_GenerationPoints(nextStepDeltaX);
		Obstacle_Controller.instance.Set_LevelXY(stepNextY, stepNextX);
		Obstacle_Controller.instance.Set_SpeedMultiplier(3);
		Camera_Controller.instance.Shake(0, -1);
		Camera_Controller.instance.Move(new Vector3(stepNextX, stepNextY, -5f), 1f);

		// Five points per step; with scoreFinish 15 on level 1, the third step reaches 15 and
		// finishes.
		instance.Increment_Score_By(5);
		speedLimit.EnableDelayed();
		speedLimit.Reposit(stepNextX + 6, stepNextY);




		// Score already includes this step's 5 points, so a step that reaches the finish skips the
		// quake.
		if (step>0&&step%stepTurnMax==0 && score < scoreFinish)
		{
			// SetUpdate(true) runs the tween on unscaled time; it slows time to 0.05 over one real
			// second, then snaps to 1.5 and eases back to 1 in 0.3 seconds.
			DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0.05f, 1).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
			{
				Time.timeScale = 1.5f;
				Camera_Controller.instance.Shake(0.1f, 1);
				DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1, 0.3f).SetEase(Ease.OutCubic).SetUpdate(true);
				Vibro_Controller.instance.Vibrate_High();
			});

			Camera_Controller.instance.Set_Angle(2);

		
			Vector3 pos = new Vector3(stepNextX-0.5f,stepNextY-0.5f,Player.instance.Get_Pos().z);
			Effect_Manager.instance.DO_EartQuake(pos,0.75f);
		}




		//LAST PlAYFORM TO CLEAR
		currentPlatformController.Set_Dirty(true);
		currentPlatformController.Hide_Walls();

		//GENERATE NEW
		GameObject newPlatform = Instantiate(pref_Platform, new Vector3(stepNextX, stepNextY - 10f, -5f), Quaternion.identity);
		newPlatform.transform.SetParent(platform_container);
		currentPlatformController = newPlatform.GetComponent<Platform_Controller>();
		//DATA DEF
		list_PlatformController.Add(currentPlatformController);


		//ANIMATE NEW PLAYFROM PLACING
		currentPlatformController.Move_PlatformY(stepNextY,0.65f,0);

		//SET STICKER 
		currentPlatformController.Set_Sticker(Effect_Manager.instance.Get_CurrentSticker());

		//SET PlAYFROM DATA
		currentPlatformController.Set_ColorData(Effect_Manager.instance.Get_ColorsForPlatform()[0], Effect_Manager.instance.Get_ColorsForPlatform()[1], Effect_Manager.instance.Get_ColorsForPlatform()[2]);
		currentPlatformController.Set_Texture(Effect_Manager.instance.Get_CurrentTexture());

		// One-based index: the start platform is 1, so the first spawned platform is 2.
		int c = list_PlatformController.Count;

		currentPlatformController.Set_Index ( c );

		#region === BEST PLATFORM ===
		//HISET PLATFORM CONTROlLER
		int p = Local_Settings.instance.Get_HighPlatformIndex();
		//CHECK IF PLATFORM IS HIGH
		if (c == p){
			currentPlatformController.Set_Best();
		}else if (c > p){
			Local_Settings.instance.Set_HighPlatformIndex(c);
		}
		//STORE SESSION PLATFORM INDEX
		if (maxPlatformPerSession < c){
			maxPlatformPerSession = c;
		}
		#endregion !=================

		//HIDE TUTOR
		if (level == 1)
		{
			Tutor_System.instance.Hide();
		}



		if (score >= scoreFinish)
		{
			// Finish clears ready before the last platform is stripped, so no further turns run.
			Finish();

			//HIDE ELEMENTS ON LAST PLAYFORM
			currentPlatformController.Move_ElemDownFromStart(6);
			currentPlatformController.Move_ElemDownFromEnd(6);
			currentPlatformController.Hide_Sticker();
			currentPlatformController.Hide_Walls();

			Player.instance.Jump_ForwardAndStop(new Vector3(stepNextX - 0.5f, stepNextY, -5f));

			Effect_Manager.instance.FillBarHide();
			

		}
		else
		{
			//Update_CrystallScenario
			Update_CrystallScenario();

			//Update_LifeScenario
			Update_LifeScenario(c);

			//Update_BombScenario
			if(Random.value<=0.25f && level >= 3)
			{
				currentPlatformController.Generate_Bomb();
			}

			//Update_TrapScenario
			if (Random.value <= 0.2f && level >= 5)
			{
					// A trap lowers the end elements and shows the walls only after 0.5 seconds;
					// otherwise the walls appear at once.
					currentPlatformController.Move_ElemDownFromStart(1,true,2);
					currentPlatformController.Move_ElemDownFromEnd(1,true,2);
					currentPlatformController.Show_WallsDelayed(0.5f);;
			}
			else
			{
				currentPlatformController.Show_Walls();
			}

			//Update_PlayerTurn
			Player.instance.Jump_Forward(new Vector3(stepNextX - 0.5f, stepNextY, -5f));
			//Update_FillBarScenario
			Effect_Manager.instance.FillBarProcess(stepNextY,stepTimer);
		}

	}

	/// <summary>
	/// Mirrors StepForward: it reverses the step offsets and replaces the newest platform with the
	/// previous list entry. It relies on an earlier platform remaining in the list after the
	/// current one is removed.
	/// </summary>
	public void StepBack()
	{
		step -=1;
		stepCounter = 0;
		stepNextX -= nextStepDeltaX;
		stepNextY -= nextStepDeltaY;

		Effect_Manager.instance.Set_JumpEffect(currentPlatformController.GetEffectPoint(), currentPlatformController.Get_ElemActiveWidth(),Color.red);


		Camera_Controller.instance.Move(new Vector3(stepNextX, stepNextY, -5f),1);
		Audio_Manager.instance._Play(10,0);


		// Moves obstacle generation back by the same 4 units StepForward added.
		Obstacle_Controller.instance.Set_GenerationPoints(-nextStepDeltaX);
		Obstacle_Controller.instance.Set_LevelXY(stepNextY, stepNextX);
		Obstacle_Controller.instance.Set_SpeedMultiplier(3);
		Obstacle_Controller.instance.FallObstaclesInZone(15, false);


		//Update_PlayerTurn
		Player.instance.Jump_BACK(new Vector3(stepNextX - 0.5f, stepNextY, -5f));

		//Update_SpeedLimit
		speedLimit.EnableDelayed();
		speedLimit.Reposit(stepNextX + 6, stepNextY);


		//DESTROY LAST PLAYFORM
		currentPlatformController.Set_Dirty(true);
		//DESTROY ANIMATION
		currentPlatformController.Shake_PlatformY(2,0.3f,0);
		currentPlatformController.Move_PlatformY(stepNextY-10, 0.5f,0.6f);
		Destroy(currentPlatformController.gameObject,1);
		//DATA DEFRAG
		list_PlatformController.Remove(currentPlatformController);
		// The previous platform becomes current again; its elements are raised, its dirty flag is
		// cleared and its walls reappear.
		currentPlatformController = list_PlatformController[list_PlatformController.Count - 1];


		//MOVE ELEMENTS ON LAST PLAYFORM
		currentPlatformController.Move_ElemUpAll();
		currentPlatformController.Set_Dirty(false);
		currentPlatformController.Show_Walls();


		// stepCounter was reset above, so the fill bar and the turn restart together.
		Effect_Manager.instance.FillBarProcess(stepNextY, stepTimer);

	}


	/// <summary>
	/// k is the new platform's index. A life is placed only if k is within the max lives and k has
	/// not been used yet, so with max lives 3 only platforms 2 and 3 can carry one.
	/// </summary>
	void Update_LifeScenario(int k)
	{
		if (k <= Local_Settings.instance.Get_MaxLives() && life_take_array.Contains(k))
		{
			life_take_array.Remove(k);
			currentPlatformController.Generate_Life();
		}
	}
	/// <summary>
	/// Runs only on steps that do not finish the level. cryst_count_platform starts at 1, so mode 1
	/// puts crystals on steps 2, 5, 8 and mode 2 on steps 1, 3, 5, while modes 3 to 6 place one on
	/// every platform. Road flags come every third step in mode 4, two steps of every three in mode
	/// 5, and every step in mode 6.
	/// </summary>
	void Update_CrystallScenario()
	{
		cryst_count_platform += 1;
		cryst_count_road += 1;

		switch (Local_Settings.instance.Get_Crystall_Mode())
		{
			//ON PLAYFORM
			case 1:
				if (cryst_count_platform == 3)
				{
					cryst_count_platform = 0;
					currentPlatformController.Generate_Crystall();
				}
				break;
			//ON PLAYFORM + LEFT
			case 2:
				if (cryst_count_platform == 2)
				{
					cryst_count_platform = 0;
					currentPlatformController.Generate_Crystall();
				}
				break;
			//FULL
			case 3:
				if (cryst_count_platform >= 1)
				{
					cryst_count_platform = 0;
					currentPlatformController.Generate_Crystall();
				}
				break;
			//PLATFORM + ROAD
			case 4:
				if (cryst_count_platform >= 1)
				{
					cryst_count_platform = 0;
					currentPlatformController.Generate_Crystall();
				}
				if (cryst_count_road == 3)
				{
					give_crystall = true;
					cryst_count_road = 0;
				}
				break;
			//PLATFORM + 2xROAD
			case 5:
				if (cryst_count_platform >= 1)
				{
					cryst_count_platform = 0;
					currentPlatformController.Generate_Crystall();
				}
				if (cryst_count_road == 2 || cryst_count_road == 3)
				{
					give_crystall = true;
					if (cryst_count_road == 3)
					{
						cryst_count_road = 0;
					}
				}
				break;
			//FULL
			case 6:
				if (cryst_count_platform >= 1)
				{
					cryst_count_platform = 0;
					currentPlatformController.Generate_Crystall();
				}
				if (cryst_count_road == 1 || cryst_count_road == 2 || cryst_count_road == 3)
				{
					give_crystall = true;
					if (cryst_count_road == 3)
					{
						cryst_count_road = 0;
					}
				}	
				break;
		}
	}






	public Platform_Controller Get_FirstPlatform()
	{
		return pl_controller_start;
	}



	public Platform_Controller Get_CurrentPlatform()
	{
		return currentPlatformController;
	}

	/// <summary>
	/// Includes the start platform.
	/// </summary>
	public int Get_PlatformsCount()
	{
		return list_PlatformController.Count;
	}




	/// <summary>
	/// Destroys the container's children only; list_PlatformController is left as is and is cleared
	/// by IE_StartGame.
	/// </summary>
	public void Destroy_PlatformAll()
	{
		foreach (Transform child in platform_container)
		{
			GameObject.Destroy(child.gameObject);
		}
	}


	/// <summary>
	/// Prepares the start platform before play: all elements except the middle are lowered, it is
	/// placed at y 0, its sticker is hidden and the main colors are applied.
	/// </summary>
	public void Init_FirstPlatform()
	{

		pl_controller_start.Move_ElemDownExceptMiddle();
		pl_controller_start.Move_PlatformY(0, 0, 0);
		pl_controller_start.Set_Dirty(false);
		pl_controller_start.Hide_Sticker();
		pl_controller_start.Set_ColorData(Effect_Manager.instance.Get_ColorsForPlatformMain()[0], Effect_Manager.instance.Get_ColorsForPlatformMain()[1], Effect_Manager.instance.Get_ColorsForPlatformMain()[2]);

	}








	/// <summary>
	/// Seconds per step, chosen once per session: 10 on level 1, 9 on level 2, and a random 4 to 8
	/// above that. Levels below 1 keep the previous value.
	/// </summary>
	void Update_PlatformDuration(int _level)
	{
		//MIN 4 SEC
		if (_level == 1)
		{
			stepTimer = 10;
		}else if (_level == 2)
		{
			stepTimer = 9;
		}
		else if (_level > 2 && _level<=9)
		{
			stepTimer = Random.Range(4f,8f);
		}else if (_level > 9)
		{
			stepTimer = Random.Range(4f,8f);
		}
	}




	public void Init_Crystall()
	{
		crystall = Local_Settings.instance.Get_Crystalls();
		if (OnCrystallChange != null) OnCrystallChange(crystall);
	}
	/// <summary>
	/// Changes only the in-memory count; Decrement_Crystall and IE_GameOver write it to
	/// Local_Settings.
	/// </summary>
	public void Increment_Crystall(int i = 1)
	{
		crystall += i;
		if (OnCrystallChange != null) OnCrystallChange(crystall);
	}

	public void Decrement_Crystall(int c)
	{
		crystall -= c;
		Local_Settings.instance.Save_Crystalls(crystall);
		if (OnCrystallChange != null) OnCrystallChange(crystall);
	}

	public int Get_CrystallCount()
	{
		return crystall;
	}





	/// <summary>
	/// The first time a stretch passes the best, it sets newBestBeat and raises OnNewBest if the
	/// stored best was positive. Example: best 20, score 25 raises the event and scoreBest becomes
	/// 25; at 30, scoreBest becomes 30 with no second event.
	/// </summary>
	public void Increment_Score_By(int s)
	{
		score += s;

		if(score > scoreBest)
		{
			//ACHIVE IN 1 SESSION
			if (!newBestBeat)
			{
				newBestBeat = true;
				if(OnNewBest!=null && scoreBest > 0)OnNewBest();
			}


			scoreBest = score;
		}

		if (OnScoreChange != null) OnScoreChange(score);
	}

	/// <summary>
	/// Leaves newBestBeat and scoreBest untouched.
	/// </summary>
	public void Reset_Score()
	{
		score = 0;
		if (OnScoreChange != null) OnScoreChange(0);
	}







	/// <summary>
	/// Level 1 needs 15; levels 2 to 5 need 22, 29, 36 and 43; beyond that it is 43 plus 5 per
	/// level, so level 6 needs 48 and level 10 needs 68.
	/// </summary>
	void Update_ScoreFinish(int _level)
	{

		if(_level == 1)
		{
			scoreFinish = 15;
		}

		if (_level > 1 && _level<=5)
		{
			scoreFinish = 15 + 7 * (_level - 1);
		}
		else if (_level > 5)
		{
			scoreFinish = 43 + 5 * (_level - 5);
		}

	}

	void Init_Best()
	{
		newBestBeat = false;
		scoreBest = Local_Settings.instance.Get_Best();
		if (OnBestChange != null) OnBestChange(scoreBest);
	}

	/// <summary>
	/// Persists and broadcasts the best only if it was beaten; it is called from both IE_Finish and
	/// IE_GameOver.
	/// </summary>
	void Check_Best()
	{
		if (newBestBeat == true)
		{
			newBestBeat = false;
			scoreBest = score;
			if (OnBestChange != null) OnBestChange(scoreBest);
			Local_Settings.instance.Set_Best(scoreBest);
		}
	}

	public bool Is_newBestReady()
	{
		return newBestBeat;
	}

	public int Get_Level()
	{
		return level;
	}

	/// <summary>
	/// Example: score 10 with scoreFinish 15 gives 0.667; the result is clamped to 0..1.
	/// </summary>
	public float Get_LevelProgress()
	{
		return Mathf.Clamp01((float)score/(float)scoreFinish);
	}



	public void Update_Level()
	{
		if (OnLevelUp != null) OnLevelUp(level);
	}

	/// <summary>
	/// Each session starts with one life, and platforms 2 to 8 are eligible to carry extra lives.
	/// </summary>
	public void Init_Life()
	{
		//harder
		life = 1;
		life_take_array = new List<int>()
		{
			2,3,4,5,6,7,8
		};
		UI_Controller.instance.Init_Lives(Local_Settings.instance.Get_MaxLives());
	}

	/// <summary>
	/// The UI receives the count before it is incremented.
	/// </summary>
	public void Increment_Life()
	{
		UI_Controller.instance.Add_Life(life, 1);
		life++;
	}

	public void Decrement_Life()
	{
		UI_Controller.instance.Remove_Life(life);
		life--;

	}


	/// <summary>
	/// Later checks override earlier ones, so unlock beats gift and gift beats the video wheel; 120
	/// crystals on play count 5 gives New_Content.
	/// </summary>
	public Offer_Enum Get_CurrentOffer()
	{

	
		Offer_Mode = Offer_Enum.Video_Wheel;

		if (Ready_To_Gift())
		{
			Offer_Mode = Offer_Enum.Gift_Crystall;
		}

		if (Ready_To_Unlock())
		{
			Offer_Mode = Offer_Enum.New_Content;
		}

		return Offer_Mode;
	}

	public bool Ready_To_Unlock()
	{


		if (crystall >= 100)
			return true;
		else
			return false;
	}

	/// <summary>
	/// True on play counts 1 and 5 and on positive multiples of 10.
	/// </summary>
	public bool Ready_To_Gift()
	{

		switch (Local_Settings.instance.Get_PlayCount())
		{
			case 1:
			case 5:
				return true;
			default:

				if (Local_Settings.instance.Get_PlayCount()%10 == 0 && Local_Settings.instance.Get_PlayCount() > 0)
				{
					return true;
				}

				return false;


		}

	}



	/// <summary>
	/// Kept in memory only; IE_StartGame increments it once per session.
	/// </summary>
	public int GetSessionCount()
	{
		return sessionCount;
	}

	public void IncrementSession()
	{
		sessionCount += 1;
	}



	/// <summary>
	/// With more than one life, the player steps back; otherwise the player falls and Game_Over
	/// runs after one second. Decrement_Life runs in both cases.
	/// </summary>
	public void Hit_Event()
	{
		//CHECK LIFE
		if (life > 1)
		{
			StepBack();
		}
		else
		{
			Player.instance.Fall();
			Vibro_Controller.instance.Vibrate_High();
			Game_Over(1);
		}

		Decrement_Life();

	}




	/// <summary>
	/// Raises the stored levelDifficultyRate by 5, capped at 50, so 45 goes to 50 and 50 stays at
	/// 50; Finish resets it to 0.
	/// </summary>
	void DifficultyDecrease()
	{
		int diffRate = PlayerPrefs.GetInt("levelDifficultyRate");
		diffRate += 5;
		diffRate = Mathf.Clamp(diffRate, 0, 50);
		PlayerPrefs.SetInt("levelDifficultyRate", diffRate);
	}
	void DifficultyReset()
	{
		PlayerPrefs.SetInt("levelDifficultyRate", 0);
	}


	public void Finish()
	{
		ready = false;
		// The level is incremented before broadcasting and saving, so analytics gets level - 1 as
		// the completed one.
		level += 1;
		levelDieCount = 0;
		Update_Level();
		DifficultyReset();
		Local_Settings.instance.Set_Level(level);
		Effect_Manager.instance.Set_NextColor();
		Analytic_Manager.instance.LevelComplete(level - 1);
		StartCoroutine(IE_Finish());
	}

	/// <summary>
	/// The one-second wait uses scaled time. The loop lowers every listed platform except the last
	/// one, where the player stopped, along with the start platform.
	/// </summary>
	IEnumerator IE_Finish()
	{

		UI_Controller.instance.Complete_ProgressLevel();
		yield return new WaitForSeconds(1);

		//stop in time
		Player.instance.Set_Ready(false);
		Player.instance.Show_LightAura();
		Effect_Manager.instance.Show_SUN();
		//stop obtacle
		Obstacle_Controller.instance.SetReady(false);
		Obstacle_Controller.instance.FallObstaclesInZone(50, true);
		UI_Controller.instance.To_GameFinish();
		Check_Best();
		Audio_Manager.instance._Play(9, -10f);

		Mission_System.instance.Check_CompleteStateCrystall();

		//HELP PLATFORM FALL
		pl_controller_start.Move_PlatformY(-10, 2, 0);
		for (int i = 0; i < list_PlatformController.Count - 1; i++)
		{
			list_PlatformController[i].Move_PlatformY(-10, 2, 0);
		}

		//rate
		if (level == 6)
		{
			Monetization_System.instance.Rate();
		}

	}








	public void Init_Game()
	{
		Player.instance.Reset();
		Player.instance.Hide_LightAura();
		Effect_Manager.instance.Init_MainColor();
		Effect_Manager.instance.RescaleParticles(0.05f, 0.2f);
		Effect_Manager.instance.Hide_SUN();
		instance.Init_FirstPlatform();
	}


	/// <summary>
	/// Waits t seconds before starting the session.
	/// </summary>
	public void Start_Game(float t)
	{
		StartCoroutine(IE_StartGame(t));
	}


	/// <summary>
	/// Update_ScoreFinish and Update_PlatformDuration must run before FillBarProcess and the first
	/// turn, which read scoreFinish and stepTimer.
	/// </summary>
	IEnumerator IE_StartGame(float t_start)
	{
		yield return new WaitForSeconds(t_start);



		//GAME VAR
		ready = true;
		continueUsed = false;

		//STEP VAR
		step = 0;
		stepCounter = 0;
		stepNextX = 0;
		stepNextY = 0;
		maxPlatformPerSession = 1;

		//CRYSTAL VAR
		cryst_count_platform = 1;
		cryst_count_road = 0;



		Reset_Score();
		Init_Life();
		IncrementSession();


		//OTHER
		speedLimit.Enable();
		speedLimit.Reposit(stepNextX + 6, stepNextY);

		//UPDATE-RELATED
		Update_ScoreFinish(level);
		Update_PlatformDuration(level);

		//PLAYER VAR
		Player.instance.Reset();
		Player.instance.Hide_LightAura();
		Player.instance.Set_Ready(true);

		Player.instance.Set_DifficultyRate();
		Player.instance.Set_Speeds(level);



		//OBSTACLE
		Obstacle_Controller.instance.Reset();
		Obstacle_Controller.instance.SetReady(true);
		Obstacle_Controller.instance.Set_DifficultyRate();
		// Evaluates to 3, the same multiplier StepForward and StepBack apply.
		Obstacle_Controller.instance.Set_SpeedMultiplier(nextStepDeltaX - 1);
		Obstacle_Controller.instance.Set_FieldWidth(level);
		Obstacle_Controller.instance.Set_Offset(level);
		Obstacle_Controller.instance.Set_Speed(level);
		Obstacle_Controller.instance.Set_ObstacleGroup(Difficulty.easy);

		//EFFECT
		
		Effect_Manager.instance.Hide_SUN();
		Effect_Manager.instance.FillBarProcess(stepNextY, stepTimer);
		Effect_Manager.instance.RescaleParticles(0.05f, 0.2f);
		Effect_Manager.instance.Init_Colors();
		Effect_Manager.instance.Init_CycleSticker();

        //CAMERA
        Camera_Controller.instance.ToGameView(1f);

		//AUDIO
		Music_Controller.instance.Set_Audio_Filter(false);
		if (!Music_Controller.instance.is_Music_Playing())
		{
			Music_Controller.instance.Play_Music(12);
		}
		


		//PLAYFORM
		list_PlatformController.Clear();

		currentPlatformController = pl_controller_start;
		currentPlatformController.Set_Dirty(false);
		currentPlatformController.Set_Sticker(Effect_Manager.instance.Get_CurrentSticker());
		currentPlatformController.Set_ColorData(Effect_Manager.instance.Get_ColorsForPlatform()[0], Effect_Manager.instance.Get_ColorsForPlatform()[1], Effect_Manager.instance.Get_ColorsForPlatform()[2]);
		currentPlatformController.Move_ElemUpAll();
		currentPlatformController.Move_PlatformY(0,0,0);
		currentPlatformController.Set_Index(1);
		currentPlatformController.Show_Walls();
		list_PlatformController.Add(currentPlatformController);


        //UI INIT
        UI_Controller.instance.Init_ProgressLevel();

        //PlayCount Inc
        Local_Settings.instance.Increment_PlayCount();
		Local_Settings.instance.Increment_PlayCount_Mission();



		//SHOW TUTOR LVL1
		if (level == 1)
		{
			Tutor_System.instance.Show();
		}

		//ANALYTIC
		Analytic_Manager.instance.LevelStart(level);

	}


	public void Game_Over(float t)
	{
		// Started by name, so the coroutine can be stopped by the same string.
		StartCoroutine("IE_GameOver", t);
	}

	IEnumerator IE_GameOver(float t_start)
	{
		// Cleared before the wait so input and turns stop at once.
		ready = false;
		yield return new WaitForSeconds(t_start);



		Effect_Manager.instance.RescaleParticles(0.05f, 0.2f);
		Effect_Manager.instance.FillBarHide();

		Camera_Controller.instance.ToGameOverView();
		Obstacle_Controller.instance.FallObstaclesInZone(50, true);
		Player.instance.Set_Ready(false);
		Music_Controller.instance.Set_Audio_Filter(true);


		UI_Controller.instance.To_GameOver();
		Check_Best();



		//COOMON
		levelDieCount += 1;
		if (levelDieCount == 2)
		{
			levelDieCount = 0;
			DifficultyDecrease();
		}


		// Persists crystals gathered during the session.
		Local_Settings.instance.Save_Crystalls(crystall);

		Mission_System.instance.Check_CompleteStateLives();
		Mission_System.instance.Check_CompleteStateCrystall();

		//HIDE TUTOR
		if (level == 1)
		{
			Tutor_System.instance.Hide();
		}


		Analytic_Manager.instance.LevelFail(level);

	}

	/// <summary>
	/// Puts the player back on the current step point and restarts the turn timer; the life count
	/// is left as it is.
	/// </summary>
	public void Continue()
	{
		Vector3 curPos = new Vector3(stepNextX - 0.5f, stepNextY, -5f);
		Player.instance.Reset(curPos);
		Player.instance.Set_Ready(true);
		continueUsed = true;
		ready = true;
		stepCounter = 0;
		Effect_Manager.instance.FillBarProcess(stepNextY, stepTimer);
	}
}
