using UnityEngine;

/// <summary>
/// Battle HUD hub: the floor banner and the big boss, death and win popups.
/// </summary>
public class BattleUI : MonoBehaviour {
	public UIBattleFloor floorUI;
	public UIBigBoss bigBossUI;
	public UIHeroDead heroDeadUI;
	public UIWin winUI;

	void Start () {
		bigBossUI.gameObject.SetActive(false);
		heroDeadUI.gameObject.SetActive(false);
		winUI.gameObject.SetActive(false);
	}

	public void ShowFloor(int floor) {
		floorUI.gameObject.SetActive(true);
		floorUI.ShowFloor(floor);
	}

	/// <summary>
	/// The boss is the map's big-boss enemy. Its drops come from its row in the map table, or
	/// are its single server drop when the table has no such map.
	/// </summary>
	public void ShowBigBoss(MapInfo mapInfo) {
		MapEnemyInfo boss = null;
		foreach (MapEnemyInfo enemy in mapInfo.enemys) {
			if (enemy.bigBoss)
				boss = enemy;
		}
		int[] drops = new int[4];
		MapInfoConfig config = Config.GetInstance().GetMapInfoConfig(mapInfo.mapId);
		if (config != null) {
			foreach (MapEnemyConfig enemyConfig in config.enemys) {
				if (enemyConfig.bigBoss)
					drops = enemyConfig.drops;
			}
		} else if (boss != null) {
			drops[0] = boss.drop;
		}
		bigBossUI.gameObject.SetActive(true);
		bigBossUI.SetDropsInfo(drops);
		if (boss != null)
			bigBossUI.SetBigBoss(boss.id);
	}

	//英雄死亡，由Invoke调用
	void ShowEndUI() {
		heroDeadUI.gameObject.SetActive(true);
	}

	public void ShowWinUI() {
		winUI.gameObject.SetActive(true);
	}
}
