/*
 * Screen controller for the town scene, reached by other scripts through the static mainUI
 * reference. Each Show or To method instantiates a fresh prefab and sets its back callback to
 * another Show or To method, which builds the navigation graph. It then passes the screen to the
 * top bar through ShowUI. currentUIName holds the screen last opened, so asking for that same
 * screen again does nothing. The static select fields carry the chosen chapter, copy, friend, item
 * and mix from one screen to the next, and Start reads selectChrapterConfig to choose the first
 * screen. ToBattle copies the selected copy into BattleInfo and loads the battle scene after a
 * short delay.
 */
using UnityEngine;

public class MainUI : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it is null until this component has started. UIActivity reaches
    /// screens through it.
    /// </summary>
    public static MainUI mainUI;

    /// <summary>
    /// Each prefab field is instantiated anew every time its screen opens. Nothing here destroys
    /// the previous screen.
    /// </summary>
    public GameObject chrapterList_pre;
    public GameObject copyList_pre;
    public GameObject battleFriendList_pre;
    public GameObject battleReady_pre;
    public GameObject mixListUi_pre;
    public GameObject mixUi_pre;
    public GameObject mainUi_pre;
    public GameObject sellUi_pre;
    public GameObject equipLevelupUi_pre;
    public GameObject changeitemUi_pre;
    public GameObject equipUpgradeList_pre;
    public GameObject equipUpgrade_pre;
    public GameObject baobaoLevelupUi_pre;
    public GameObject baobaoSellUi_pre;
    public GameObject baobaoMainUi_pre;
    public GameObject baobaoUpgradeListUi_pre;
    public GameObject baobaoUpgradeUi_pre;
    public GameObject baobaoListUi_pre;
    public GameObject baobaoViewUi_pre;
    public GameObject eventChrapterList_pre;
    public GameObject eventCopyList_pre;
    public GameObject mailUi_pre;
    public GameObject fristUI_pre;
    public GameObject niuDan_pre;
    public GameObject friend_pre;
    public GameObject signUi_pre;
    public GameObject shop_pre;
    public GameObject rmbShop_pre;
    public GameObject activity_pre;

    /// <summary>
    /// Found by object name in Start. If no object is named UITopBar, GameObject.Find returns null
    /// and the GetComponent call throws.
    /// </summary>
    UITopBar uiTopBar;

    /// <summary>
    /// 记录当前UI的名称，（导致重复UI的问题，要让UI知道自己的名称）
    /// 例如world UI可以跳转到copy UI，copy又可以跳转到world界面，这样导致
    /// world可以跳到world界面
    /// </summary>
    string currentUIName = string.Empty;

    /// <summary>
    /// Static, so it outlives this component. Start, ShowCopyList and ShowEventCopyList read it,
    /// and ShowEventCopyList sets it back to null.
    /// </summary>
    public static ChrapterConfig selectChrapterConfig;

    /// <summary>
    /// Passed to the battle friend list and, in _ToBattle, copied into BattleInfo.copyInfo.
    /// </summary>
    public static CopyInfo selectCopyConfig;

    public static FriendInfo selectFriendInfo;

    public static ItemConfig selectUpgradeItemConfig;

    public static MixConfig selectedMixConfig;

    void Start()
    {
        UCGameSdk.showFloatButton(100, 0, true);
        BMGPlayer.PlayMusic("town",true);
        mainUI = this;
        uiTopBar = GameObject.Find("UITopBar").GetComponent<UITopBar>();

        // Chooses the landing screen. With a chapter selected, it compares the id of the chapter's
        // last copy with Gamer.finishedCopyId. Example: copies 101 to 105 and finishedCopyId 105
        // gives the chapter list, while finishedCopyId 103 gives the copy list. An empty
        // copyConfigs makes the index Count - 1 equal to -1, which throws.
        if (selectChrapterConfig != null)
        {
            if ((selectChrapterConfig.copyConfigs[selectChrapterConfig.copyConfigs.Count - 1] as CopyInfo).id == Gamer.finishedCopyId)
            {
                ShowChrapterList();
            }
            else
            {
                ShowCopyList();
            }
        }
        else
        {
            ShowFristUI();
        }

    }

    void Update()
    {

    }

    void OnDestroy()
    {
        UCGameSdk.showFloatButton(100, 0, false);
    }

    /// <summary>
    /// Every screen goes through here. The top bar gets the UI first, and then the screen is moved
    /// to the world origin.
    /// </summary>
    public void ShowUI(UI ui)
    {
        uiTopBar.SetUI(ui);
        ui.transform.position = Vector3.zero;
    }


    #region UI功能

    public void ShowChrapterList()
    {
        // Guard shared by every Show and To method except ToChangeItem. It compares with the name
        // set by the last successful call, so leaving a screen by any route other than these
        // methods leaves the name stale.
        if (currentUIName == "chrapterList")
        {
            return;
        }

        currentUIName = "chrapterList";
        GameObject go = Instantiate(chrapterList_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ShowUI(ui);
    }

    public void ShowCopyList()
    {
        if (currentUIName == "CopyList")
        {
            return;
        }
        currentUIName = "CopyList";
        // The name is already set to "CopyList" here. Without a chapter, ShowChrapterList then
        // overwrites it with "chrapterList" and builds that screen instead.
        if (selectChrapterConfig == null)
        {
            ShowChrapterList();
            return;
        }
        GameObject go = Instantiate(copyList_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowChrapterList;
        // The chapter is handed over before ShowUI. ShowBattleFriend, by contrast, configures its
        // screen after ShowUI.
        ui.gameObject.GetComponent<UICopyList>().ShowChrapter(selectChrapterConfig);
        ShowUI(ui);
    }

    public void ShowBattleFriend()
    {
        if (currentUIName == "BattleFriend")
            return;

        currentUIName = "BattleFriend";
        GameObject go = Instantiate(battleFriendList_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowCopyList;
        ShowUI(ui);
        // Reads selectCopyConfig as it stands now, so the copy list must have set it before
        // calling here.
        ui.GetComponent<UIBattleFriendList>().SetCopyInfo(selectCopyConfig);
    }

    public void ShowBattleReady()
    {
        if (currentUIName == "BattleReady")
            return;

        currentUIName = "BattleReady";
        GameObject go = Instantiate(battleReady_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBattleFriend;
        ShowUI(ui);
        // selectFriendInfo must be set before this call. The battle-ready screen's back button
        // returns to the friend list.
        ui.GetComponent<UIBattleReady>().SetFriendInfo(selectFriendInfo);
    }

    public void ToItemMain()
    {
        if (currentUIName == "ItemMain")
        {
            return;
        }
        currentUIName = "ItemMain";
        GameObject go = Instantiate(mainUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowFristUI;
        ShowUI(ui);
    }

    public void ToChangeItem()
    {
        // Clears the name instead of setting it, so this screen can be opened any number of times
        // in a row, and the next screen opened after it always passes its own guard.
        currentUIName = string.Empty;
        GameObject go = Instantiate(changeitemUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToItemMain;
        ShowUI(ui);
    }

    public void ToLevelUp()
    {
        if (currentUIName == "LevelUp")
        {
            return;
        }
        currentUIName = "LevelUp";
        GameObject go = Instantiate(equipLevelupUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToItemMain;
        ShowUI(ui);
    }

    public void ToUpgradeList()
    {
        if (currentUIName == "UpgradeList")
            return;
        currentUIName = "UpgradeList";
        GameObject go = Instantiate(equipUpgradeList_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToItemMain;
        ShowUI(ui);
  }

    public void ToUpgrade()
    {
        if (currentUIName == "Upgrade")
        {
            return;
        }
        currentUIName = "Upgrade";
        GameObject go = Instantiate(equipUpgrade_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToUpgradeList;
        ShowUI(ui);
        // Configured after ShowUI, so the screen is already placed when it receives
        // selectUpgradeItemConfig.
        ui.GetComponent<UIEquipUpgrade>().SetUpgradeConfig(selectUpgradeItemConfig);
    }

    public void ToMixList()
    {
        if (currentUIName == "MixList")
        {
            return;
        }
        currentUIName = "MixList";
        GameObject go = Instantiate(mixListUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToItemMain;
        ShowUI(ui);
    }

    public void ToMix()
    {
        if (currentUIName == "Mix")
        {
            return;
        }
        currentUIName = "Mix";
        GameObject go = Instantiate(mixUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToMixList;
        ShowUI(ui);
        // Reads selectedMixConfig, which must have been set before ToMix is called.
        ui.GetComponent<UIMix>().SetMixConfig(selectedMixConfig);
    }

    public void ToSell()
    {
        if (currentUIName == "Sell")
        {
            return;
        }
        currentUIName = "Sell";
        GameObject go = Instantiate(sellUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ToItemMain;
        ShowUI(ui);
    }

    public void ShowBaoBaoSellUi()
    {
        if (currentUIName == "BaoBaoSellUi")
        {
            return;
        }
        currentUIName = "BaoBaoSellUi";

        GameObject go = Instantiate(baobaoSellUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBaoBaoMain;
        ShowUI(ui);
    }

    public void ShowBaoBaoLevelUpUi()
    {
        if (currentUIName == "BaoBaoLevelUpUi")
            return;

        currentUIName = "BaoBaoLevelUpUi";
        GameObject go = Instantiate(baobaoLevelupUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBaoBaoMain;
        ShowUI(ui);
    }

    /// <summary>
    /// No back callback is set here, and the same holds for ShowFristUI and ShowNiuDan. This
    /// screen's onBackClick is left at whatever value the component already has.
    /// </summary>
    public void ShowBaoBaoMain()
    {
        if (currentUIName == "BaoBaoMain")
            return;

        currentUIName = "BaoBaoMain";
        GameObject go = Instantiate(baobaoMainUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ShowUI(ui);
    }

    public void ShowBaoBaoUpgadeList()
    {
        if (currentUIName == "BaoBaoUpgadeList")
            return;

        currentUIName = "BaoBaoUpgadeList";
        GameObject go = Instantiate(baobaoUpgradeListUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBaoBaoMain;
        ShowUI(ui);
    }

    /// <summary>
    /// The info comes in as a parameter rather than a static field. While this screen is current, a
    /// second call with a different BaoBaoInfo is ignored by the guard.
    /// </summary>
    public void ShowUpgadeUI(BaoBaoInfo baobaoInfo)
    {
        if (currentUIName == "UpgadeUI")
            return;

        currentUIName = "UpgadeUI";
        GameObject go = Instantiate(baobaoUpgradeUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBaoBaoUpgadeList;
        ShowUI(ui);
        ui.GetComponent<UIBaobaoUpgrade>().SetBaobaoInfo(baobaoInfo);
    }

    public void ShowBaobaoListUi()
    {
        if (currentUIName == "BaobaoListUi")
            return;

        currentUIName = "BaobaoListUi";
        GameObject go = Instantiate(baobaoListUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBaoBaoMain;
        ShowUI(ui);
    }

    public void ShowBaobaoViewUi(BaoBaoInfo baobaoInfo)
    {
        if (currentUIName == "BaobaoViewUi")
            return;

        currentUIName = "BaobaoViewUi";
        GameObject go = Instantiate(baobaoViewUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowBaobaoListUi;
        ShowUI(ui);
        // The info is shown after ShowUI. The back button returns to the list screen.
        ui.GetComponent<UIBaobaoView>().Show(baobaoInfo);
    }

    public void ShowMailUI()
    {
        if (currentUIName == "MailUI")
            return;

        currentUIName = "MailUI";
        GameObject go = Instantiate(mailUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowFristUI;
        ShowUI(ui);
    }
    #endregion

    #region 战斗

    public void ToBattle()
    {
        // Clears the name so that whichever screen opens next is not blocked.
        currentUIName = string.Empty;
        uiTopBar.UiExit();
        // The 0.8 second delay gives the top bar's exit time to run before the scene changes.
        // Invoke finds the method by its string name, so renaming _ToBattle breaks this call.
        Invoke("_ToBattle", 0.8f);
    }

    void _ToBattle()
    {
        // The selection must be copied here, before LoadLevel replaces the scene.
        BattleInfo.copyInfo = selectCopyConfig;
        Application.LoadLevel(SenceID.BATTLE);
    }

    public void ShowFristUI()
    {
        if (currentUIName == "FristUI")
            return;

        currentUIName = "FristUI";
        GameObject go = Instantiate(fristUI_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ShowUI(ui);
    }

    public void ShowNiuDan()
    {
        if (currentUIName == "NiuDan")
            return;

        currentUIName = "NiuDan";
        GameObject go = Instantiate(niuDan_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ShowUI(ui);
    }

    public void ShowEventChrapterList()
    {
        if (currentUIName == "EventChrapterList")
            return;

        currentUIName = "EventChrapterList";
        GameObject go = Instantiate(eventChrapterList_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowChrapterList;
        ShowUI(ui);
    }

    public void ShowEventCopyList()
    {
        if (currentUIName == "EventCopyList")
            return;

        currentUIName = "EventCopyList";
        GameObject go = Instantiate(eventCopyList_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowEventChrapterList;
        // The event copy list receives selectChrapterConfig before the field is cleared below.
        ui.gameObject.GetComponent<UIEventCopyList>().ShowChrapter(selectChrapterConfig);
        ShowUI(ui);
        // Clearing the field means that the next time this scene starts, Start opens the first UI,
        // and ShowCopyList falls back to the chapter list.
        selectChrapterConfig = null;
    }

    public void ShowFriend()
    {
        if (currentUIName == "Friend")
            return;

        currentUIName = "Friend";
        GameObject go = Instantiate(friend_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowFristUI;
        ShowUI(ui);
    }

    /// <summary>
    /// showSignEffect true means opened from the first screen with the sign effect shown, and back
    /// returns there; false means opened from the events page, and back returns to it.
    /// </summary>
    public void ShowSign(bool showSignEffect = false)
    {
        if (currentUIName == "Sign")
            return;

        currentUIName = "Sign";
        GameObject go = Instantiate(signUi_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        if (showSignEffect)
        {
            ui.onBackClick = ShowFristUI;
        }
        else
        {
            ui.onBackClick = ShowActivity;
        }
        // The flag is set before ShowUI, so the sign screen already has it once the top bar takes
        // the screen.
        ui.GetComponent<UISign>().showSignEffect = showSignEffect;
        ShowUI(ui);
    }

    public void ShowShop()
    {
        if (currentUIName == "Shop")
            return;

        currentUIName = "Shop";
        GameObject go = Instantiate(shop_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        // The shop's back button goes to the activity page, while the other shop goes to the first
        // UI.
        ui.onBackClick = ShowActivity;
        ShowUI(ui);
    }

    public void ShowRMBShop()
    {
        if (currentUIName == "RMBShop")
            return;

        currentUIName = "RMBShop";
        GameObject go = Instantiate(rmbShop_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowFristUI;
        ShowUI(ui);
    }

    public void ShowActivity()
    {
        if (currentUIName == "Activity")
            return;

        currentUIName = "Activity";
        GameObject go = Instantiate(activity_pre) as GameObject;
        UI ui = go.GetComponent<UI>();
        ui.onBackClick = ShowFristUI;
        ShowUI(ui);
    }
    #endregion
}
