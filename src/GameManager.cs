/*
 * Runs one play session: it sets up the chosen car and the level's targets, counts down time and
 * fuel each frame, checks for a win or a loss, fires the player's guns and rockets, and switches
 * the menu panels. Progress and resources such as Coins, XP, Ammo and Rockets live in PlayerPrefs.
 * Session state sits in static fields, so other scripts can raise the hit counts and read the game
 * flags. Play begins only when MenuButtonClick gets "LetsGo". Update then schedules GameComplete
 * or GameOver a single time, and both of those freeze the game with Time.timeScale = 0 until a
 * button loads a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    [SerializeField]
    private GameObject Bullet;
    [SerializeField]
    private GameObject Missile;
    [SerializeField]
    private GameObject OptionsPanel;

    /// <summary>
    /// Minimum seconds between volleys. Bullets and missiles share LastShot, so firing either one
    /// restarts the cooldown for both.
    /// </summary>
    float FireRate = 0.5f;

    public Transform BulletPosLeft;
    public Transform BulletPosRight;

    public GameObject MuzzleLeft;
    public GameObject MuzzleRight;
    public GameObject MuzzleMissile;
    public GameObject TimerReset;

    public GameObject DestroyedPlayerCar;

    float LastShot;
    public Text CarHits;
    public Text ChopperHits;
    public Text TimerText;

    public Text Coins;
    public Text Ammo;
    public Text Rockets;

    public Text InstructionsText;
    public Text MessageGO;

    /// <summary>
    /// Index 0 is shown on load, 1 during play, 2 on pause, 3 after a win and 4 after a loss. Each
    /// switch turns every other panel off.
    /// </summary>
    public GameObject[] MenuPanels;

    public GameObject[] Cars;

    /// <summary>
    /// Seconds left on the clock. It drops by Time.deltaTime while playing and is clamped at 0,
    /// which ends the game.
    /// </summary>
    public float TimeLeft;
    public float LevelTime;
    public Slider FuelBar;

    float Minutes;
    float Seconds;

    int CarsToHit;
    int ChoppersToHit;

    /// <summary>
    /// These are static so other scripts can read them. Static fields keep their values across
    /// scene reloads, which is why Start resets them.
    /// </summary>
    public static bool isGameStart;
    public static bool isGameOver;
    public static bool isGameWon;

    public static int Missiles;
    /// <summary>
    /// Other scripts raise these when a target is hit; for example, HeliScript adds one per
    /// chopper.
    /// </summary>
    public static int CarsHitted;
    public static int ChoppersHitted;
    /// <summary>
    /// Once this reaches 5, Update calls TimeManager, which adds bonus time and sets the counter
    /// back to 0.
    /// </summary>
    public static int TimeResetInt;

    public AudioSource BgAds;
    public AudioSource Ads;
    public AudioClip ButtonClick;
    public AudioClip Rocket;
    public AudioClip GunShot;
    public AudioClip Explosion;
    public Slider SoundSlider;
    public Slider MusicSlider;

    public static GameManager Instance=null;

    /// <summary>
    /// These guards make sure the CallAd preference is set at most once per scene load for an ended
    /// game, and at most once for a pause.
    /// </summary>
    public bool ads_GO;
    public bool ads_pasued;

	// Use this for initialization
	void Start () 
    {
        
        ads_pasued = true;
        ads_GO = true;

        // PlayerPrefs.GetFloat returns 0 for a key that was never saved, so a fresh install starts
        // silent until the sliders are moved.
        BgAds.volume = PlayerPrefs.GetFloat("Music");
        Ads.volume = PlayerPrefs.GetFloat("Sounds");
        MusicSlider.value = PlayerPrefs.GetFloat("Music");
        SoundSlider.value = PlayerPrefs.GetFloat("Sounds");

        Instance = this;
        TimeResetInt = 0;
        CarsHitted = 0;
        ChoppersHitted = 0;
        isGameOver = false;
        isGameWon = false;
        isGameStart = false;

        // This fills CarsToHit and ChoppersToHit, which the win check in Update compares against.
        GameLevelManager();

       
       
        // CarToUse is an index into Cars, so only the saved car is switched on.
        Cars[PlayerPrefs.GetInt("CarToUse")].SetActive(true);

        for(int i=0;i<MenuPanels.Length;i++)
        {
            if(i==0)
            {
                MenuPanels[i].SetActive(true);
            }
            else
            {
                MenuPanels[i].SetActive(false);
            }
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // The audio volumes are applied from preferences before the slider values are written
        // back, so a slider change reaches the audio one frame later.
        BgAds.volume = PlayerPrefs.GetFloat("Music");
        Ads.volume = PlayerPrefs.GetFloat("Sounds");
        PlayerPrefs.SetFloat("Music", MusicSlider.value);
        PlayerPrefs.SetFloat("Sounds", SoundSlider.value);

        // Level mode has quotas and limited ammo. The endless branch below shares the timer and
        // fuel logic but has no win.
        if (isGameStart && !MainMenuManager.Endless)
        {
            //Timer And GameOver Condition
            if(TimeLeft > 0)
            {
                TimeLeft -= Time.deltaTime;
            }
            else
            {
                TimeLeft = 0;
                isGameOver = true;
            }

            //FuelBar And GameOver Condition
            if(FuelBar.value>0 && !isGameWon)
            {
                // Fuel drains by one slider unit per second of scaled time. Reaching 0 before a
                // win ends the game.
                FuelBar.value -= Time.deltaTime;
            }
            else if(!isGameWon)
            {
                MessageGO.GetComponent<Text>().text = "Out Of Fuel!";
                MessageGO.GetComponent<Animation>().Play("MessageText");
                isGameOver = true;
            }

            // Example: a TimeLeft of 125.7 gives Minutes 2 and Seconds 5, shown as 02:05.
            Minutes = Mathf.Floor(TimeLeft / 60);
            Seconds = Mathf.Floor(TimeLeft % 60);

            Coins.text = PlayerPrefs.GetInt("Coins").ToString();
            Ammo.text = PlayerPrefs.GetInt("Ammo").ToString();
            Rockets.text = PlayerPrefs.GetInt("Rockets").ToString();

            CarHits.text = CarsHitted.ToString() + " / " + CarsToHit.ToString();
            ChopperHits.text = ChoppersHitted.ToString() + " / " + ChoppersToHit.ToString();
            TimerText.text = Minutes.ToString("00") + ":"+ Seconds.ToString("00");

            // A win needs both quotas; level 3, for example, needs 15 cars and 3 choppers. A win
            // cannot override a loss set earlier in the same frame.
            if(CarsHitted >= CarsToHit && ChoppersHitted>=ChoppersToHit && !isGameOver)
            {
                isGameWon = true;
                MessageGO.GetComponent<Text>().text = "Mission Accomplished!";
                MessageGO.GetComponent<Animation>().Play("MessageText");
            }

            // Running out of bullets is a loss only while car hits are still owed.
            if (PlayerPrefs.GetInt("Ammo") <= 0 && CarsToHit > CarsHitted && !isGameWon && !isGameOver)
            {
                MessageGO.GetComponent<Text>().text = "Out Of Ammo!";
                MessageGO.GetComponent<Animation>().Play("MessageText");
                isGameOver = true;
            }
            if(PlayerPrefs.GetInt("Rockets") <= 0 && ChoppersToHit > ChoppersHitted && !isGameWon && !isGameOver)
            {
                // Running out of rockets counts as a loss only when no object tagged Missile is
                // left, so a rocket still in flight can still meet the chopper quota.
                GameObject[] missiles = GameObject.FindGameObjectsWithTag("Missile");
                if (missiles.Length <= 0)
                {
                    MessageGO.GetComponent<Text>().text = "Out Of Ammo!";
                    MessageGO.GetComponent<Animation>().Play("MessageText");
                    isGameOver = true;
                }
            }
        }
        else if(isGameStart && MainMenuManager.Endless)
        {
            //Timer And GameOver Condition
            if (TimeLeft > 0)
            {
                TimeLeft -= Time.deltaTime;
            }
            else
            {
                TimeLeft = 0;
                isGameOver = true;
            }

            //FuelBar And GameOver Condition
            if (FuelBar.value > 0 && !isGameWon)
            {
                FuelBar.value -= Time.deltaTime;
            }
            else if (!isGameWon)
            {
                MessageGO.GetComponent<Text>().text = "Out Of Fuel!";
                MessageGO.GetComponent<Animation>().Play("MessageText");
                isGameOver = true;
            }

            Minutes = Mathf.Floor(TimeLeft / 60);
            Seconds = Mathf.Floor(TimeLeft % 60);

            Coins.text = PlayerPrefs.GetInt("Coins").ToString();
            // Endless mode shows unlimited ammo because shoot and shootMissile spend nothing
            // there.
            Ammo.text = "Unlimited";
            Rockets.text = "Unlimited";

            CarHits.text = CarsHitted.ToString();
            ChopperHits.text = ChoppersHitted.ToString();
            TimerText.text = Minutes.ToString("00") + ":" + Seconds.ToString("00");

            // Here the message is only shown. Endless play ends through time, fuel or MissileShot.
            if (PlayerPrefs.GetInt("Ammo") <= 0)
            {
                MessageGO.GetComponent<Text>().text = "Out Of Ammo!";
                MessageGO.GetComponent<Animation>().Play("MessageText");
            }
            if (PlayerPrefs.GetInt("Rockets") <= 0 )
            {
                GameObject[] missiles = GameObject.FindGameObjectsWithTag("Missile");
                if (missiles.Length <= 0)
                {
                    MessageGO.GetComponent<Text>().text = "Out Of Ammo!";
                    MessageGO.GetComponent<Animation>().Play("MessageText");
                }
            }

        }

        // Clearing isGameStart means the end screen is scheduled once. The 1 s Invoke runs in
        // scaled time and fires before the end screen sets timeScale to 0.
        if (isGameWon && isGameStart)
        {
            Invoke("GameComplete", 1f);
            isGameStart = false;
        }
        else if (isGameOver && isGameStart)
        {
            Invoke("GameOver", 1f);
            isGameStart = false;
        }

        if(TimeResetInt>=5)
        {
            TimeManager();
        }
	}

    void GameOverCall()
    {
        isGameOver = true;
    }
    /// <summary>
    /// Public entry point for when the player is hit. It hides the active car, shows the wreck and
    /// sets isGameOver, so the next Update schedules GameOver.
    /// </summary>
    public void MissileShot()
    {
        PlayerController.Instance.GameEnd();
        Ads.PlayOneShot(Explosion);
        Cars[PlayerPrefs.GetInt("CarToUse")].SetActive(false);
        DestroyedPlayerCar.SetActive(true);
        MessageGO.GetComponent<Text>().text = "Busted!";
        MessageGO.GetComponent<Animation>().Play("MessageText");
        isGameOver = true;
    }
    void GameComplete()
    {
        if(ads_GO)
        {
            PlayerPrefs.SetInt("CallAd", 1);
            ads_GO = false;
        }

        // Example: 5 cars and 1 chopper give 300 XP (50 + 50 + 200) and 2100 coins (2000 + 50 +
        // 50).
        PlayerPrefs.SetInt("XP", PlayerPrefs.GetInt("XP") + ChoppersHitted * 50 + CarsHitted * 10+200);
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 2000 + CarsHitted * 10 + ChoppersHitted * 50);
        Leaderboard.Instance.AddToXp = PlayerPrefs.GetInt("XP");
        Leaderboard.Instance.LeaderBoardPost();

        // Progress advances only when the finished level is at or past the saved count. For
        // example, LevelsCompleted 3 on level 3 becomes 4, but replaying level 2 leaves it at 3.
        if (PlayerPrefs.GetInt("LevelsCompleted") <= LevelsManager.CurrentLevel)
        {
            PlayerPrefs.SetInt("LevelsCompleted", PlayerPrefs.GetInt("LevelsCompleted") + 1);
        }
        // Time.timeScale persists across scene loads, which is why Restart, Home and Next set it
        // back to 1.
        Time.timeScale = 0;
        for (int i = 0; i < MenuPanels.Length; i++)
        {
            if (i == 3)
            {
                MenuPanels[i].SetActive(true);
            }
            else
            {
                MenuPanels[i].SetActive(false);
            }
        }
    }
    public void OnShowLeaderBoard()
    {
        Leaderboard.Instance.OnShowLeaderBoard();
    }
    void GameOver()
    {
        if (ads_GO)
        {
            PlayerPrefs.SetInt("CallAd", 1);
            ads_GO = false;
        }

        Time.timeScale = 0;

        // Endless mode never wins, so it pays its rewards here with the same formula that
        // GameComplete uses.
        if(MainMenuManager.Endless)
        {
            PlayerPrefs.SetInt("XP", PlayerPrefs.GetInt("XP") + ChoppersHitted * 50 + CarsHitted * 10+200);
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 2000 + CarsHitted * 10 + ChoppersHitted * 50);
            Leaderboard.Instance.AddToXp = PlayerPrefs.GetInt("XP");
            Leaderboard.Instance.LeaderBoardPost();
        }

        for (int i = 0; i < MenuPanels.Length; i++)
        {
            if (i == 4)
            {
                MenuPanels[i].SetActive(true);
            }
            else
            {
                MenuPanels[i].SetActive(false);
            }

        }

    }

    /// <summary>
    /// In endless mode shots are free. In level mode a shot needs at least one saved round.
    /// </summary>
    public void shoot()
    {
        if (MainMenuManager.Endless)
        {
            Ads.PlayOneShot(GunShot);
            // Example: with a FireRate of 0.5 and the last shot at 3.0 s, new bullets spawn only
            // after 3.5 s.
            if (Time.time > FireRate + LastShot)
            {
                Instantiate(Bullet, BulletPosLeft.position, Quaternion.identity);
                Instantiate(Bullet, BulletPosRight.position, Quaternion.identity);
                MuzzleTriggerOn();
                LastShot = Time.time;
            }
        }
        else if (PlayerPrefs.GetInt("Ammo") >= 1)
        {
            Ads.PlayOneShot(GunShot);
            // Ammo is kept in PlayerPrefs, so what is left carries over to later sessions.
            PlayerPrefs.SetInt("Ammo", PlayerPrefs.GetInt("Ammo") - 1);
            if (Time.time > FireRate + LastShot)
            {
                Instantiate(Bullet, BulletPosLeft.position, Quaternion.identity);
                Instantiate(Bullet, BulletPosRight.position, Quaternion.identity);
                MuzzleTriggerOn();
                LastShot = Time.time;
            }
        }
    }
    public void shootMissile()
    {
        if (MainMenuManager.Endless)
        {
            Ads.PlayOneShot(Rocket);
            if (Time.time > FireRate + LastShot)
            {
                Instantiate(Missile, MuzzleMissile.transform.position, Quaternion.identity);
                MissileMuzzleTriggerOn();
                LastShot = Time.time;
            }
        }
        else if (PlayerPrefs.GetInt("Rockets") >= 1)
        {
            Ads.PlayOneShot(Rocket);
            PlayerPrefs.SetInt("Rockets", PlayerPrefs.GetInt("Rockets") - 1);
            if (Time.time > FireRate + LastShot)
            {
                Instantiate(Missile, MuzzleMissile.transform.position, Quaternion.identity);
                MissileMuzzleTriggerOn();
                LastShot = Time.time;
            }
        }

    }


    /// <summary>
    /// The muzzle object is shown for 0.1 s of scaled time and then hidden by
    /// MissileMuzzleTriggerOff.
    /// </summary>
    void MissileMuzzleTriggerOn()
    {
        MuzzleMissile.SetActive(true);
        Invoke("MissileMuzzleTriggerOff", 0.1f);
    }
    void MissileMuzzleTriggerOff()
    {
        MuzzleMissile.SetActive(false);
    }
    void MuzzleTriggerOn()
    {
        MuzzleLeft.SetActive(true);
        MuzzleRight.SetActive(true);

        Invoke("MuzzleTriggerOff", 0.1f);
    }
    void MuzzleTriggerOff()
    {
        MuzzleLeft.SetActive(false);
        MuzzleRight.SetActive(false);
    }

    /// <summary>
    /// Quotas grow with the level: five cars and one chopper per level number, so level 4 needs 20
    /// cars and 4 choppers.
    /// </summary>
    void GameLevelManager()
    {
        if(!MainMenuManager.Endless)
        {
            //Level Manager
            CarsToHit = LevelsManager.CurrentLevel * 5;
            ChoppersToHit = LevelsManager.CurrentLevel * 1;
            InstructionsText.text = "Shoot " + CarsToHit.ToString() + " Cars and " + ChoppersToHit.ToString() + " Choppers to complete the Level's Mission. Additional shoots will increase your score.";
        }
        else
        {
            InstructionsText.text = "Shoot Choppers and Cars Unless you are out of fuel, time or been hit by the Chopper.";
            
        }
    }

    /// <summary>
    /// Endless mode and levels up to 20 get 10 s, levels 21 to 50 get 8 s, and higher levels get 7
    /// s. For example, level 35 adds 8 s.
    /// </summary>
    void TimeManager()
    {
        if(MainMenuManager.Endless)
        {
            TimeLeft += 10f;
        }
        else
        {
            if (LevelsManager.CurrentLevel <= 20)
            {
                TimeLeft += 10f;
            }
            else if (LevelsManager.CurrentLevel > 20 && LevelsManager.CurrentLevel <= 50)
            {
                TimeLeft += 8f;
            }
            else if (LevelsManager.CurrentLevel > 50)
            {
                TimeLeft += 7f;
            }
        }

        TimeResetInt = 0;

        if (!TimerReset.activeSelf)
        {
            TimerReset.SetActive(true);
        }
        // The TimerReset indicator is switched off again 1.3 s later, or stays off if it was
        // already hidden.
        Invoke("ToggleTimerReset", 1.3f);
    }
    void ToggleTimerReset()
    {
        if(TimerReset.activeSelf)
        {
            TimerReset.SetActive(false);
        }
    }
    void EndlessAmmoFunc()
    {
        
    }
    /// <summary>
    /// Pid is the button ID string; an unknown ID plays only the click sound.
    /// </summary>
    public void MenuButtonClick(string Pid)
    {
        Ads.PlayOneShot(ButtonClick);
        if (Pid == "LetsGo")
        {
            Time.timeScale = 1;
            isGameStart = true;
            TrafficGenerator.Instance.IsGameStarted = true;
            if (!MainMenuManager.Endless)
            {
                // Each start in level mode adds 100 rounds and as many rockets as the level
                // number, on top of the saved stock. Level 4, for example, adds 4 rockets.
                PlayerPrefs.SetInt("Ammo", PlayerPrefs.GetInt("Ammo") + 100);
                PlayerPrefs.SetInt("Rockets", PlayerPrefs.GetInt("Rockets") + LevelsManager.CurrentLevel);
            }
            else
            {
                EndlessAmmoFunc();
            }


            for (int i = 0; i < MenuPanels.Length; i++)
            {
                if(i==1)
                {
                    MenuPanels[i].SetActive(true);
                    if (!MainMenuManager.Endless)
                    {
                        MessageGO.GetComponent<Text>().text = "You Are Awarded 100 free Ammo and " + LevelsManager.CurrentLevel + " Rockets!";
                        MessageGO.GetComponent<Animation>().Play("MessageText");
                    }
                }
                else
                {
                    MenuPanels[i].SetActive(false);
                }
            }
        }
        else if (Pid == "Pause")
        {
            // Pausing freezes scaled time, so the countdown, the fuel and any pending Invoke calls
            // wait until Resume sets it back to 1.
            if (ads_pasued)
            {
                PlayerPrefs.SetInt("CallAd", 1);
                ads_pasued = false;
            }
            Time.timeScale = 0;
            for (int i = 0; i < MenuPanels.Length; i++)
            {
                if (i == 2)
                {
                    MenuPanels[i].SetActive(true);
                }
                else
                {
                    MenuPanels[i].SetActive(false);
                }
            }
        }
        else if (Pid == "Resume")
        {
            Time.timeScale = 1;
            for (int i = 0; i < MenuPanels.Length; i++)
            {
                if (i == 1)
                {
                    MenuPanels[i].SetActive(true);
                }
                else
                {
                    MenuPanels[i].SetActive(false);
                }
            }
        }
        else if (Pid == "Restart")
        {
            Time.timeScale = 1;
            // Reloading the current build index restarts the session, and Start resets the static
            // flags.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else if (Pid == "Home")
        {
            Time.timeScale = 1;
            SceneManager.LoadScene(0);
        }
        else if (Pid == "Next")
        {
            Time.timeScale = 1;
            // The static level is raised before the reload, so the new scene's GameLevelManager
            // sets larger quotas.
            LevelsManager.CurrentLevel++;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else if (Pid == "Close")
        {
            OptionsPanel.SetActive(false);
        }
        else if (Pid == "Options")
        {
            OptionsPanel.SetActive(true);
        }
    }
}
