/*
 * Runs the game's session flow: start, pause, continue, crash, results and the shop menus,
 * toggling UI panels, music and the player objects to match. StartGame builds a run and EndGame
 * scores it. AddTempMoney must follow EndGame, since it reuses the distance bonus rate EndGame
 * leaves in percentMoney. Progress lives in PlayerPrefs, seeded once by SetData; per-run figures
 * are read from StatsCollector stats. Update refreshes the in-run HUD and counts down the ad
 * timers that Ads_counter and the game timer arm.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour 
{
	/// <summary>
	/// Cached by the Instance getter after the first scene lookup.
	/// </summary>
	private static GameController _instance;
	
	[Header("Objects")]
	public Material[] playerSkins;
	/// <summary>
	/// Indexed by the saved "currentcart" value, so that value must stay within the array's bounds.
	/// </summary>
	public Object[] carts;
	
	[Header("Controllers")]
	public PlayerController pc;
	public MapController mc;
	public MarketController mkc;
	
	[Header("References")]
	public GameObject playerContainer;
	public GameObject playerInContainer;
	
	public GameObject startMenuBackground;
	
	public SimpleCitizenMaterialController playerSkin;
	public GameObject tutorial;
	
	public Text gameDistanceText;
	public Text gameMoneyText;

	[Header("References/result")]
	public Text resultDistance;
	public Text resultGained;
	public Text resultDistanceBonus;
	public Text resultPercent;
	public Text resultMoney;
	public Text resultUseContinueCount;
	public GameObject resultUseContinue;

	[Header("References/start")]
	public Text bestRaceText;
	public Text totalTriesText;
	public Text gainedText;

	[Header("Sounds")]
	public AudioSource menuSound;
	public AudioSource gameSound;
	public AudioSource coinSound;
	public AudioSource crashSound;
	public AudioSource jumpSound;
	public AudioSource landingSound;

	[Header("Menus")]
	public GameObject gameMenu;
	public GameObject resultMenu;
	public GameObject pauseMenu;
	public GameObject marketMenu;
	public GameObject burstMenu;
	public GameObject startMenu;

	private bool isGame;
	private bool isPause;
	/// <summary>
	/// Seconds left before an ad is shown after a "buyCart" count. It only counts down while no run
	/// is active.
	/// </summary>
	private float adsCartTimer = 0;
	private float adsStatTimer = 0;
	/// <summary>
	/// Seconds of play between in-run ads. Time.deltaTime is scaled, so it does not advance while
	/// PauseGame holds timeScale at 0.
	/// </summary>
	private float adsGameTimer = 0;

	/// <summary>
	/// Set by EndGame and passed to mc.HideItem when the run resumes.
	/// </summary>
	private GameObject brokenWall;
	/// <summary>
	/// The cart instance under playerInContainer. StartGame destroys it before making a new one, so
	/// only one exists at a time.
	/// </summary>
	private GameObject troll;

	/// <summary>
	/// Bonus rate from EndGame's distance brackets, for example 0.05 for +5%. AddTempMoney reads
	/// it, so it must run after EndGame for the same run.
	/// </summary>
	private float percentMoney = 0;

	/// <summary>
	/// Returns null if no GameController is in the scene. The lookup is retried on each access
	/// until one is found.
	/// </summary>
	public static GameController Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<GameController>();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		isGame = false;
		isPause = false;

		pc.inGame = false;

		// Seeds PlayerPrefs defaults on first launch and resets the per-session ad counters.
		SetData();

		gameMenu.SetActive (false);
		pauseMenu.SetActive (false);
		marketMenu.SetActive (false);
		startMenu.SetActive (true);

		menuSound.Play ();

		UpdateMenu();
	}

	public void StartGame () {

		isGame = true;
		// Restarts the 150-second in-run ad interval for each new run.
		adsGameTimer = 150;

		menuSound.Stop ();
		gameSound.Play ();

		burstMenu.SetActive (false);
		resultMenu.SetActive (false);
		marketMenu.SetActive (false);
		gameMenu.SetActive (true);
		
		pc.inGame = true;

		mc.SetFog(false);

		// The tutorial shows only on the first run, because the flag is saved as 1 straight away.
		if(PlayerPrefs.GetInt("tutorial", 0) == 0) {
			PlayerPrefs.SetInt("tutorial", 1);
			tutorial.SetActive(true);
		}

		playerContainer.SetActive(true);
		playerContainer.transform.position = new Vector3(0, 0 ,3); // начальная позиция

		// меняем модельку игрока и вагонетки
		playerSkin.SetMaterial(playerSkins[PlayerPrefs.GetInt("currentpers")]);

		if(troll != null) {
			Destroy(troll);
		}

		// Replaces the previous run's cart with the one at the saved "currentcart" index. It is
		// then parented and zeroed in local space so it sits exactly at playerInContainer.
		troll = (GameObject)Instantiate(carts[ PlayerPrefs.GetInt("currentcart")], Vector3.zero, Quaternion.identity);
		troll.transform.SetParent(playerInContainer.transform);
		troll.transform.localPosition = Vector3.zero;
		troll.transform.localRotation = Quaternion.identity;

		// Order kept here: pc.Init, then mc.Clear before mc.Init.
		pc.Init ();
		mc.Clear ();
		mc.Init ();


		pc.playerContainer.SetActive(true);
		startMenuBackground.SetActive(false);
	}

	public void OpenBurstMenu () {

		marketMenu.SetActive (false);
		burstMenu.SetActive (true);
	}

	public void OpenStartMenu () {
		UpdateMenu ();
		startMenu.SetActive (true);
		marketMenu.SetActive (false);
		burstMenu.SetActive (false);
		startMenuBackground.SetActive (true);
	}
	
	public void OpenMarketMenu () {

		UpdateMenu ();
		startMenu.SetActive (false);
		marketMenu.SetActive (true);
		burstMenu.SetActive (false);
		startMenuBackground.SetActive (true);
	}

	public void OpenGameMenu () {
		marketMenu.SetActive (false);
		burstMenu.SetActive (false);
		gameMenu.SetActive (true);
		startMenuBackground.SetActive (false);
	}

	public void RestartGame () {
		// Sets mc.difficult back to 0.2 before the new run starts.
		mc.difficult = 0.2f;
		StartGame ();
	}

	public void GoToMarket () {

		// May be reached from the pause menu, where timeScale is 0, so time is restored first.
		Time.timeScale = 1f;

		isGame = false;
		pc.inGame = false;

		isPause = false;

		menuSound.Play ();
		gameSound.Stop ();

		gameMenu.SetActive (false);
		pauseMenu.SetActive (false);
		startMenu.SetActive (false);
		resultMenu.SetActive (false);
		marketMenu.SetActive (true);

		playerContainer.SetActive(false);
		startMenuBackground.SetActive(true);

		
		mc.Clear();
	}

	/// <summary>
	/// Resumes with no other changes to pc, unlike RecurrectGame.
	/// </summary>
	public void ContinueGame () {
		isGame = true;
		PauseGame (false);
		pc.inGame = true;

		if(brokenWall != null) {
			mc.HideItem(brokenWall);
		}

		resultMenu.SetActive(false);
		pauseMenu.SetActive(false);
		gameMenu.SetActive(true);
	}

	/// <summary>
	/// Resumes through pc.Continue with speed set to 4 and mc.difficult halved. For example, 0.6
	/// becomes 0.3. The crashed wall is removed so the player does not hit it again.
	/// </summary>
	public void RecurrectGame () {
		isGame = true;
		PauseGame (false);
		pc.Continue();
		pc.speed = 4f;
		mc.difficult *= 0.5f;

		if(brokenWall != null) {
			mc.HideItem(brokenWall);
		}
		resultMenu.SetActive(false);
		pauseMenu.SetActive(false);
		gameMenu.SetActive(true);
	}
	
	/// <summary>
	/// Records the wall for a later resume and computes the result screen. The displayed money is
	/// the stored balance only; this run's coins are not added until AddTempMoney.
	/// </summary>
	public void EndGame (GameObject brokenWall) {

		this.brokenWall = brokenWall;

		isGame = false;
		isPause = false;
		
	    gameMenu.SetActive (false);
		resultMenu.SetActive (true);

	    pc.EndGame ();

		int gained = Mathf.FloorToInt(StatsCollector.Instance.GetStat("temp_getMoney"));
		int additional = Mathf.FloorToInt(StatsCollector.Instance.GetStat("temp_getMoneyInRun"));
		// Distance adds the z position, cut to two decimals, and a fixed 69 to the stat. For
		// example, a stat of 1500 and z of 12.345 give 1500 + 12.34 + 69 = 1581.34.
		float distance = StatsCollector.Instance.GetStat("temp_getDistance") + Mathf.Floor(playerContainer.transform.position.z * 100) * 0.01f + 72 - 3;

		StatsCollector.Instance.PushStat("temp_SetMoneyInRun", 0);

		StatsCollector.Instance.PushStat("record_distance", distance);
		
		LANRIDORFlurry.Instance.pSetEventKeyVal("Dead", "Crash");

		// Reset so a bonus from an earlier run cannot carry over.
		percentMoney = 0;
		

		resultPercent.text = "+0%";

		// Each bracket excludes its lower bound and includes its upper bound. A distance of 1000
		// or less gets +0%, exactly 2000 gets +5%, and anything above 7000 gets +100%.
		if(1000 < distance && distance <= 2000) {
			percentMoney += 0.05f;
			resultPercent.text = "+5%";
		} else if(2000 < distance && distance <= 3000) {
 			 percentMoney += 0.1f;
			 resultPercent.text = "+10%";
		} else if(3000 < distance && distance <= 4000) {
			 percentMoney += 0.2f;
			 resultPercent.text = "+20%";
		} else if(4000 < distance && distance <= 5000) {
			 percentMoney += 0.4f;
			 resultPercent.text = "+40%";
		} else if(5000 < distance && distance <= 6000) {
			 percentMoney += 0.6f;
			 resultPercent.text = "+60%";
		} else if(6000 < distance && distance <= 7000) {
			 percentMoney += 0.8f;
			 resultPercent.text = "+80%";
		} else if(7000 < distance) {
			 percentMoney += 1f;
			 resultPercent.text = "+100%";
		}

		// Rounded down. For example, 200 coins at 0.05 give a bonus of 10, and 15 coins at 0.05
		// give 0.
		int gainedPercent = Mathf.FloorToInt(gained * percentMoney);

		resultDistance.text = distance.ToString();
		resultGained.text = gained.ToString();
		resultDistanceBonus.text = gainedPercent.ToString();
		resultMoney.text = PlayerPrefs.GetInt("money", 0).ToString();
		// The continue option is shown only when at least one continue is stored.
		resultUseContinue.SetActive(PlayerPrefs.GetInt("continueCount") > 0);
		resultUseContinueCount.text = "x" + PlayerPrefs.GetInt("continueCount");
	}

	/// <summary>
	/// Banks the run's coins plus the bonus at the rate from EndGame. For example, 200 coins with a
	/// 10 bonus add 210 to "money".
	/// </summary>
	public void AddTempMoney () {

		int gained = Mathf.FloorToInt(StatsCollector.Instance.GetStat("temp_getMoney"));
		int gainedPercent = Mathf.FloorToInt(gained * percentMoney);
		
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + gained + gainedPercent);

		StatsCollector.Instance.PushStat("total_tries", 0);

		// Refreshes the shop after the balance changes.
		mkc.UpdateItems ();
		
		
	}

	/// <summary>
	/// Does nothing when the count is zero. Otherwise it spends one continue before resuming.
	/// </summary>
	public void UseContinue () {
		if(PlayerPrefs.GetInt("continueCount") > 0) {
			PlayerPrefs.SetInt("continueCount", PlayerPrefs.GetInt("continueCount") - 1);
			RecurrectGame();
		}
	}

	/// <summary>
	/// Each pause call also counts toward the pause ad in Ads_counter. Unpausing sets timeScale
	/// back to 1.
	/// </summary>
	public void PauseGame (bool pause) {
		
		isPause = pause;

		gameMenu.SetActive(!isPause);
		pauseMenu.SetActive(isPause);

		if(isPause) {
			Time.timeScale = 0;
			Ads_counter("pause");
		} else {
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Reads the record and tries stats from StatsCollector, not PlayerPrefs.
	/// </summary>
	public void UpdateMenu () {
		bestRaceText.text = StatsCollector.Instance.GetStat("record_distance").ToString();
		totalTriesText.text = StatsCollector.Instance.GetStat("total_tries").ToString();
		gainedText.text = "?";
	}

	/// <summary>
	/// Adds value to the saved balance and refreshes the shop.
	/// </summary>
	public void GimmeMahMoney (int value) {
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + value);
		mkc.UpdateItems();
	}

	private void SetData () {
		// первый раз инициализируем все параметры
		if (!PlayerPrefs.HasKey("init")) {
			PlayerPrefs.SetInt("init", 1);
			PlayerPrefs.SetInt("tutorial", 0);
			PlayerPrefs.SetInt("money", 0);

			// вагонетки
			PlayerPrefs.SetInt ("numberOfcart", 6);
			PlayerPrefs.SetInt ("currentcart", 0); // текущая вагонетка, которая отрисовывается

			PlayerPrefs.SetString ("itemName_cart_0", "Charcoal"); // название вагонетки
			PlayerPrefs.SetString ("itemName_cart_1", "Iron"); // название вагонетки
			PlayerPrefs.SetString ("itemName_cart_2", "Redstone"); // название вагонетки
			PlayerPrefs.SetString ("itemName_cart_3", "Gold"); // название вагонетки
			PlayerPrefs.SetString ("itemName_cart_4", "Lazurite"); // название вагонетки
			PlayerPrefs.SetString ("itemName_cart_5", "Diamond"); // название вагонетки

			PlayerPrefs.SetInt ("value_cart_0", 0); // значение вагонетки
			PlayerPrefs.SetInt ("value_cart_1", 100); // значение вагонетки
			PlayerPrefs.SetInt ("value_cart_2", 300); // значение вагонетки
			PlayerPrefs.SetInt ("value_cart_3", 600); // значение вагонетки
			PlayerPrefs.SetInt ("value_cart_4", 800); // значение вагонетки
			PlayerPrefs.SetInt ("value_cart_5", 1200); // значение вагонетки

			PlayerPrefs.SetInt ("item_cart_0", 1); // открыт ли новый
			PlayerPrefs.SetInt ("item_cart_1", 0); // открыт ли новый
			PlayerPrefs.SetInt ("item_cart_2", 0); // открыт ли новый
			PlayerPrefs.SetInt ("item_cart_3", 0); // открыт ли новый
			PlayerPrefs.SetInt ("item_cart_4", 0); // открыт ли новый
			PlayerPrefs.SetInt ("item_cart_5", 0); // открыт ли новый

			// персонажи
			PlayerPrefs.SetInt ("numberOfpers", 15);
			PlayerPrefs.SetInt ("currentpers", 0); // текущий персонаж, которая отрисовывается

			PlayerPrefs.SetString ("itemName_pers_0", "Tourist"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_1", "Shopkeeper"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_2", "Runner"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_3", "Racer"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_4", "Nerd"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_5", "Mountie"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_6", "Luchador"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_7", "Hippie"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_8", "Grandpa"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_9", "Grandma"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_10", "Footballer"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_11", "Emo"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_12", "Clown"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_13", "Cheerleader"); // название персонажа
			PlayerPrefs.SetString ("itemName_pers_14", "Biker"); // название персонажа

			PlayerPrefs.SetInt ("value_pers_0", 0); // значение персонажа
			PlayerPrefs.SetInt ("value_pers_1", 50);
			PlayerPrefs.SetInt ("value_pers_2", 120);// значение персонажа
			PlayerPrefs.SetInt ("value_pers_3", 190);
			PlayerPrefs.SetInt ("value_pers_4", 270);
			PlayerPrefs.SetInt ("value_pers_5", 350);
			PlayerPrefs.SetInt ("value_pers_6", 430);
			PlayerPrefs.SetInt ("value_pers_7", 520);
			PlayerPrefs.SetInt ("value_pers_8", 610);
			PlayerPrefs.SetInt ("value_pers_9", 700);
			PlayerPrefs.SetInt ("value_pers_10", 800);
			PlayerPrefs.SetInt ("value_pers_11", 890);
			PlayerPrefs.SetInt ("value_pers_12", 990);
			PlayerPrefs.SetInt ("value_pers_12", 1090);
			PlayerPrefs.SetInt ("value_pers_13", 1190);
			PlayerPrefs.SetInt ("value_pers_14", 1290);

			// Only the first character starts with a value of 1.
			PlayerPrefs.SetInt ("item_pers_0", 1);
			PlayerPrefs.SetInt ("item_pers_1", 0);
			PlayerPrefs.SetInt ("item_pers_2", 0);
			PlayerPrefs.SetInt ("item_pers_3", 0);
			PlayerPrefs.SetInt ("item_pers_4", 0);
			PlayerPrefs.SetInt ("item_pers_5", 0);
			PlayerPrefs.SetInt ("item_pers_6", 0);
			PlayerPrefs.SetInt ("item_pers_7", 0);
			PlayerPrefs.SetInt ("item_pers_8", 0);
			PlayerPrefs.SetInt ("item_pers_9", 0);
			PlayerPrefs.SetInt ("item_pers_10", 0);
			PlayerPrefs.SetInt ("item_pers_11", 0);
			PlayerPrefs.SetInt ("item_pers_12", 0);
			PlayerPrefs.SetInt ("item_pers_12", 0);
			PlayerPrefs.SetInt ("item_pers_13", 0);
			PlayerPrefs.SetInt ("item_pers_14", 0);

			// прыжки
			PlayerPrefs.SetInt ("numberOfJump", 6);
			PlayerPrefs.SetInt ("currentJump", 0); // текущий прыгун, которая отрисовывается

			PlayerPrefs.SetInt ("value_jump_0", 80);
			PlayerPrefs.SetInt ("value_jump_1", 190);
			PlayerPrefs.SetInt ("value_jump_2", 320);
			PlayerPrefs.SetInt ("value_jump_3", 460);
			PlayerPrefs.SetInt ("value_jump_4", 610);
			PlayerPrefs.SetInt ("value_jump_5", 780);

			PlayerPrefs.SetInt("continueCount", 0);
		}
		
		// These counters reset on every launch, so ad cadence counts within one session.
		PlayerPrefs.SetInt ("ads_pause", 0);
		PlayerPrefs.SetInt ("ads_buyCart", 0);
		PlayerPrefs.SetInt ("ads_buyStat", 0);
		// Sets the game ad interval to 150 seconds.
		adsGameTimer = 150;
	}


	void Update () {
		
		if(isGame) {
			// The HUD uses the same 69 offset as EndGame but rounds the whole sum down. The result
			// screen instead keeps two decimals.
			gameDistanceText.text = Mathf.FloorToInt(StatsCollector.Instance.GetStat("temp_getDistance") + playerContainer.transform.position.z + 72 - 3).ToString();
			gameMoneyText.text = Mathf.FloorToInt(StatsCollector.Instance.GetStat("temp_getMoney")).ToString();
		}

		if(adsGameTimer > 0 && isGame) {
			adsGameTimer -= Time.deltaTime;

			// The ad shows once the timer drops below zero, and the timer is then re-armed for
			// another 150 seconds.
			if(adsGameTimer < 0) {
				GameObject.Find("GBNHZshow").GetComponent<GBNHZshow>().ShowNow();
				adsGameTimer = 150;
			}
		}
		
		if(adsCartTimer > 0 && !isGame) {
			adsCartTimer -= Time.deltaTime;
			
			// This timer is not re-armed, so the next frame fails the greater-than-zero check and
			// the ad fires once per arming.
			if(adsCartTimer < 0) {
				GameObject.Find("GBNHZshow").GetComponent<GBNHZshow>().ShowNow();
			}
		}

		if(adsStatTimer > 0 && !isGame) {
			adsStatTimer -= Time.deltaTime;
			
			if(adsStatTimer < 0) {
				GameObject.Find("GBNHZshow").GetComponent<GBNHZshow>().ShowNow();
			}
		}
	}

	/// <summary>
	/// Increments the saved counter "ads_"+type and acts on the new value. Pause shows an ad on
	/// every third call; for example, counts 3 and 6 trigger it. "buyCart" and "buyStat" arm a
	/// 4-second timer that Update counts down outside a run.
	/// </summary>
	public void Ads_counter(string type) {
		int current = PlayerPrefs.GetInt ("ads_"+type, 0) + 1;

		// для паузы реклама
		if(type == "pause" && current != 0 && current % 3 == 0) {
			GameObject.Find("GBNHZshow").GetComponent<GBNHZshow>().ShowNow();
		}

		if(type == "buyCart" && current != 0 && current % 1 == 0) {
			adsCartTimer = 4;
		}

		if(type == "buyStat" && current != 0 && current % 1 == 0) {
			adsStatTimer = 4;
		}

		print(type + " " + current);
		
		// Saved after the checks, so the next call continues from this count.
		PlayerPrefs.SetInt ("ads_"+type, current);
	}


}
