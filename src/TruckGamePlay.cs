/*
 * Runs one driving level. It reads the chosen level, vehicle and mode from PlayerPrefs, keeps only
 * the selected level root and vehicle (destroying the rest), shows the level's objective widgets
 * and starts their timers. It then counts carried items down through ResetTarget and fails the
 * level at zero. Awake hides all three objective targets before Start turns on the ones the level
 * requests. Completion runs through JeepGameCompleted, which scores stars and coins before the
 * result panel reads them; every end state and the pause change Time.timeScale and message the
 * "AdInitializer" object, and the scene-changing buttons set the scale back to 1.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class TruckGamePlay : MonoBehaviour
{
    /// <summary>
    /// Level roots indexed by LevelNo; outside free mode all but the current one are destroyed.
    /// </summary>
    public GameObject[] TLevels;

    public int LevelNo;

    /// <summary>
    /// Copy of the "lockFrom" preference, read and raised in FinalGameComplete.
    /// </summary>
    private int lockFrom;

    /// <summary>
    /// Vehicles indexed by the "SelectedBus" preference; the unselected ones are destroyed at
    /// start.
    /// </summary>
    public GameObject[] RickShaws;

    public GameObject SelectedRickShaw;

    /// <summary>
    /// Per-level settings, indexed by LevelNo in parallel with TLevels.
    /// </summary>
    public LevelInfoRickShaw[] Levels;

    public LevelInfoRickShaw SelectedLevelInfo;

    public GameObject GameCompleteController;

    public GameObject GameOverController;

    public Text ObjectiveText;

    public Text MainObjectiveText;

    public GameObject PausedController;

    public GameObject OutOfFuelController;

    public GameObject TimesUpController;

    public bool isRickShawDriveModeEnabled;

    public GameObject BlackOut;

    public AudioListener aListener;

    public SoundController GameSounds;

    public GameObject loading;

    public bool isArrowControll;

    public GameObject ArrowIcon;

    public GameObject SteeringIcon;

    public GameObject Arrow;

    public GameObject Steering;

    /// <summary>
    /// Item count of the active asset group; currenttarget starts equal to it and counts down in
    /// ResetTarget.
    /// </summary>
    public int maxtarget;

    public int currenttarget;

    public Text TargetText;

    public int earnedCoinCount;

    public Text EarnedCoinText;

    private GameObject SelectedAssets;

    public GameObject targetController;

    public GameObject[] assetsIcon;

    public GameObject fLevelTCollider;

    public GameObject gameCompleteStars;

    public GameObject TimeObj;

    public GameObject GameDriveControlls;

    public GameObject cameraSelection;

    public GameObject AutoPassenger;

    /// <summary>
    /// Set by InitRickShaw (false only for vehicle 0); free mode leaves it at its serialized value.
    /// </summary>
    public bool isCargoAuto;

    public bool isFreeMode;

    public GameObject timerControler;

    public GameObject pakingController;

    public GameObject HelpTextController;

    public GameObject ObjectTarget;

    public GameObject PhotoTarget;

    public GameObject CheckPointTarget;

    public GameObject flash;

    /// <summary>
    /// Free-mode spawn points; InitFreeModeRickShaw picks an index from 0 to 9, so at least ten
    /// entries are needed.
    /// </summary>
    public GameObject[] FreePositions;

    public GameObject help;

    public Image AssetsIcon;

    public GameObject AssetsCount;

    public GameObject MapObject;

    /// <summary>
    /// Star count set by ManagingStars and read later by FinalGameComplete to light the star icons.
    /// </summary>
    public int newStar;

    public TruckGamePlay() { }

    public virtual void
    Start()
    {
        flash.SetActive(false);
        help.SetActive(false);
        // "SelectedTask" chooses the level; "FreeMode" equal to 1 selects free roaming, and any
        // other value plays levels.
        LevelNo = PlayerPrefs.GetInt("SelectedTask");
        isFreeMode = PlayerPrefs.GetInt("FreeMode") == 1;
        earnedCoinCount = 0;
        loading.SetActive(false);
        isArrowControll = true;
        Arrow.SetActive(false);
        Steering.SetActive(false);
        ArrowIcon.SetActive(true);
        SteeringIcon.SetActive(false);
        if (targetController)
        {
            targetController.SetActive(false);
        }

        // The fLevelTCollider object is shown only on the first level (LevelNo 0).
        if (fLevelTCollider)
        {
            fLevelTCollider.SetActive(false);
            if (LevelNo == 0)
            {
                fLevelTCollider.SetActive(true);
            }
        }

        // Hides every result and pause panel so the scene starts in play state.
        InitValues();
        HelpTextController.SetActive(true);
        if (isFreeMode)
        {
            MapObject.SetActive(false);
            InitFreeModeRickShaw();
            timerControler.SetActive(false);
            pakingController.SetActive(false);
        } else
        {
            // InitLevels must run before InitRickShaw, which places the vehicle at the
            // SelectedLevelInfo.RickShawPosition that InitLevels assigns.
            MapObject.SetActive(true);
            InitLevels();
            InitRickShaw();
            timerControler.SetActive(false);
            pakingController.SetActive(false);
        }

        // A zero "firsttimeHelp" means help hasn't been dismissed. The panel appears after 10 s of
        // scaled time, so pausing delays it.
        if (PlayerPrefs.GetInt("firsttimeHelp") == 0)
        {
            Invoke("inithelp", 10f);
        }

        // Both calls need SelectedRickShaw, so they run after a vehicle has been chosen.
        InitCameraSel();
        initRickShawAssets();
    }

    public virtual void
    inithelp() => help.SetActive(true);

    /// <summary>
    /// Awake runs before Start, so all three targets are hidden before InitLevels activates the
    /// ones the level needs.
    /// </summary>
    public virtual void
    Awake() => InitJeep();

    public virtual void
    Update() => Debug.Log("What is cargo auto ..............." + isCargoAuto);

    public virtual void
    InitJeep()
    {
        ObjectTarget.SetActive(false);
        PhotoTarget.SetActive(false);
        CheckPointTarget.SetActive(false);
    }

    public virtual void
    InitFreeModeRickShaw()
    {
        // Free mode loads no Levels entry. Setting -1 on whatever SelectedLevelInfo currently
        // holds makes initRickShawAssets hide the counter.
        SelectedLevelInfo.selectedAssetsIndex = -1;
        AssetsCount.SetActive(false);
        for (int i = 0; i < RickShaws.Length; i++)
        {
            int index = PlayerPrefs.GetInt("SelectedBus");
            if (i == index)
            {
                RickShaws[i].SetActive(true);
                SelectedRickShaw = RickShaws[i];
                // The int overload of Random.Range excludes the upper bound, giving a spawn index
                // from 0 to 9.
                int positionIndex = UnityEngine.Random.Range(0, 10);
                SelectedRickShaw.transform.position = FreePositions[positionIndex].transform.position;
                SelectedRickShaw.transform.rotation = FreePositions[positionIndex].transform.rotation;
                // Outside cargo mode the vehicle's first three children are hidden, so the vehicle
                // needs at least three children.
                if (!isCargoAuto)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        AutoPassenger = SelectedRickShaw.transform.GetChild(j).gameObject;
                        AutoPassenger.SetActive(false);
                    }
                }
            } else
            {
                Destroy(RickShaws[i]);
                RickShaws[i] = null;
            }
        }
    }

    /// <summary>
    /// Hands the vehicle's transform to the SelectedCamera handler on the camera selection object.
    /// </summary>
    public virtual void
    InitCameraSel() => cameraSelection.SendMessage("SelectedCamera", SelectedRickShaw.transform);

    public virtual void
    TgleGear() => SelectedRickShaw.SendMessage("ToggleGear");

    public virtual void
    RacePressed() => SelectedRickShaw.SendMessage("RaceDidPressed");

    public virtual void
    RaceUnPressed() => SelectedRickShaw.SendMessage("RaceDidUnPressed");

    public virtual void
    CameraSwitch()
    {
        // Dismisses the first-time help once and stores a non-zero flag, so Start won't schedule
        // the help again.
        if (PlayerPrefs.GetInt("firsttimeHelp") == 0)
        {
            help.SetActive(false);
            PlayerPrefs.SetInt("firsttimeHelp", 11);
        }
    }

    public virtual void
    ControllSwitch()
    {
        // Flips between arrow and steering controls; the icon shown belongs to the inactive mode.
        // Start leaves isArrowControll true with both controls hidden, so the first call shows
        // Steering and sets the flag false.
        if (!isArrowControll)
        {
            Arrow.SetActive(true);
            Steering.SetActive(false);
            ArrowIcon.SetActive(false);
            SteeringIcon.SetActive(true);
            isArrowControll = true;
        } else
        {
            Arrow.SetActive(false);
            Steering.SetActive(true);
            ArrowIcon.SetActive(true);
            SteeringIcon.SetActive(false);
            isArrowControll = false;
        }
    }

    public virtual void
    initRickShawAssets()
    {
        // -1 means the level carries no assets, which is always so in free mode.
        if (SelectedLevelInfo.selectedAssetsIndex == -1)
        {
            AssetsCount.SetActive(false);
        } else
        {
            AssetsCount.SetActive(true);
            AssetsIcon.sprite = SelectedLevelInfo.AssetIcon;
            Debug.Log("Assests ");
            // Child 0 of the vehicle holds one group per asset type; only the group at
            // selectedAssetsIndex stays active.
            GameObject assetsHolder = SelectedRickShaw.transform.GetChild(0).gameObject;
            for (int i = 0; i < assetsHolder.transform.GetChildCount(); i++)
            {
                if (i == SelectedLevelInfo.selectedAssetsIndex)
                {
                    assetsHolder.transform.GetChild(i).gameObject.SetActive(true);
                    SelectedAssets = assetsHolder.transform.GetChild(i).gameObject;
                } else
                {
                    assetsHolder.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            // If the index exceeds the group count, SelectedAssets stays unset and the counter is
            // left alone. Each child of the chosen group is one item, so 4 children show "4 / 4".
            if (SelectedAssets)
            {
                maxtarget = SelectedAssets.transform.GetChildCount();
                currenttarget = maxtarget;
                TargetText.text = currenttarget + " / " + maxtarget;
            }
        }
    }

    public virtual void
    ResetTarget()
    {
        // Called once per lost item. With maxtarget 4, the fourth call shows "0 / 4" and ends the
        // level through GameOver.
        currenttarget--;
        if (currenttarget > 0)
        {
            TargetText.text = currenttarget + " / " + maxtarget;
        } else
        {
            TargetText.text = currenttarget + " / " + maxtarget;
            GameOver();
        }
    }

    public virtual void
    SelectingVehicle(int index)
    {
    }

    public virtual void
    InitRickShaw()
    {
        for (int i = 0; i < RickShaws.Length; i++)
        {
            int index = PlayerPrefs.GetInt("SelectedBus");
            if (i == index)
            {
                // Only vehicle 0 runs with isCargoAuto false; every other index counts as cargo.
                if (i == 0)
                {
                    isCargoAuto = false;
                } else
                {
                    isCargoAuto = true;
                }

                RickShaws[i].SetActive(true);
                SelectedRickShaw = RickShaws[i];
                // Start calls this method only in its non-free branch, so there the vehicle always
                // moves to the level's start point.
                if (!isFreeMode)
                {
                    SelectedRickShaw.transform.position = SelectedLevelInfo.RickShawPosition.transform.position;
                    SelectedRickShaw.transform.rotation = SelectedLevelInfo.RickShawPosition.transform.rotation;
                }
            } else
            {
                // Destroy takes effect at the end of the frame; nulling the slot drops the
                // reference to the destroyed vehicle.
                Destroy(RickShaws[i]);
                RickShaws[i] = null;
            }
        }
    }

    public virtual void
    DisSelectingVehicle() => InvokeRepeating("StoppingVehicle", 0.1f, 0.1f);

    public virtual void
    StoppingVehicle()
    {
    }

    public virtual void
    InitValues()
    {
        TimesUpController.SetActive(false);
        OutOfFuelController.SetActive(false);
        GameOverController.SetActive(false);
        GameCompleteController.SetActive(false);
        PausedController.SetActive(false);
        isRickShawDriveModeEnabled = false;
    }

    public virtual void
    ManageLevels()
    {
        // Keeps only the level root at LevelNo; the others are destroyed and their slots nulled.
        for (int i = 0; i < TLevels.Length; i++)
        {
            if (i == LevelNo)
            {
                TLevels[i].SetActive(true);
            } else
            {
                Destroy(TLevels[i]);
                TLevels[i] = null;
            }
        }
    }

    public virtual void
    InitLevels()
    {
        ManageLevels();
        if (!isFreeMode)
        {
            SelectedLevelInfo = Levels[LevelNo];
            ObjectiveText.text = SelectedLevelInfo.LevelHelpText;
            MainObjectiveText.text = SelectedLevelInfo.ObjectiveText;
            // Object-collection and checkpoint levels start their countdown 2 s later; photo
            // levels get no timer here.
            if (SelectedLevelInfo.isObjectCollection)
            {
                ObjectTarget.SetActive(true);
                Invoke("StartObjectTargetTimer", 2f);
                Debug.Log("StartTimer");
            }

            if (SelectedLevelInfo.isPhotoCaptured)
            {
                PhotoTarget.SetActive(true);
            }

            if (SelectedLevelInfo.isCheckpoint)
            {
                CheckPointTarget.SetActive(true);
                Invoke("StartCheckPointTargetTimer", 2f);
            }
        }
    }

    /// <summary>
    /// The timer sits on the target's first child and receives the level's LTime through its
    /// StartTimer handler.
    /// </summary>
    public virtual void
    StartCheckPointTargetTimer() => CheckPointTarget.transform.GetChild(0).gameObject.SendMessage("StartTimer", SelectedLevelInfo.LTime);

    public virtual void
    StartObjectTargetTimer() => ObjectTarget.transform.GetChild(0).gameObject.SendMessage("StartTimer", SelectedLevelInfo.LTime);

    public virtual void
    initPlayerPosition(GameObject player)
    {
        if (SelectedLevelInfo != null)
        {
            if (player)
            {
            }
        }
    }

    /// <summary>
    /// Uses two half-second delays. ManagingStars runs at 0.5 s, so newStar is set before
    /// FinalGameComplete lights the stars at 1 s; Invoke counts scaled time.
    /// </summary>
    public virtual void
    JeepGameCompleted() => Invoke("ShowGameComplete", 0.5f);

    public virtual void
    ShowGameComplete()
    {
        Invoke("FinalGameComplete", 0.5f);
        ManagingStars();
    }

    public virtual void
    ManagingStars()
    {
        // Stars are stored per level under "Star" + LevelNo.
        string key = "Star" + LevelNo;
        float current = currenttarget;
        float max = maxtarget;
        // This is the percent of items still held: 3 of 4 gives 75, which earns 2 stars and 150
        // coins.
        float percent = current / max * 100f;
        Debug.Log("percent" + percent);
        int savedStars = PlayerPrefs.GetInt(key);
        Debug.Log("Managaing stars............");
        // Exactly 100 gives 3 stars and 300 coins, 50 up to 100 gives 2 and 150, and above 0 but
        // below 50 gives 1 and 100. At 0 no branch runs, so newStar and earnedCoinCount keep their
        // current values.
        if (percent == 100f)
        {
            newStar = 3;
            earnedCoinCount = 300;
        } else if (!(percent < 50f) && !(percent >= 100f))
        {
            newStar = 2;
            earnedCoinCount = 150;
        } else if (!(percent <= 0f) && !(percent >= 50f))
        {
            newStar = 1;
            earnedCoinCount = 100;
        }

        EarnedCoinText.text = earnedCoinCount.ToString();
        // Coins are added to the running total on every completion, while the saved star count
        // only ever rises.
        PlayerPrefs.SetInt("BusTotalCoins", earnedCoinCount + PlayerPrefs.GetInt("BusTotalCoins"));
        if (savedStars < newStar)
        {
            PlayerPrefs.SetInt(key, newStar);
        }
    }

    public virtual void
    TuKhichMeriPhoto() => GameSounds.photoAudioSource.Play();

    public virtual void
    FinalGameComplete()
    {
        GameObject.Find("AdInitializer").SendMessage("ShowGameCompleteScreenAddNonStatic");
        lockFrom = PlayerPrefs.GetInt("lockFrom");
        Debug.Log("LevelNo " + LevelNo);
        // Completing the highest unlocked level raises lockFrom by one, so lockFrom 3 on level 3
        // becomes 4. Level 9 never raises it.
        if (lockFrom <= LevelNo && LevelNo < 9)
        {
            lockFrom++;
            PlayerPrefs.SetInt("lockFrom", lockFrom);
            Debug.Log("lockFrom ++ ");
        }

        Debug.Log("lockFrom " + PlayerPrefs.GetInt("lockFrom"));
        GameCompleteController.SetActive(true);
        // All three star icons are cleared, then the first newStar of them are lit, so newStar
        // must be from 0 to 3.
        for (int i = 0; i < 3; i++)
        {
            gameCompleteStars.transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int j = 0; j < newStar; j++)
        {
            gameCompleteStars.transform.GetChild(j).gameObject.SetActive(true);
        }

        // Slows the scene to 1% speed instead of freezing it; the Restart, Next and Home buttons
        // restore 1.
        Time.timeScale = 0.01f;
    }

    public virtual void
    GameOver()
    {
        GameOverController.SetActive(true);
        GameObject.Find("AdInitializer").SendMessage("ShowGameFaillScreenAddNonStatic");
        // A time scale of 0 stops physics and scaled timers until a button resets it.
        Time.timeScale = 0f;
    }

    public virtual void
    OutOfFuel()
    {
        OutOfFuelController.SetActive(true);
        GameObject.Find("AdInitializer").SendMessage("ShowGameFaillScreenAddNonStatic");
        Time.timeScale = 0f;
    }

    public virtual void
    TimesUp()
    {
        TimesUpController.SetActive(true);
        GameObject.Find("AdInitializer").SendMessage("ShowGameFaillScreenAddNonStatic");
        Time.timeScale = 0f;
    }

    public virtual void
    PausedClick()
    {
        GameSounds.ButtonAudioSource.Play();
        // Stopping time also holds any pending Invoke, such as the delayed help.
        Time.timeScale = 0f;
        PausedController.SetActive(true);
        GameObject.Find("AdInitializer").SendMessage("ShowGamePausedAddNonStatic");
    }

    public virtual void
    ResumedClick()
    {
        GameSounds.ButtonAudioSource.Play();
        Time.timeScale = 1f;
        PausedController.SetActive(false);
    }

    public virtual void
    RestartClick()
    {
        loading.SetActive(true);
        GameSounds.ButtonAudioSource.Play();
        // Time.timeScale is global and survives scene loads, so it is reset before reloading.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public virtual void
    NextClick()
    {
        loading.SetActive(true);
        GameSounds.ButtonAudioSource.Play();
        Time.timeScale = 1f;
        // Level indexes stop at 9; from level 9, Next reloads level 9.
        LevelNo++;
        if (LevelNo > 9)
        {
            LevelNo = 9;
        }

        PlayerPrefs.SetInt("SelectedTask", LevelNo);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public virtual void
    HomeClick()
    {
        loading.SetActive(true);
        GameSounds.ButtonAudioSource.Play();
        Time.timeScale = 1f;
        // LoadScene completes after this frame, so the Find below still locates the current
        // scene's AdInitializer.
        SceneManager.LoadScene("MainMenu");
        GameObject.Find("AdInitializer").SendMessage("ShowBackToMainMenuScreenAddNonStatic");
    }

    public virtual void
    Main()
    {
    }
}
