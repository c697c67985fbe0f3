/*
 * Drives the game's on-screen interface: switching between the main menu, the fight HUD, the shop,
 * the result screen, the new-hero screen and the settings panel, and keeping their numbers in step
 * with the shared game manager singleton. Nearly every method reads or writes state on that
 * singleton, such as money, life, fury, shot power, tutorial flags and audio settings, and then
 * calls refreshGameStatusUI to redraw whichever groups are active. Several flows are chained with
 * Invoke: a power-bar hit triggers the reload timers, and a win triggers the delayed coin roll. UI
 * elements are found by hierarchy path strings each time, so renaming a child in the scene breaks
 * the matching lookup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

using Random = UnityEngine.Random;

using TMPro;
using System;
using DarkTonic.CoreGameKit;


/// <summary>
/// Scene-bound controller whose public GameObject fields are assigned in the Inspector; methods
/// assume they are set, and only the adventure menu methods check for null.
/// </summary>
public class UIController : MonoBehaviour {
	public GameObject powerIcon;
	public GameObject heroLifeTxt;
	public GameObject spearNumTxt;
	public GameObject levleNumTxt;
	public GameObject monsterBloodBar;
	public GameObject lowBloodEffect;
	public GameObject scratchEffect;
    public GameObject resultMenu;
    public GameObject furyBtn;

    public GameObject canvasGrp;
    public GameObject gamestateGrp;
    public GameObject fightStateGrp;
    public GameObject mainMunGrp;
    public GameObject shopMenuGrp;
    public GameObject settingMenuObj;
    public GameObject adventureMenuGrp;

    public GameObject aimIcon;
    public GameObject joystick;

    public GameObject newHeroCameraUI;

    //option-menu
    public GameObject musicOptionBtn;
    public GameObject soundOptionBtn;
    public GameObject vibrateOptionBtn;

    /// <summary>
    /// True while the shot-power ramp runs between startRaisePower and stopRaisePower.
    /// </summary>
    public bool isRaisingPower;

	/// <summary>
	/// Seconds between increaseShotPower ticks; it also sets how many ticks a full charge takes.
	/// </summary>
	private float powerInterval = 0.03f;
	/// <summary>
	/// Power added per tick, recomputed by startRaisePower from the manager's power range and
	/// full-charge time.
	/// </summary>
	private float  powerAdd;

	public Color normalUpdateColor;
	/// <summary>
	/// Tint for a main-menu buy button that cannot be used right now.
	/// </summary>
	public Color disableUpdateColor;
    /// <summary>
    /// Coin reward rolled by getScoreMultiResult and paid out later by uiAddMoneyEffect.
    /// </summary>
    public int currUIResultMoney;

    /// <summary>
    /// Hero rolled by getNewHero and held until clickClaimHeroBtn hands it to the manager, so
    /// getNewHero has to run before a claim.
    /// </summary>
    private idleHeroGameManager.heroArmyAttrib newHeroAttribUI;

    void Start()
    {        
        isRaisingPower = false;
        //option-menu
        this.musicOptionBtn.GetComponent<Toggle>().onValueChanged.AddListener(this.musicOptionClick);
        this.soundOptionBtn.GetComponent<Toggle>().onValueChanged.AddListener(this.soundEffectOptionClick);
        this.vibrateOptionBtn.GetComponent<Toggle>().onValueChanged.AddListener(this.vibrateOptionClick);

        // Music starts paused; showFightStartMenu resumes it only when the saved music setting is
        // on.
        idleHeroGameManager.Instance.bgmController.Pause();
    }

	// Update is called once per frame
	void Update () {

    }



    /// <summary>
    /// Switches from the result screen to the fight HUD and starts or pauses music according to the
    /// saved setting.
    /// </summary>
    public void showFightStartMenu()
    {
        resultMenu.SetActive(false);
        gamestateGrp.SetActive(true);

        // Resets the life bar's maximum to 200 before refreshGameStatusUI writes the current life
        // fraction into it.
        gamestateGrp.transform.Find("bloodGrp/progrssBg").gameObject.GetComponent<EnergyBar>().SetValueMax(200);

        canvasGrp.transform.Find("coinTxtGrp").gameObject.SetActive(true);

        if (idleHeroGameManager.Instance.gameStutasData.gameData.isMusicOn)
        {
            // Play only when not already playing, so re-entering a fight does not restart the
            // track.
            if (!idleHeroGameManager.Instance.bgmController.isPlaying)
            {
                idleHeroGameManager.Instance.bgmController.Play();
            }
            
        }
        else
        {
            idleHeroGameManager.Instance.bgmController.Pause();
        }

        refreshGameStatusUI();
    }

    public void showAimIcon()
    {
    }

    /// <summary>
    /// Both adventure menu methods log an error instead of throwing when the field has not been
    /// assigned.
    /// </summary>
    public void showAdventureMenuGrp()
    {
        if (adventureMenuGrp != null)
        {
            adventureMenuGrp.SetActive(true);
        }
        else
        {
            Debug.LogError("adventureMenuGrp 未绑定");
        }
    }

    public void dismissAdventureMenuGrp()
    {
        if (adventureMenuGrp != null)
        {
            adventureMenuGrp.SetActive(false);
        }
        else
        {
            Debug.LogError("adventureMenuGrp 未绑定");
        }
    }

    /// <summary>
    /// Returns true when a touch that began this frame lands on a UI element, so the caller can
    /// leave UI taps out of gameplay input.
    /// </summary>
    public bool getMobileTouched()
    {
        for (var i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // The finger id is passed so the check tests that touch's position rather than the
                // mouse pointer.
                if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the charge only when the power icon is empty, so a second press during a charge does
    /// nothing until stopRaisePower clears the fill.
    /// </summary>
    public void startRaisePower()
    {
        if (powerIcon.GetComponent<Image>().fillAmount == 0f)
        {
            isRaisingPower = true;
            InvokeRepeating("increaseShotPower", powerInterval, powerInterval);
            // Spreads the power range evenly over the charge time, e.g. max 10, base 2, time 1.2
            // s: 1.2 / 0.03 = 40 ticks, so 8 / 40 = 0.2 per tick.
            powerAdd = (idleHeroGameManager.Instance.currMaxPower - idleHeroGameManager.Instance.basePower) / (idleHeroGameManager.Instance.currFullPowrTime / powerInterval);
            // Shot speed restarts from base power; the first tick comes one interval later.
            idleHeroGameManager.Instance.currHero.currShotSpeed = idleHeroGameManager.Instance.basePower;
        }
    }

	/// <summary>
	/// Called repeatedly through InvokeRepeating by name, so renaming it silently stops the charge.
	/// </summary>
	public void increaseShotPower()
	{
		idleHeroGameManager.Instance.currHero.currShotSpeed += powerAdd;

		// Clamps at the maximum and ends the repeating call, so a full charge stays full until
		// released.
		if( idleHeroGameManager.Instance.currHero.currShotSpeed > idleHeroGameManager.Instance.currMaxPower)
		{
			idleHeroGameManager.Instance.currHero.currShotSpeed = idleHeroGameManager.Instance.currMaxPower;
			CancelInvoke("increaseShotPower");
		}

        powerIcon.GetComponent<Image>().fillAmount = idleHeroGameManager.Instance.currHero.currShotSpeed / idleHeroGameManager.Instance.currMaxPower;

        // Colour bands by fraction of maximum: up to one third red, up to two thirds yellow, above
        // that green; with max 9, 3 is red, 5 yellow, 7 green.
        if (idleHeroGameManager.Instance.currHero.currShotSpeed <= idleHeroGameManager.Instance.currMaxPower / 3)
        {
            powerIcon.GetComponent<Image>().color = Color.red;
        }
        else if (idleHeroGameManager.Instance.currHero.currShotSpeed <= idleHeroGameManager.Instance.currMaxPower * 2 / 3 && idleHeroGameManager.Instance.currHero.currShotSpeed > idleHeroGameManager.Instance.currMaxPower / 3)
        {
            powerIcon.GetComponent<Image>().color = Color.yellow;
        }
        else if (idleHeroGameManager.Instance.currHero.currShotSpeed > idleHeroGameManager.Instance.currMaxPower * 2 / 3 && idleHeroGameManager.Instance.currHero.currShotSpeed <= idleHeroGameManager.Instance.currMaxPower)
        {
            powerIcon.GetComponent<Image>().color = Color.green;
        }

    }

	/// <summary>
	/// Ends the charge at any point and empties the icon, which lets startRaisePower begin again.
	/// </summary>
	public void stopRaisePower()
	{
		CancelInvoke("increaseShotPower");
		powerIcon.GetComponent<Image>().fillAmount = 0f;
        isRaisingPower = false;
    }

    /// <summary>
    /// Shows the main menu over a hidden fight HUD and pauses music regardless of the setting.
    /// </summary>
    public void showMainMenu()
    {
        resultMenu.SetActive(false);
        mainMunGrp.SetActive(true);
        gamestateGrp.SetActive(false);

        canvasGrp.transform.Find("coinTxtGrp").gameObject.SetActive(true);

        idleHeroGameManager.Instance.bgmController.Pause();


        // The upgrade tutorial appears only for a new save: tutorial 1 unfinished, hero level 0,
        // stage 1-2.
        if (!idleHeroGameManager.Instance.isTutorialFinished(1) && idleHeroGameManager.Instance.gameStutasData.gameData.heroLevel == 0
            && idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel == 1 && idleHeroGameManager.Instance.gameStutasData.gameData.gameSubLevel == 2)
        {
            mainMunGrp.transform.Find("tutorialUpdateGrp").gameObject.SetActive(true);
        }



        refreshGameStatusUI();
    }


    /// <summary>
    /// Redraws the fury bar and handles the fury state changes that depend on the current value.
    /// </summary>
    public void refreshFuryUI()
    {
        // Bar fill is current over maximum, e.g. 30 of 120 gives 0.25.
        furyBtn.transform.Find("furyBar").gameObject.GetComponent<Image>().fillAmount = idleHeroGameManager.Instance.currentFuryValue / idleHeroGameManager.Instance.baseFuryMaxValue;

        if (idleHeroGameManager.Instance.isFuryStart)
        {
            // Once active fury drains to zero or below, fury is switched off here and every hunter
            // is told to stop.
            if (idleHeroGameManager.Instance.currentFuryValue <= 0)
            {
                idleHeroGameManager.Instance.isFuryStart = false;
                furyBtn.transform.Find("furyEffect").gameObject.SetActive(false);
                idleHeroGameManager.Instance.allHuntsFuryStop();
            }


        }
        else
        {
            // When fury is full and not yet shown as active, the bar tween plays and the pointer
            // hand appears to invite a tap.
            if (idleHeroGameManager.Instance.currentFuryValue >= idleHeroGameManager.Instance.baseFuryMaxValue && !furyBtn.transform.Find("furyEffect").gameObject.activeSelf)
            {
                furyBtn.transform.Find("furyBar").gameObject.GetComponent<DOTweenAnimation>().DOPlay();
                furyBtn.transform.Find("hand").gameObject.SetActive(true);
            }

        }

        // Coin and diamond counters turn red for the length of fury and back to white after it.
        if (idleHeroGameManager.Instance.isFuryStart)
        {
            gamestateGrp.transform.Find("coinTxtGrp/moneyNum").gameObject.GetComponent<TextMeshProUGUI>().color = Color.red;
            gamestateGrp.transform.Find("diamondTxtGrp/diamondNum").gameObject.GetComponent<TextMeshProUGUI>().color = Color.red;

        }
        else
        {
            gamestateGrp.transform.Find("coinTxtGrp/moneyNum").gameObject.GetComponent<TextMeshProUGUI>().color = Color.white;
            gamestateGrp.transform.Find("diamondTxtGrp/diamondNum").gameObject.GetComponent<TextMeshProUGUI>().color = Color.white;
        }

    }

    /// <summary>
    /// Fury starts only from a full bar when it is not already running; the bar tween is paused
    /// while fury is active.
    /// </summary>
    public void clickFuryBtn()
    {
        if (idleHeroGameManager.Instance.currentFuryValue >= idleHeroGameManager.Instance.baseFuryMaxValue && !idleHeroGameManager.Instance.isFuryStart)
        {
            furyBtn.transform.Find("hand").gameObject.SetActive(false);
            idleHeroGameManager.Instance.isFuryStart = true;
            idleHeroGameManager.Instance.allHuntsFuryStart();
            furyBtn.transform.Find("furyEffect").gameObject.SetActive(true);
            furyBtn.transform.Find("furyBar").gameObject.GetComponent<DOTweenAnimation>().DOPause();
        }
    }

    /// <summary>
    /// Restarts the pulse tween on the diamond or coin counter so repeated gains each replay it
    /// from the start.
    /// </summary>
    public void showMoneyEffect(bool isDiamond)
    {
        if (isDiamond)
        {
            gamestateGrp.transform.Find("diamondTxtGrp/diamondNum").gameObject.GetComponent<DOTweenAnimation>().DORestart();
        }
        else
        {
            gamestateGrp.transform.Find("coinTxtGrp/moneyNum").gameObject.GetComponent<DOTweenAnimation>().DORestart();
        }
    }
    public void closeHeroLevelInfor()
    {
        mainMunGrp.transform.Find("heroLevelInforGrp").gameObject.SetActive(false);
    }

    /// <summary>
    /// With isStop the tween is restarted and then paused, which snaps the panel back to its first
    /// frame; otherwise it is restarted only if idle, so repeated calls do not cut a shake short.
    /// </summary>
    public void heroLevelInforShockEffect(bool isStop)
    {
        if (isStop)
        {
            mainMunGrp.transform.Find("heroLevelInforGrp/levelBg").gameObject.GetComponent<DOTweenAnimation>().DORestart();
            mainMunGrp.transform.Find("heroLevelInforGrp/levelBg").gameObject.GetComponent<DOTweenAnimation>().DOPause();
        }
        else
        {
            if (!mainMunGrp.transform.Find("heroLevelInforGrp/levelBg").gameObject.GetComponent<DOTweenAnimation>().tween.IsPlaying())
            {
                mainMunGrp.transform.Find("heroLevelInforGrp/levelBg").gameObject.GetComponent<DOTweenAnimation>().DORestart();
            }
        }
    }

    /// <summary>
    /// Fills the hero info panel from the area's hero; heroGrp is the hero's transform in the
    /// world.
    /// </summary>
    public void showHeroLevelInfor(gameSaveData.heroAreaAttribute heroAreaAttribute, Transform heroGrp)
    {
        mainMunGrp.transform.Find("heroLevelInforGrp").gameObject.SetActive(true);
        Vector2 inforPosition = Camera.main.WorldToScreenPoint(heroGrp.position);
        mainMunGrp.transform.Find("heroLevelInforGrp/levelBg/heroLevel").gameObject.GetComponent<TextMeshProUGUI>().text = "等级: " + heroAreaAttribute.heroLv;
        // Displayed attack is the configured hero attack times the area level, e.g. 12 * 3 = 36;
        // the same product is shown as the percentage bonus.
        mainMunGrp.transform.Find("heroLevelInforGrp/levelBg/heroAttack").gameObject.GetComponent<TextMeshProUGUI>().text = "攻击力: " + "<color=#ff5f5f>" + (GameConfig.Instance.GetHeroConfig(heroAreaAttribute).HeroAttack * heroAreaAttribute.heroAreaLevel).ToString();
        mainMunGrp.transform.Find("heroLevelInforGrp/levelBg/tip").gameObject.GetComponent<TextMeshProUGUI>().text = "附加:" + "<color=#fff667> 攻击力额外提高" + (GameConfig.Instance.GetHeroConfig(heroAreaAttribute).HeroAttack * heroAreaAttribute.heroAreaLevel).ToString() + "%";

        // Five star slots: the first heroAreaLevel are lit and the rest hidden, so levels above 5
        // still show five.
        for (var i = 0; i < 5; i++)
        {
            if (i < heroAreaAttribute.heroAreaLevel)
            {
                mainMunGrp.transform.Find("heroLevelInforGrp/levelBg/star" + i.ToString()+"/star").gameObject.SetActive(true);
            }
            else
            {
                mainMunGrp.transform.Find("heroLevelInforGrp/levelBg/star" + i.ToString() + "/star").gameObject.SetActive(false);
            }
        }

    }


    /// <summary>
    /// Rolls a new hero through the manager, shows its name, level, attack and stars, and spawns a
    /// preview model for the UI camera.
    /// </summary>
    public void getNewHero()
    {
        canvasGrp.transform.Find("newArmyMenu/panel_bg/heroInforGrp").gameObject.SetActive(true);
        canvasGrp.transform.Find("newArmyMenu/panel_bg/questionMark1").gameObject.SetActive(false);
        canvasGrp.transform.Find("newArmyMenu/claimButton").gameObject.SetActive(true);

        newHeroCameraUI.SetActive(true);



        newHeroAttribUI = idleHeroGameManager.Instance.getNewHero();
        canvasGrp.transform.Find("newArmyMenu/panel_bg/heroInforGrp/heroName").gameObject.GetComponent<Text>().text = newHeroAttribUI.name;
        canvasGrp.transform.Find("newArmyMenu/heroLevelInforGrp/levelBg/heroLevel").gameObject.GetComponent<TextMeshProUGUI>().text = "等级:" + newHeroAttribUI.heroLevel;
        canvasGrp.transform.Find("newArmyMenu/heroLevelInforGrp/levelBg/heroAttack").gameObject.GetComponent<TextMeshProUGUI>().text = "攻击力:" + "<color=#ff5f5f>" + newHeroAttribUI.Atk;
        for (var i = 0; i < 5; i++)
        {
            // Star count here follows the hero's level field rather than heroLevel.
            if (i < newHeroAttribUI.level)
            {
                canvasGrp.transform.Find("newArmyMenu/heroLevelInforGrp/levelBg/star" + i.ToString() + "/star").gameObject.SetActive(true);
            }
            else
            {
                canvasGrp.transform.Find("newArmyMenu/heroLevelInforGrp/levelBg/star" + i.ToString() + "/star").gameObject.SetActive(false);
            }
        }



        // Prefab is chosen by hero type and by level minus one, so level is 1-based; the model is
        // pooled under the preview group.
        Transform heroModel = PoolBoss.Spawn(idleHeroGameManager.Instance.heroPrefabs[newHeroAttribUI.heroType].heroPrefab[newHeroAttribUI.level - 1].transform, Vector3.zero, idleHeroGameManager.Instance.heroPrefabs[newHeroAttribUI.heroType].heroPrefab[newHeroAttribUI.level - 1].transform.rotation, newHeroCameraUI.transform.Find("newHeroArmyGrp"));
        // Model is re-centred in the group and its stored origin is set to match, so the hero
        // controller does not pull it elsewhere.
        heroModel.localPosition = Vector3.zero;
        heroModel.gameObject.GetComponent<idleHuntHeroController>().oriLocalPostion = Vector3.zero;
        heroModel.localScale = idleHeroGameManager.Instance.heroPrefabs[newHeroAttribUI.heroType].heroPrefab[newHeroAttribUI.level - 1].transform.localScale;
    }

    /// <summary>
    /// Completes the flow started by getNewHero: removes the preview model, gives the stored hero
    /// to the manager and resets the new-hero screen to its unrevealed state.
    /// </summary>
    public void clickClaimHeroBtn()
    {
        Debug.Log("clickClaimHeroBtn");
        canvasGrp.transform.Find("newArmyMenu/panel_bg/heroInforGrp").gameObject.SetActive(false);
        canvasGrp.transform.Find("newArmyMenu/panel_bg/questionMark1").gameObject.SetActive(true);

        // Preview model is found by its hero controller component; if none is present, nothing is
        // despawned.
        idleHuntHeroController oldHero = newHeroCameraUI.transform.Find("newHeroArmyGrp").gameObject.GetComponentInChildren<idleHuntHeroController>();
        if (oldHero != null)
        {
            PoolBoss.Despawn(oldHero.transform);
        }
        newHeroCameraUI.SetActive(false);
        idleHeroGameManager.Instance.addNewHero(newHeroAttribUI);

        // Menu root is hidden, then its children are reset so the next opening starts with only
        // the question mark visible.
        canvasGrp.transform.Find("newArmyMenu").gameObject.SetActive(false);
        canvasGrp.transform.Find("newArmyMenu/claimButton").gameObject.SetActive(false);
        canvasGrp.transform.Find("newArmyMenu/heroLevelInforGrp").gameObject.SetActive(false);
        canvasGrp.transform.Find("newArmyMenu/reClaimButton").gameObject.SetActive(false);

        canvasGrp.transform.Find("newArmyMenu/Text (TMP)").gameObject.SetActive(false);
        canvasGrp.transform.Find("newArmyMenu/titleBg").gameObject.SetActive(false);

        // After the first hero is claimed at hero level 1, the merge tutorial is shown until
        // tutorial 0 is marked finished.
        if (idleHeroGameManager.Instance.gameStutasData.gameData.heroLevel == 1 && !idleHeroGameManager.Instance.isTutorialFinished(0))
        {
            mainMunGrp.transform.Find("tutorialMergeGrp").gameObject.SetActive(true);
        }
    }

    public void showGetArmyMenu()
    {
        canvasGrp.transform.Find("newArmyMenu").gameObject.SetActive(true);
    }

	/// <summary>
	/// Stops the moving arrow on the power bar, grades its position into a power multiplier and
	/// starts the reload timers.
	/// </summary>
	public void getPowerMultiNum()
    {
		if(gamestateGrp.transform.Find("powerGrp/Des").gameObject.activeSelf){
			gamestateGrp.transform.Find("powerGrp/Des").gameObject.SetActive(false);
		}

		gamestateGrp.transform.Find("powerGrp/arrow").gameObject.GetComponent<DOTweenAnimation>().DOPause();
        // Half a second later startReloadPower shows the reload mask; isReloading is set at once
        // so input is blocked for the whole wait.
        Invoke("startReloadPower", 0.5f);
        idleHeroGameManager.Instance.isReloading = true;

        // Arrow x is measured from the bar's centre, with the red zone centred on zero and an
        // orange zone beside it on each side.
        Vector2 arrowPosInLocalBar = gamestateGrp.transform.Find("powerGrp/arrow").gameObject.GetComponent<RectTransform>().anchoredPosition;
        float redWidth = gamestateGrp.transform.Find("powerGrp/red").gameObject.GetComponent<RectTransform>().rect.width;
        float orangeWidth = gamestateGrp.transform.Find("powerGrp/orange1").gameObject.GetComponent<RectTransform>().rect.width;

        // With red width 100 and orange width 50: |x| < 50 is perfect (multiplier 0), 50 to under
        // 100 is good (multiplier 1), anything farther is a miss (multiplier 2).
        if (arrowPosInLocalBar.x < redWidth / 2 && arrowPosInLocalBar.x > -redWidth / 2)
        {
			idleHeroGameManager.Instance.currPowerMultiNum = idleHeroGameManager.Instance.PowerMultiNum[0];
			gamestateGrp.transform.Find("powerGrp/PerfectInfor").gameObject.SetActive(true);
		}     
        else if ((arrowPosInLocalBar.x < (redWidth / 2 + orangeWidth) && arrowPosInLocalBar.x >= redWidth / 2) || (arrowPosInLocalBar.x > -(redWidth / 2 + orangeWidth) && arrowPosInLocalBar.x <= -redWidth / 2))
        {
            idleHeroGameManager.Instance.currPowerMultiNum = idleHeroGameManager.Instance.PowerMultiNum[1];
			gamestateGrp.transform.Find("powerGrp/GoodInfor").gameObject.SetActive(true);
        }
        else
        {
			idleHeroGameManager.Instance.currPowerMultiNum = idleHeroGameManager.Instance.PowerMultiNum[2];
			gamestateGrp.transform.Find("powerGrp/MissInfor").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Second step of the reload chain: shows the mask and waits the manager's reload interval
    /// before finishing.
    /// </summary>
    public void startReloadPower()
    {
       gamestateGrp.transform.Find("powerGrp/powerIntervalMask").gameObject.SetActive(true);
       Invoke("finishReloadPower", idleHeroGameManager.Instance.reloadInterval);
    }

    /// <summary>
    /// Ends the reload: clears isReloading and isStartShot and restarts the arrow from its first
    /// frame.
    /// </summary>
    public void finishReloadPower()
    {
        idleHeroGameManager.Instance.isReloading = false;
        gamestateGrp.transform.Find("powerGrp/arrow").gameObject.GetComponent<DOTweenAnimation>().DORestart();
        gamestateGrp.transform.Find("powerGrp/powerIntervalMask").gameObject.SetActive(false);
        idleHeroGameManager.Instance.isStartShot = false;
    }


    /// <summary>
    /// Central redraw called after most state changes; each section updates only when its group is
    /// active.
    /// </summary>
    public void refreshGameStatusUI()
    {


        canvasGrp.transform.Find("coinTxtGrp/moneyNum").gameObject.GetComponent<TextMeshProUGUI>().text = idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney.ToString();

        if (gamestateGrp.activeSelf)
        {
            // Stage label shows level and sub-level, e.g. 3-2.
            gamestateGrp.transform.Find("LvelNum").GetComponent<TextMeshProUGUI>().text = "关卡" + " " + idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel.ToString() + "-" + idleHeroGameManager.Instance.gameStutasData.gameData.gameSubLevel.ToString();
            // Level and sub-level are 1-based indices into the config arrays; total foes are
            // normal plus boss entries.
            int totalEnemy = idleHeroGameManager.Instance.levelConfigs[idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel - 1].subLevelConfigs[idleHeroGameManager.Instance.gameStutasData.gameData.gameSubLevel - 1].enemyConfigs.Length + idleHeroGameManager.Instance.levelConfigs[idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel - 1].subLevelConfigs[idleHeroGameManager.Instance.gameStutasData.gameData.gameSubLevel - 1].bossEnemyConfigs.Length;
            // Progress is the share of foes no longer counted by the timer list, e.g. 10 foes with
            // 4 timers left gives 0.6.
            gamestateGrp.transform.Find("progressGrp/progrssBg").gameObject.GetComponent<EnergyBar>().ValueF = (float)(totalEnemy - stg3DTime.time.getTimersCount()) / totalEnemy;

            Debug.Log("refreshGameStatusUI");
            if (idleHeroGameManager.Instance != null)
            {
                Debug.Log("attrib.currLife===" + idleHeroGameManager.Instance.attrib.currLife);
                gamestateGrp.transform.Find("bloodGrp/progrssBg").gameObject.GetComponent<EnergyBar>().ValueF = idleHeroGameManager.Instance.attrib.currLife / idleHeroGameManager.Instance.attrib.MaxLife;
                // Life text truncates both values toward zero, e.g. 45.7 of 100 shows 45/100.
                gamestateGrp.transform.Find("bloodGrp/bloodText").GetComponent<TextMeshProUGUI>().text = (int)idleHeroGameManager.Instance.attrib.currLife + "/" + (int)idleHeroGameManager.Instance.attrib.MaxLife;
            }
        }

        refreshFuryUI();

        if (mainMunGrp.activeSelf)
        {
            // Cost index 0 is buying a hero and index 1 is unlocking an area, as in
            // clickUpdateBtn.
            mainMunGrp.transform.Find("getHeroButton/moneyNum").GetComponent<TextMeshProUGUI>().text = idleHeroGameManager.Instance.currLevelUpMoney(0).ToString();
            mainMunGrp.transform.Find("getAreaButton/moneyNum").GetComponent<TextMeshProUGUI>().text = idleHeroGameManager.Instance.currLevelUpMoney(1).ToString();

            // Buy-hero button is lit only when money covers the cost and a free area exists.
            if (idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney >= idleHeroGameManager.Instance.currLevelUpMoney(0) && idleHeroGameManager.Instance.isHasEmptyArea())
            {
                mainMunGrp.transform.Find("getHeroButton").GetComponent<Image>().color = new Color(1, 1, 1);
                mainMunGrp.transform.Find("getHeroButton/iconUpdateNotice").gameObject.SetActive(true);
                mainMunGrp.transform.Find("getHeroButton/moneyNum").GetComponent<TextMeshProUGUI>().color = new Color(1, 0.9647f, 0.4039f);
            }
            else
            {
                mainMunGrp.transform.Find("getHeroButton").GetComponent<Image>().color = disableUpdateColor;
                mainMunGrp.transform.Find("getHeroButton/iconUpdateNotice").gameObject.SetActive(false);

                // Price turns gray only when money is short; if the button is off only for lack of
                // space, the price colour is left unchanged.
                if (idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney < idleHeroGameManager.Instance.currLevelUpMoney(0))
                {
                    mainMunGrp.transform.Find("getHeroButton/moneyNum").GetComponent<TextMeshProUGUI>().color = Color.gray;
                }

            }

            // Area button is lit only when money covers the cost and fewer areas are unlocked than
            // the maximum.
            if (idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney >= idleHeroGameManager.Instance.currLevelUpMoney(1) && idleHeroGameManager.Instance.gameStutasData.gameData.unlockedAreaNum < idleHeroGameManager.Instance.maxMergeAreaNum)
            {
                mainMunGrp.transform.Find("getAreaButton").GetComponent<Image>().color = new Color(1, 1, 1);
                mainMunGrp.transform.Find("getAreaButton/iconUpdateNotice").gameObject.SetActive(true);
                mainMunGrp.transform.Find("getAreaButton/moneyNum").GetComponent<TextMeshProUGUI>().color = new Color(1, 0.9647f, 0.4039f);
            }
            else
            {
                mainMunGrp.transform.Find("getAreaButton").GetComponent<Image>().color = disableUpdateColor;
                mainMunGrp.transform.Find("getAreaButton/iconUpdateNotice").gameObject.SetActive(false);
                if (idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney < idleHeroGameManager.Instance.currLevelUpMoney(1))
                {
                    mainMunGrp.transform.Find("getAreaButton/moneyNum").GetComponent<TextMeshProUGUI>().color = Color.gray;
                }
            }

            if (idleHeroGameManager.Instance.gameStutasData.gameData.heroLevel == 1 && !idleHeroGameManager.Instance.isTutorialFinished(0))
            {
                mainMunGrp.transform.Find("tutorialMergeGrp").gameObject.SetActive(true);
            }
        }

        if (shopMenuGrp.activeSelf)
        {
            shopMenuGrp.transform.Find("moneyNum").GetComponent<TextMeshProUGUI>().text = idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney.ToString();
        }

    }

    public void refreshResultMenu()
    {

    }

    public void clickAdsBonusBtn()
    {

    }

    /// <summary>
    /// Spends money on a hero or an area only when the same conditions that light the button hold;
    /// any other index does nothing.
    /// </summary>
    public void clickUpdateBtn(int index)    //0 --get new hero  1---get new area
    {

        int currMoneyUpdate = idleHeroGameManager.Instance.currLevelUpMoney(index);

        if (index == 0)
        {
            if (idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney >= currMoneyUpdate && idleHeroGameManager.Instance.isHasEmptyArea())
            {
                // Money is deducted before the manager adds the hero, and the menu is hidden
                // afterward.
                idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney -= currMoneyUpdate;
                idleHeroGameManager.Instance.buyMoreHeros();
                refreshGameStatusUI();
                mainMunGrp.SetActive(false);

                // Buying a hero completes the upgrade tutorial and hides its prompt.
                if (!idleHeroGameManager.Instance.isTutorialFinished(1))
                {
                    mainMunGrp.transform.Find("tutorialUpdateGrp").gameObject.SetActive(false);
                    idleHeroGameManager.Instance.tutorialSetFinished(1);
                }
            }

            return;
        }
        else if (index == 1)
        {
            if (idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney >= currMoneyUpdate)
            {
                // At the area limit the money is kept and nothing happens.
                if (idleHeroGameManager.Instance.gameStutasData.gameData.unlockedAreaNum >= idleHeroGameManager.Instance.maxMergeAreaNum)
                {

                }
                else
                {
                    idleHeroGameManager.Instance.gameStutasData.gameData.gameMoney -= currMoneyUpdate;
                    idleHeroGameManager.Instance.buyMoreArea();
                    refreshGameStatusUI();
                }
            }
        }
    }

    /// <summary>
    /// Shows the scratch effect with a random Z rotation; calls while it is still visible are
    /// ignored.
    /// </summary>
    public void showScrach()
    {
        if (!scratchEffect.activeSelf)
        {
            float rotAngle = Random.Range(0f, 360f);
            scratchEffect.gameObject.SetActive(true);
            scratchEffect.transform.localEulerAngles = new Vector3(0f, 0f, rotAngle);
        }
    }

    /// <summary>
    /// Closing the shop brings back the HUD only when the fight group is inactive.
    /// </summary>
    public void clickShopCloseMenu()
    {
        if (!fightStateGrp.activeSelf)
        {
            gamestateGrp.SetActive(true);
        }
        shopMenuGrp.SetActive(false);
    }

    /// <summary>
    /// Shows the win or loss panel and marks the five sub-level steps of the current level.
    /// </summary>
    public void showBattleResultMenu(bool isSucceed)
    {
        canvasGrp.transform.Find("coinTxtGrp").gameObject.SetActive(true);

        resultMenu.SetActive(true);
        gamestateGrp.SetActive(false);
        resultMenu.transform.Find("looseGrp").gameObject.SetActive(false);
        resultMenu.transform.Find("winGrp").gameObject.SetActive(false);

        idleHeroGameManager.Instance.bgmController.Pause();
        resultMenu.transform.Find("levelProcessGrp/levelNumBg/levelTxt").gameObject.GetComponent<Text>().text = idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel.ToString();
        // Steps before the current sub-level are marked passed, the current one only on a win,
        // later ones cleared; at sub-level 3 with a win, steps 1-3 are marked and 4-5 not.
        for (var i = 0; i < 5; i++)
        {
            if (i + 1 == idleHeroGameManager.Instance.gameStutasData.gameData.gameSubLevel)
            {
                if (isSucceed)
                {
                    resultMenu.transform.Find("levelProcessGrp/levelNumSubBg" + (i + 1).ToString() + "/passInforGrp").gameObject.SetActive(true);
                }
                else
                {
                    resultMenu.transform.Find("levelProcessGrp/levelNumSubBg" + (i + 1).ToString() + "/passInforGrp").gameObject.SetActive(false);
                }
            }
            else if (i + 1 < idleHeroGameManager.Instance.gameStutasData.gameData.gameSubLevel)
            {
                resultMenu.transform.Find("levelProcessGrp/levelNumSubBg" + (i + 1).ToString() + "/passInforGrp").gameObject.SetActive(true);
            }
            else
            {
                resultMenu.transform.Find("levelProcessGrp/levelNumSubBg" + (i + 1).ToString() + "/passInforGrp").gameObject.SetActive(false);
            }
        }

        if (isSucceed)
        {
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score1").gameObject.GetComponent<DOTweenAnimation>().DORestart();
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score2").gameObject.GetComponent<DOTweenAnimation>().DORestart();
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score3").gameObject.GetComponent<DOTweenAnimation>().DORestart();

            resultMenu.transform.Find("winGrp").gameObject.SetActive(true);

            // Base reward grows 20 coins per level, e.g. baseCoinNum 100 at level 4 gives 160.
            resultMenu.transform.Find("winGrp/moneyNum").gameObject.GetComponent<TextMeshProUGUI>().text = "+" + (idleHeroGameManager.Instance.baseCoinNum + (idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel - 1) * 20).ToString();

            // Multiplier roll comes two seconds later, giving the slot tweens time to spin.
            Invoke("getScoreMultiResult", 2f);

            // Restart then pause leaves the money tween at its first frame until
            // getScoreMultiResult plays it.
            resultMenu.transform.Find("winGrp/moneyNum").gameObject.GetComponent<DOTweenAnimation>().DORestart();
            resultMenu.transform.Find("winGrp/moneyNum").gameObject.GetComponent<DOTweenAnimation>().DOPause();

        }
        else
        {
            resultMenu.transform.Find("looseGrp").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Stops the slot reel, rolls the coin multiplier, lines up the matching slot and shows the
    /// final reward.
    /// </summary>
    public void getScoreMultiResult()
    {
        resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score1").gameObject.GetComponent<DOTweenAnimation>().DORestart();
        resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score2").gameObject.GetComponent<DOTweenAnimation>().DORestart();
        resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score3").gameObject.GetComponent<DOTweenAnimation>().DORestart();

        resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score1").gameObject.GetComponent<DOTweenAnimation>().DOPause();
        resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score2").gameObject.GetComponent<DOTweenAnimation>().DOPause();
        resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score3").gameObject.GetComponent<DOTweenAnimation>().DOPause();

        float randRate = Random.Range(0f, 1f);
        int baseCoin = idleHeroGameManager.Instance.baseCoinNum + (idleHeroGameManager.Instance.gameStutasData.gameData.gameLevel - 1) * 20;
        // Rates are checked triple first, then double, so each is a cumulative threshold; with
        // rate[2] 0.1 and rate[1] 0.4, 0.05 gives x3, 0.25 gives x2, 0.7 gives x1.
        if (randRate < idleHeroGameManager.Instance.coinBonusRate[2])
        {

            // Winning slot is placed at the centre and the other two one row above and below it.
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score3").localPosition = Vector3.zero;
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score2").localPosition = new Vector3(0f, 102.5f, 0f);
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score1").localPosition = new Vector3(0f, -102.5f, 0f);

            currUIResultMoney = 3 * baseCoin;
        }
        else if (randRate < idleHeroGameManager.Instance.coinBonusRate[1])
        {
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score2").localPosition = Vector3.zero;
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score1").localPosition = new Vector3(0f, 102.5f, 0f);
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score3").localPosition = new Vector3(0f, -102.5f, 0f);
            currUIResultMoney = 2 * baseCoin;
        }
        else
        {
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score1").localPosition = Vector3.zero;
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score2").localPosition = new Vector3(0f, 102.5f, 0f);
            resultMenu.transform.Find("winGrp/scoreSlotGrp/slotBg/score3").localPosition = new Vector3(0f, -102.5f, 0f);
            currUIResultMoney = baseCoin;
        }

        resultMenu.transform.Find("winGrp/continueButton").gameObject.SetActive(true);
        resultMenu.transform.Find("winGrp/moneyNum").gameObject.GetComponent<TextMeshProUGUI>().text = "+" + currUIResultMoney.ToString();

        resultMenu.transform.Find("winGrp/moneyNum").gameObject.GetComponent<DOTweenAnimation>().DOPlay();

        refreshGameStatusUI();
    }


    /// <summary>
    /// Pays the rolled reward through the manager and redraws the counters; paying twice would add
    /// the reward twice.
    /// </summary>
    public void uiAddMoneyEffect()
    {

        idleHeroGameManager.Instance.gameAddMoney(currUIResultMoney, false);
        refreshGameStatusUI();

    }

    public void resetUI()
    {

    }
    #region optionMenu
    public void openSettingMenu()
    {
        settingMenuObj.SetActive(true);
        refreshSettingUI();
    }

    /// <summary>
    /// Toggle on means the option is off, so each toggle is set to the inverse of its saved flag;
    /// the click handlers read isOn the same way.
    /// </summary>
    public void refreshSettingUI()
    {
        if (settingMenuObj.activeSelf)
        {
            musicOptionBtn.GetComponent<Toggle>().isOn = !idleHeroGameManager.Instance.gameStutasData.gameData.isMusicOn;
            soundOptionBtn.GetComponent<Toggle>().isOn = !idleHeroGameManager.Instance.gameStutasData.gameData.isSoundOn;
            vibrateOptionBtn.GetComponent<Toggle>().isOn = !idleHeroGameManager.Instance.gameStutasData.gameData.isVibrateOn;
        }
    }

    /// <summary>
    /// Turning music on resumes play only during a fight; turning it off pauses and saves the flag.
    /// </summary>
    public void musicOptionClick(bool isOn)
    {
        if (!isOn)
        {
            if (!idleHeroGameManager.Instance.bgmController.isPlaying && fightStateGrp.activeSelf)
            {
                idleHeroGameManager.Instance.bgmController.Play();
            }

            idleHeroGameManager.Instance.gameStutasData.gameData.isMusicOn = true;
        }
        else
        {
            idleHeroGameManager.Instance.bgmController.Pause();
            idleHeroGameManager.Instance.gameStutasData.gameData.isMusicOn = false;
        }
    }

    /// <summary>
    /// Pauses or resumes all audio through the global listener, swaps the toggle's on background
    /// and saves the flag.
    /// </summary>
    public void soundEffectOptionClick(bool isOn)
    {
        if (!isOn)
        {
            AudioListener.pause = false;
            soundOptionBtn.transform.Find("Background_on").gameObject.SetActive(true);
            idleHeroGameManager.Instance.gameStutasData.gameData.isSoundOn = true;
        }
        else
        {
            AudioListener.pause = true;
            soundOptionBtn.transform.Find("Background_on").gameObject.SetActive(false);
            idleHeroGameManager.Instance.gameStutasData.gameData.isSoundOn = false;
        }
    }

    /// <summary>
    /// Keeps the manager's live vibrate flag and the saved setting in step.
    /// </summary>
    public void vibrateOptionClick(bool isOn)
    {
        if (!isOn)
        {
            idleHeroGameManager.Instance.isPhoneVibrate = true;
            idleHeroGameManager.Instance.gameStutasData.gameData.isVibrateOn = true;
        }
        else
        {
            idleHeroGameManager.Instance.isPhoneVibrate = false;
            idleHeroGameManager.Instance.gameStutasData.gameData.isVibrateOn = false;
        }
    }


    #endregion
}
