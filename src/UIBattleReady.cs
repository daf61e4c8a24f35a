/*
 * Prepares a battle. It shows the player's weapon, armor and up to four team pets, mirroring the
 * pets into BattleInfo.baobaoInfos slots 0 to 3. SetFriendInfo fills slot 4 with the chosen
 * helper. Battle sends the selected copy and helper ids to the server. On success it records the
 * copy, plays the entry tween and loads the battle scene one second later.
 */
using UnityEngine;

public class UIBattleReady : UI {

    public UIItemBlock weaponBlock;
    public UIItemBlock armorBlock;
    public UIBaobaoBlock baobaoBlock1;
    public UIBaobaoBlock baobaoBlock2;
    public UIBaobaoBlock baobaoBlock3;
    public UIBaobaoBlock baobaoBlock4;
    public UIBaobaoBlock baobaoBlock5;

    public TweenPosition enterTP;

	// Use this for initialization
	void Start () {
		// Start runs once per component, so the team shown is the one present when the screen
		// first became active.
		weaponBlock.itemConfig = Gamer.weapon;
		armorBlock.itemConfig = Gamer.armor;
        baobaoBlock1.baobaoInfo = null;
        baobaoBlock2.baobaoInfo = null;
        baobaoBlock3.baobaoInfo = null;
        baobaoBlock4.baobaoInfo = null;
        // Only slots 0 to 3 are cleared here; slot 4 belongs to the friend set through
        // SetFriendInfo.
        BattleInfo.baobaoInfos[0] = null;
        BattleInfo.baobaoInfos[1] = null;
        BattleInfo.baobaoInfos[2] = null;
        BattleInfo.baobaoInfos[3] = null;
        foreach (BaoBaoInfo item in Gamer.baobaos) {
            if (item.teamIndex == 0) {
                baobaoBlock1.baobaoInfo = item;
                BattleInfo.baobaoInfos[0] = item;
            } else if (item.teamIndex == 1) {
                baobaoBlock2.baobaoInfo = item;
                BattleInfo.baobaoInfos[1] = item;
            } else if (item.teamIndex == 2) {
                baobaoBlock3.baobaoInfo = item;
                BattleInfo.baobaoInfos[2] = item;
            } else if (item.teamIndex == 3) {
                baobaoBlock4.baobaoInfo = item;
                BattleInfo.baobaoInfos[3] = item;
            }
        }
	}
    
    public void SetFriendInfo(FriendInfo friendInfo) {
            // The helper pet is built from the friend's pet id and level rather than taken from
            // Gamer.baobaos.
            BaoBaoInfo friendBaobaoInfo = new BaoBaoInfo(4, friendInfo.baobaoId, friendInfo.baobaoLevel);
            baobaoBlock5.baobaoInfo = friendBaobaoInfo;
            BattleInfo.baobaoInfos[4] = friendBaobaoInfo;
    }

	// Update is called once per frame
	void Update () {
	
	}

    public override void EnterTransition() {
        GetComponent<TweenAlpha>().PlayForward();
    }
    public override void ExitTransition() {
        GetComponent<TweenAlpha>().PlayReverse();
    }

	public void Battle() {
        WWWForm form = new WWWForm();
        // Both ids come from MainUI's static selections, so a copy and a friend must have been
        // chosen first.
        form.AddField("id", MainUI.selectCopyConfig.id);
        form.AddField("helpId", MainUI.selectFriendInfo.id);
        Net.Send("Battle", form, OnBattleInfo);
	}

    void OnBattleInfo (object data, int code) {
        if (code == 0) {
            BattleInfo.copyInfo = MainUI.selectCopyConfig;
            enterTP.ResetToBeginning();
            enterTP.PlayForward();
            // ToBattle is called by name one second after the tween starts.
            Invoke("ToBattle", 1);
        }
    }

    void ToBattle() {
        Application.LoadLevel(SenceID.BATTLE);
    }
}
