/*
 * Keeps a top bar in sync with the player's name, currencies, level, experience and vitality, and
 * coordinates the switch between full-screen UI panels. Start subscribes eight event handlers and
 * paints the initial values from Gamer, and OnDestroy removes those same eight. SetUI swaps
 * currentUi, which OnBackClick, OnSortClick and EnterTransition then read for the back and sort
 * callbacks, the title flag, the background id and the title text. The bag-full and baobao-full
 * popups turn off the colliders under every UIGrid while shown, and turn them back on when hidden.
 * The back button and the Android Escape key close the topmost popup before passing the back
 * action to the current panel.
 */
using UnityEngine;

public class UITopBar : MonoBehaviour
{
    public UILabel nameLabel;

    public NumLabel rmbLabel;
    public NumLabel moneyLabel;

    public UISprite expBar;
    public UILabel expLabel;

    public UISprite vitalityBar;
    public UILabel vitalityLabel;
    public UILabel vitalityTimeLabel;
    public UILabel levelLabel;

    public UI2DSprite bg;
    public UI2DSprite bgBack;

    public TweenPosition titleBarTween;
    public GameObject backBtn;
    public GameObject sortBtn;
    public UILabel uiTitleLabel;

    public UISprite titleSprite;

    public GameObject vitalityUI;
    public GameObject bagUI;
    public GameObject baobaoUI;

    public UISetting settingUI;
    public GameObject exitUI;

    /// <summary>
    /// Panel currently shown under the bar; null means no panel, and the back and sort handlers
    /// then do nothing.
    /// </summary>
    UI currentUi;

    public Sprite bgSprite1;
    public Sprite bgSprite2;
    public Sprite bgSprite3;

    /// <summary>
    /// Direction for the next sort click when a panel has both sort callbacks; false means the next
    /// click sorts down.
    /// </summary>
    bool sortState = false;

	// Use this for initialization
	void Start ()
    {
        EventDispather.AddEventListener(EventName.MONEY_CHANGED, OnMoneyChanged);
        EventDispather.AddEventListener(EventName.RMB_CHANGED, OnRmbChanged);
        EventDispather.AddEventListener(EventName.EXP_CHANGED, OnExpChanged);
        EventDispather.AddEventListener(EventName.VITALITY_CHANGED, OnVitalityChanged);
        EventDispather.AddEventListener(EventName.VITALITY_NOT_ENOUGH, OnVitalityNotEnough);
        EventDispather.AddEventListener(EventName.ITEMBAG_NOT_ENOUGH, OnItemBagNotEnough);
        EventDispather.AddEventListener(EventName.BAOBAOBAG_NOT_ENOUGH,OnBaoBaoBagNotEnough);
		EventDispather.AddEventListener( EventName.GAMER_NAME_CHANGE , OnGamerNameChanged );

        nameLabel.text = Gamer.name;

        moneyLabel.value = Gamer.money;
        rmbLabel.value = Gamer.rmb;

        // The bar fills the fraction of the way from the current level's threshold to the next
        // one, scaled to 206 units; with thresholds 100 and 300 and exp 200 the width is 0.5 * 206
        // = 103.
        int exp = Gamer.exp;
        int cur_level_exp = Config.GetInstance().GetLevelConfigByLevel(Gamer.level).exp;
        int next_level_exp = Config.GetInstance().GetLevelConfigByLevel(Gamer.level + 1).exp;
        expBar.width = (int)((((float)exp - cur_level_exp) / (next_level_exp - cur_level_exp)) * 206);
        expLabel.text = exp + "/" + next_level_exp;
        levelLabel.text = Gamer.level+"";

        vitalityLabel.text = Gamer.vitality + "/" + Gamer.levelConfig.vitality;
        // Vitality fills 257 units at the level's maximum; 30 of 60 gives 128.5, truncated to 128.
        vitalityBar.width = (int)(((float)Gamer.vitality / Gamer.levelConfig.vitality) * 257);
    }

    void OnMoneyChanged(GameEvent e)
    {
        moneyLabel.value = Gamer.money;
    }

