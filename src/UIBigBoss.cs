/*
 * Popup offering a big boss fight. It shows four drop items and the boss, and records the player's
 * choice in Game.state before hiding itself.
 */
using UnityEngine;

public class UIBigBoss : MonoBehaviour {
	public UIItemBlock item1;
	public UIItemBlock item2;
	public UIItemBlock item3;
	public UIItemBlock item4;
	public UIBaobaoBlock bossBlock;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}


	/// <summary>
	/// drops must hold at least four ids. Entries past the fourth are ignored.
	/// </summary>
	public void SetDropsInfo(int[] drops) {
		item1.itemConfig = Config.GetInstance().GetItemConfig(drops[0],1);
		item2.itemConfig = Config.GetInstance().GetItemConfig(drops[1],1);
		item3.itemConfig = Config.GetInstance().GetItemConfig(drops[2],1);
		item4.itemConfig = Config.GetInstance().GetItemConfig(drops[3],1);
	}

	public void SetBigBoss(int charId) {
		bossBlock.baobaoInfo = new BaoBaoInfo(0,charId,1);
	}


	public void Challenge() {
		Game.state = GameState.SHOW_BIG_BOSS;
		gameObject.SetActive(false);

	}

	public void Cancel() {
		Game.state = GameState.STATE_WIN;
		gameObject.SetActive(false);
	}
}
