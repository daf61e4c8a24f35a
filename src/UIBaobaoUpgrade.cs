/*
 * Shows the evolution screen for one pet. SetBaobaoInfo looks up the pet's upgrade config and
 * fills side-by-side name, attack, HP and combo-condition labels for the current and evolved
 * forms. It also lists up to five required materials, each with owned and needed counts. Upgrade
 * then posts the pet's bag index to the server, and on success OnResponse plays the evolution
 * effect over the source block and the material blocks. SetBaobaoInfo must run before Upgrade,
 * because Upgrade and the effect read orgBaobaoInfo and the blocks it fills. Clicking a material
 * block opens a popup showing where that item comes from.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoUpgrade : UI  {

    /// <summary>
    /// Material slots in the order item1 to item5 of the upgrade config. num1 to num5 show owned
    /// counts and needNum1 to needNum5 show required counts for the same slot.
    /// </summary>
    public UIItemBlock subItem1;
    public UIItemBlock subItem2;
    public UIItemBlock subItem3;
    public UIItemBlock subItem4;
    public UIItemBlock subItem5;

    public UILabel num1;
    public UILabel num2;
    public UILabel num3;
    public UILabel num4;
    public UILabel num5;

    public UILabel needNum1;
    public UILabel needNum2;
    public UILabel needNum3;
    public UILabel needNum4;
    public UILabel needNum5;

    public UIBaobaoBlock baobaoBlock1;
    public UIBaobaoBlock baobaoBlock2;

    public UILabel name1;
    public UILabel name2;

    public UILabel atkLabel1;
    public UILabel atkLabel2;

    public UILabel hpLabel1;
    public UILabel hpLabel2;

    public GameObject[] comboConditions1;
    public GameObject[] comboConditions2;

    public UILabel costLabel;

    /// <summary>
    /// Pet being evolved. It is set by SetBaobaoInfo and read by Upgrade, and it is excluded when
    /// counting spare pets for slot 1.
    /// </summary>
    private BaoBaoInfo orgBaobaoInfo;

    public UILabel notEnoughLevelLabel;

    public GameObject itemFromUi_pre;
    public BaobaoUpgradeEffect upgradeEffect;
	// Use this for initialization
    void Start () {
        // All five material slots share one handler, which tells them apart by the UIItemBlock on
        // the clicked object.
        UIEventListener.Get(subItem1.gameObject).onClick += PopupFromList;
        UIEventListener.Get(subItem2.gameObject).onClick += PopupFromList;
        UIEventListener.Get(subItem3.gameObject).onClick += PopupFromList;
        UIEventListener.Get(subItem4.gameObject).onClick += PopupFromList;
        UIEventListener.Get(subItem5.gameObject).onClick += PopupFromList;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetBaobaoInfo (BaoBaoInfo baobaoInfo) {
        orgBaobaoInfo = baobaoInfo;
        ItemConfig itemConfig = Config.GetInstance().GetItemConfigByBoabaoId(orgBaobaoInfo.charId);
        // Both forms are read at level 1, so the attack and HP shown compare base stats, not stats
        // at the pet's current level.
        Attribute org = Config.GetInstance().GetCharacterConfig(baobaoInfo.charId, 1);
        // The warning label is visible while the pet's level is below its item's maxLevel and
        // hidden once the pet reaches it.
        if (baobaoInfo.level < itemConfig.maxLevel) {
            notEnoughLevelLabel.gameObject.SetActive(true);
        } else {
            notEnoughLevelLabel.gameObject.SetActive(false);
        }
        MonsterUpgradeConfig monsterUpgradeConfig = Config.GetInstance().GetMonsterUpgradeConfig(orgBaobaoInfo.charId);
        Attribute dst = Config.GetInstance().GetCharacterConfig(monsterUpgradeConfig.id, 1);
        // Preview pet for the evolved form, built here rather than taken from Gamer.baobaos.
        // OnResponse later hands it to the effect's result block.
        BaoBaoInfo dstBaobao = new BaoBaoInfo(-1, dst.id, 1);
        baobaoBlock1.baobaoInfo = orgBaobaoInfo;
        baobaoBlock2.baobaoInfo = dstBaobao;
        name1.text = org.name;
        name2.text = dst.name;
        atkLabel1.text = org.atk.ToString();
        atkLabel2.text = dst.atk.ToString();
        hpLabel1.text = org.maxHp.ToString();
        hpLabel2.text = dst.maxHp.ToString();

        // Each condition slot i shows the form's i-th combo condition, and slots past the array
        // length hide their parent. With two conditions and three slots, slot 2's parent is
        // hidden.
        for (int i = 0; i < comboConditions1.Length; i++) {
            if (org.combo_skill_condition.Length > i) {
                comboConditions1[i].SetActive(true);
                comboConditions1[i].transform.parent.gameObject.SetActive(true);
                comboConditions1[i].GetComponent<UILabel>().text = org.combo_skill_condition[i].ToString();

            } else {
                comboConditions1[i].transform.parent.gameObject.SetActive(false);
            }
        }
        // Same layout for the evolved form's conditions.
        for (int i = 0; i < comboConditions2.Length; i++) {
            if (dst.combo_skill_condition.Length > i) {
                comboConditions2[i].SetActive(true);
                comboConditions2[i].transform.parent.gameObject.SetActive(true);
                comboConditions2[i].GetComponent<UILabel>().text = dst.combo_skill_condition[i].ToString();

            } else {
                comboConditions2[i].transform.parent.gameObject.SetActive(false);
            }
        }

        print(monsterUpgradeConfig.item2);

        print(monsterUpgradeConfig.item3);

        subItem1.itemConfig = Config.GetInstance().GetItemConfig(monsterUpgradeConfig.item1,1);
        subItem2.itemConfig = Config.GetInstance().GetItemConfig(monsterUpgradeConfig.item2,1);
        subItem3.itemConfig = Config.GetInstance().GetItemConfig(monsterUpgradeConfig.item3,1);
        subItem4.itemConfig = Config.GetInstance().GetItemConfig(monsterUpgradeConfig.item4,1);
        subItem5.itemConfig = Config.GetInstance().GetItemConfig(monsterUpgradeConfig.item5,1);

        //hash背包化

        Hashtable table = new Hashtable();
        // Counts each item id in the bag, so duplicates add up: three entries with the same id
        // store 3.
        foreach (ItemConfig item in Gamer.bag) {
            if (!table.ContainsKey(item.id)) {
                table.Add(item.id, 1);
            } else {
                table[item.id] = (int)table[item.id] + 1;
            }
        }

        int itemNum1 = 0;
        // Slot 1 counts pets rather than bag items. It counts only pets outside any team
        // (teamIndex below 0), other than the one being evolved, whose charId matches slot 1's
        // baobaoId.
        foreach (BaoBaoInfo item in Gamer.baobaos) {
            if (item.teamIndex < 0 && item != orgBaobaoInfo && item.charId == subItem1.itemConfig.baobaoId) {
                itemNum1++;
            }
        }

        // Hashtable returns null for a missing key, so an item absent from the bag counts as 0.
        int itemNum2 = (table[monsterUpgradeConfig.item2] == null ) ? 0 : (int)table[monsterUpgradeConfig.item2];
        int itemNum3 = (table[monsterUpgradeConfig.item3] == null ) ? 0 : (int)table[monsterUpgradeConfig.item3];
        int itemNum4 = (table[monsterUpgradeConfig.item4] == null ) ? 0 : (int)table[monsterUpgradeConfig.item4];
        int itemNum5 = (table[monsterUpgradeConfig.item5] == null ) ? 0 : (int)table[monsterUpgradeConfig.item5];


        needNum1.text = monsterUpgradeConfig.num1.ToString();
        needNum2.text = monsterUpgradeConfig.num2.ToString();
        needNum3.text = monsterUpgradeConfig.num3.ToString();
        needNum4.text = monsterUpgradeConfig.num4.ToString();
        needNum5.text = monsterUpgradeConfig.num5.ToString();

        num1.text = itemNum1.ToString();
        num2.text = itemNum2.ToString();
        num3.text = itemNum3.ToString();
        num4.text = itemNum4.ToString();
        num5.text = itemNum5.ToString();

        // A slot needing zero or fewer items is hidden.
        if (monsterUpgradeConfig.num1 > 0) {
            subItem1.gameObject.SetActive(true);
        } else {
            subItem1.gameObject.SetActive(false);
        }
        if (monsterUpgradeConfig.num2 > 0) {
            subItem2.gameObject.SetActive(true);
        } else {
            subItem2.gameObject.SetActive(false);
        }
        if (monsterUpgradeConfig.num3 > 0) {
            subItem3.gameObject.SetActive(true);
        } else {
            subItem3.gameObject.SetActive(false);
        }
        if (monsterUpgradeConfig.num4 > 0) {
            subItem4.gameObject.SetActive(true);
        } else {
            subItem4.gameObject.SetActive(false);
        }
        if (monsterUpgradeConfig.num5 > 0) {
            subItem5.gameObject.SetActive(true);
        } else {
            subItem5.gameObject.SetActive(false);
        }

        // A count turns red when owned is below needed. With need 3 and owned 2 it is red; with
        // owned 3 it is white.
        if (itemNum1 < monsterUpgradeConfig.num1) {
            num1.color = Color.red;
        } else {
            num1.color = Color.white;
        }

        if (itemNum2 < monsterUpgradeConfig.num2) {
            num2.color = Color.red;
        } else {
            num2.color = Color.white;
        }

        if (itemNum3 < monsterUpgradeConfig.num3) {
            num3.color = Color.red;
        } else {
            num3.color = Color.white;
        }

        if (itemNum4 < monsterUpgradeConfig.num4) {
            num4.color = Color.red;
        } else {
            num4.color = Color.white;
        }

        if (itemNum5 < monsterUpgradeConfig.num5) {
            num5.color = Color.red;
        } else {
            num5.color = Color.white;
        }
        // Cost is ten thousand per star of the pet's item, so a 3-star item shows 30000.
        costLabel.text = (itemConfig.star * 10000).ToString();
    }

    public void Upgrade() {
        WWWForm form = new WWWForm();
        // Only the pet's bag index is sent; the reply goes to OnResponse.
        form.AddField("orgIndex", orgBaobaoInfo.bagIndex);

        Net.Send("BaobaoUpgrade", form, OnResponse);
    }

    void OnResponse(object data, int code) {
        // Any non-zero code is ignored, leaving the screen as it was.
        if (code == 0) {
            upgradeEffect.resultBlock.baobaoInfo = baobaoBlock2.baobaoInfo;
            upgradeEffect.gameObject.SetActive(true);
            // The effect receives the source block and all five material blocks, including any
            // hidden by a zero requirement.
            upgradeEffect.Play(baobaoBlock1.gameObject,subItem1.gameObject,subItem2.gameObject,subItem3.gameObject,subItem4.gameObject,subItem5.gameObject);
        }
    }

    public override void EnterTransition() {
        GetComponent<TweenAlpha>().PlayForward();
    }

    public override void ExitTransition() {
        GetComponent<TweenAlpha>().PlayReverse();
    }

    void PopupFromList (GameObject go) {
        // The item config is read before go is reassigned to the new popup.
        ItemConfig itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
        go = Instantiate(itemFromUi_pre) as GameObject;
        // The popup is placed under the UI camera's transform at unit scale.
        go.transform.parent = UICamera.mainCamera.transform;
        go.transform.localScale = Vector3.one;
        go.GetComponent<UIItemFrom>().ShowItemFrom(itemConfig.id);
    }
}