    void OnRmbChanged(GameEvent e)
    {
        rmbLabel.value = Gamer.rmb;
    }

    void OnExpChanged(GameEvent e)
    {
        // The new experience total comes in the event payload rather than from Gamer, and the
        // level is worked out from it, so a level-up updates the level label here too.
        int exp = (int)e.data;
        GameLevelConfig currentLevelConfig = Config.GetInstance().GetLevelConfigByExp(exp);
        levelLabel.text = currentLevelConfig.level + "";

        int cur_level_exp = currentLevelConfig.exp;
        int next_level_exp = Config.GetInstance().GetLevelConfigByLevel(currentLevelConfig.level + 1).exp;
        expLabel.text = exp + "/" + next_level_exp;
        expBar.width = (int)((((float)exp - cur_level_exp) / (next_level_exp - cur_level_exp)) * 206);
    }

    void OnVitalityChanged(GameEvent e)
    {
        vitalityLabel.text = Gamer.vitality + "/" + Gamer.levelConfig.vitality;
        vitalityBar.width = (int)(((float)Gamer.vitality / Gamer.levelConfig.vitality) * 257);
    }

    void OnVitalityNotEnough(GameEvent e)
    {
        ShowVitality();
    }

    void OnItemBagNotEnough(GameEvent e)
    {
        ShowItemBagNotEnough();
    }

    void OnBaoBaoBagNotEnough(GameEvent e)
    {
        ShowBaobaoNotEnoughUI();
    }

    public void ShowItemBagNotEnough()
    {
        bagUI.SetActive(true);

        // Every UIGrid in the scene has its children's colliders turned off, so the list behind
        // the popup cannot be clicked while it is open; the matching Hide method turns them back
        // on.
        UIGrid[] uiGrids = GameObject.FindObjectsOfType(typeof(UIGrid)) as UIGrid[];
        foreach (UIGrid grid in uiGrids)
        {
            foreach (Transform child in grid.GetChildList())
            {
                child.collider.enabled = false;
            }
        }
    }

    public void HideItemBagNotEnough()
    {
        bagUI.SetActive(false);
        UIGrid[] uiGrids = GameObject.FindObjectsOfType(typeof(UIGrid)) as UIGrid[];
        foreach (UIGrid grid in uiGrids)
        {
            foreach (Transform child in grid.GetChildList())
            {
                child.collider.enabled = true;
            }
        }
    }

    public void ShowBaobaoNotEnoughUI()
    {
        baobaoUI.SetActive(true);

        UIGrid[] uiGrids = GameObject.FindObjectsOfType(typeof(UIGrid)) as UIGrid[];
        foreach (UIGrid grid in uiGrids)
        {
            foreach (Transform child in grid.GetChildList())
            {
                child.collider.enabled = false;
            }
        }
    }

    public void HideBaobaoNotEnoughUI()
    {
        baobaoUI.SetActive(false);
        UIGrid[] uiGrids = GameObject.FindObjectsOfType(typeof(UIGrid)) as UIGrid[];
        foreach (UIGrid grid in uiGrids)
        {
            foreach (Transform child in grid.GetChildList())
            {
                child.collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Each listener removed here matches one added in Start; a handler left registered would still
    /// be called after this object is gone.
    /// </summary>
    void OnDestroy()
    {
        EventDispather.RemoveEventListener(EventName.MONEY_CHANGED, OnMoneyChanged);
        EventDispather.RemoveEventListener(EventName.RMB_CHANGED, OnRmbChanged);
        EventDispather.RemoveEventListener(EventName.EXP_CHANGED, OnExpChanged);
        EventDispather.RemoveEventListener(EventName.VITALITY_CHANGED, OnVitalityChanged);
        EventDispather.RemoveEventListener(EventName.VITALITY_NOT_ENOUGH, OnVitalityNotEnough);
        EventDispather.RemoveEventListener(EventName.ITEMBAG_NOT_ENOUGH, OnItemBagNotEnough);
        EventDispather.RemoveEventListener(EventName.BAOBAOBAG_NOT_ENOUGH, OnBaoBaoBagNotEnough);
		EventDispather.RemoveEventListener( EventName.GAMER_NAME_CHANGE , OnGamerNameChanged );
    }

    // Update is called once per frame
    void Update ()
    {
        // The countdown label shows only while vitality is below the level's maximum; a
        // vitalityTime of 125 seconds reads "02:05".
        if (Gamer.vitality < Gamer.levelConfig.vitality)
        {
            int min = GameTimer.vitalityTime / 60;
            int sec = GameTimer.vitalityTime % 60;
            vitalityTimeLabel.gameObject.SetActive(true);
            vitalityTimeLabel.text = (min < 10 ? "0" + min : min.ToString()) + ":" + (sec < 10 ? "0" + sec : sec.ToString());
        }
        else
        {
            vitalityTimeLabel.gameObject.SetActive(false);
        }

        // On Android the Escape key acts as the back button, but only when Guid.currentStep is
        // null.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (Guid.currentStep == null)
            {
                OnBackClick();
                // The name check runs after OnBackClick, so it looks at whichever panel is current
                // once the back action has run.
                if (currentUi != null && currentUi.gameObject.name == "fristUI")
                {
                    UCGameSdk.exitSDK();
                }
            }
        }
    }

    /// <summary>
    /// Checks in a fixed order and stops at the first match: vitality popup, bag popup, baobao
    /// popup, settings, and only then the panel's own onBackClick.
    /// </summary>
    public void OnBackClick()
    {
        if (currentUi == null)
        {
            return;
        }
        if (vitalityUI.activeInHierarchy)
        {
            vitalityUI.gameObject.SetActive(false);
            return;
        }
        if (bagUI.activeInHierarchy)
        {
            HideItemBagNotEnough();
            return;
        }
        if (baobaoUI.activeInHierarchy)
        {
            HideBaobaoNotEnoughUI();
            return;
        }
        if (settingUI.gameObject.activeInHierarchy)
        {
            settingUI.gameObject.SetActive(false);
            return;
        }
        if (currentUi.onBackClick != null)
        {
            currentUi.onBackClick();
        }
    }

    public void OnSortClick()
    {
        if (currentUi == null)
        {
            return;
        }
        // With both callbacks the clicks alternate, and because SetUI resets sortState the first
        // click on a new panel sorts down, the next up, and so on.
        if (currentUi.onSortUpClick != null && currentUi.onSortDownClick != null)
        {
            if (sortState)
            {
                currentUi.onSortUpClick();
            }
            else
            {
                currentUi.onSortDownClick();
            }
            sortState = !sortState;
            return;
        }

        // With only the up callback every click sorts up and sortState stays as it is.
        if (currentUi.onSortUpClick != null)
        {
            currentUi.onSortUpClick();
            return;
        }
    }

    /// <summary>
    /// Selecting the panel that is already current does nothing, so its transitions are not
    /// replayed.
    /// </summary>
    public void SetUI(UI ui)
    {
        if (ui == currentUi)
        {
            return;
        }
        sortState = false;
        // A null panel hides the back and sort buttons at once; the previous panel is not closed
        // in this branch.
        if (ui == null)
        {
            backBtn.SetActive(false);
            sortBtn.SetActive(false);
            currentUi = null;
        }
        else if (currentUi == null)
        {
            // currentUi is still null here, so UiExit returns without doing anything; the new
            // panel's transitions run at once.
            UiExit();
            currentUi = ui;
            EnterTransition();
            UiEnter();
        }
        else
        {
            // UiExit must run before currentUi is reassigned so that it closes the old panel; the
            // title bar tweens out, then 0.5 s later comes back in for the new panel, and 0.7 s
            // later the panel itself is shown.
            UiExit();
            ExitTransition();
            currentUi = ui;
            Invoke("EnterTransition", 0.5f);
            Invoke("UiEnter", 0.7f);
        }
    }

    public void UiExit()
    {
        if (currentUi == null)
        {
            return;
        }
        // Close runs at once, while InActive is scheduled on the panel one second later.
        currentUi.Invoke("InActive", 1f);
        currentUi.Close();
    }

    public void UiEnter()
    {
        currentUi.gameObject.SetActive(true);
        currentUi.EnterTransition();
    }

    /// <summary>
    /// Reads its settings from currentUi, so it must only run once currentUi is set, which is why
    /// SetUI invokes it after the assignment.
    /// </summary>
    void EnterTransition()
    {
        titleBarTween.PlayForward();

        if (currentUi.onBackClick != null)
        {
            backBtn.SetActive(true);
        }
        else
        {
            backBtn.SetActive(false);
        }
        // The sort button shows if either sort callback is set.
        if (currentUi.onSortUpClick != null || currentUi.onSortDownClick != null)
        {
            sortBtn.SetActive(true);
        }
        else
        {
            sortBtn.SetActive(false);
        }

        if (!currentUi.showTitle)
        {
            titleSprite.enabled = false;
        }
        else
        {
            titleSprite.enabled = true;
        }

        // A bgId other than "1", "2" or "3" leaves bgBack's sprite unchanged, but the alpha fade
        // below still replays.
        switch (currentUi.bgId)
        {
            case "1":
                bgBack.sprite2D = bgSprite1;
                break;
            case "2":
                bgBack.sprite2D = bgSprite2;
                break;
            case "3":
                bgBack.sprite2D = bgSprite3;
                break;
        }
        // The fade is reset before playing so that it starts from the beginning every time, even
        // if it had finished before.
        bgBack.GetComponent<TweenAlpha>().ResetToBeginning();
        bgBack.GetComponent<TweenAlpha>().PlayForward();

        // The title shows the panel object's name.
        uiTitleLabel.text = currentUi.name;
    }

    public void SetBgFromBGBack()
    {
        // Copies whatever sprite bgBack holds into bg.
        bg.sprite2D = bgBack.sprite2D;
    }

    void ExitTransition()
    {
        titleBarTween.PlayReverse();
    }

    public void ShowVitality()
    {
        vitalityUI.gameObject.SetActive(true);
    }

    public void HideVitality()
    {
        vitalityUI.gameObject.SetActive(false);
    }

    public void BuyVitality()
    {
        WWWForm form = new WWWForm();
        Net.Send("BuyVitality", form, OnResponse);
    }

    /// <summary>
    /// Only result code 0 closes the vitality popup; any other code leaves it open.
    /// </summary>
    void OnResponse(object data, int code)
    {
        if (code == 0)
        {
            HideVitality();
        }
    }

    /// <summary>
    /// Opens the sell screen and closes the bag-full popup, which also turns the grid colliders
    /// back on.
    /// </summary>
    public void ToItemSell()
    {
        MainUI.mainUI.ToSell();
        HideItemBagNotEnough();
    }

    public void ToBaobaoSell()
    {
        MainUI.mainUI.ShowBaoBaoSellUi();
        HideBaobaoNotEnoughUI();
    }

    public void OpenItemLock()
    {
        WWWForm form = new WWWForm();
        Net.Send("OpenBag", form, OpenLockResponse);
    }

    /// <summary>
    /// Only code 0 closes the popup; on any other code it stays open and the grids stay
    /// unclickable.
    /// </summary>
    void OpenLockResponse(object data, int code)
    {
        if (code == 0)
        {
            HideItemBagNotEnough();
        }
    }

    public void OpenBaobaoLock()
    {
        WWWForm form = new WWWForm();
        Net.Send("OpenBaobaoBag", form, OpenBaobaoLockResponse);
    }

    void OpenBaobaoLockResponse(object data, int code)
    {
        if (code == 0)
        {
            HideBaobaoNotEnoughUI();
        }
    }

    public void OpenSettingUI()
    {
        settingUI.gameObject.SetActive(true);
    }
	
	void OnGamerNameChanged( GameEvent e )
	{
		nameLabel.text = Gamer.name;
	}

    public void ShowExitUI()
    {
        exitUI.gameObject.SetActive(true);
    }

    public void HideExitUI()
    {
        exitUI.gameObject.SetActive(false);
    }
    public void exit()
    {
        UCGameSdk.exitSDK();     
    }
}
