/*
 * Bottom navigation bar that shows how many mix recipes the bag can currently complete. Refresh
 * recounts on start and on every ITEM_CHANGE event, and the To methods forward to MainUI.
 */
using UnityEngine;
using System.Collections;

public class UIBottomBar : MonoBehaviour {

	public UILabel mixCountLabel;

	void Start () {
		Refresh();
		EventDispather.AddEventListener(EventName.ITEM_CHANGE,onItemChange);
	}

	void OnDestroy() {
		EventDispather.RemoveEventListener(EventName.ITEM_CHANGE,onItemChange);
	}

	private void onItemChange(GameEvent e) {
		Refresh();
	}

	public void Refresh() {
		// Counts bag items by id. An id held three times maps to 3.
		Hashtable ht = new Hashtable();
		foreach(ItemConfig ic in Gamer.bag) {
			if (!ht.ContainsKey(ic.id)) {
				ht.Add(ic.id,1);
			}else {
				ht[ic.id] = (int)ht[ic.id] +1;
			}
		}
		int chrapterId;
		CopyInfo copyInfo =  Config.GetInstance().GetCopyInfo(Gamer.finishedCopyId);
		// With no finished copy, progress is treated as chapter 1001.
		if (copyInfo == null) {
			chrapterId = 1001;
		}else
			chrapterId = copyInfo.chrapterId;
		int mixCount = 0;
		ArrayList arr = Config.GetInstance().GetMixConfigs();
		for (int i = 0; i < arr.Count; i++) {
			MixConfig mc = arr[i] as MixConfig;
			ItemConfig conf = Config.GetInstance().GetItemConfig(mc.id,1);

			// Higher-star recipes are locked by chapter. Up to 1001 only star 1 counts, up to 1002
			// star 2, up to 1006 star 3, and up to 1010 star 4; past 1010 every star counts. For
			// example, chapter 1004 skips star 4 and up but keeps star 3.
			if (chrapterId <= 1001 && conf.star >= 2) {
				continue;
			}
			if (chrapterId <= 1002 && conf.star >= 3) {
				continue;
			}
			if (chrapterId <= 1006 && conf.star >= 4) {
				continue;
			}
			if (chrapterId <= 1010 && conf.star >= 5) {
				continue;
			}

			// Hashtable returns null for a missing key, so an ingredient not in the bag counts as
			// 0.
			int item1Count = ht[mc.item1] == null ? 0 : (int)ht[mc.item1];
			int item2Count = ht[mc.item2] == null ? 0 : (int)ht[mc.item2];
			int item3Count = ht[mc.item3] == null ? 0 : (int)ht[mc.item3];
			int item4Count = ht[mc.item4] == null ? 0 : (int)ht[mc.item4];
			int item5Count = ht[mc.item5] == null ? 0 : (int)ht[mc.item5];

			if (item1Count >= mc.num1 && item2Count >= mc.num2 && item3Count >= mc.num3 && item4Count >= mc.num4 && item5Count >= mc.num5) {
				mixCount ++;
			}
		}

		// The badge is hidden entirely when no recipe can be made.
		if (mixCount > 0) {
			mixCountLabel.text = mixCount.ToString();
			mixCountLabel.gameObject.SetActive(true);
		}else
			mixCountLabel.gameObject.SetActive(false);
	}
	
	public void ToGuan() {
		MainUI.mainUI.ShowChrapterList();
	}
	
	public void ToEquip() {
		MainUI.mainUI.ToItemMain();
	}
	
	public void ToBaobao() {
		MainUI.mainUI.ShowBaoBaoMain();
	}
	
	public void ToFrist() {
		MainUI.mainUI.ShowFristUI();
	}
	
	public void ToNiudan() {
		MainUI.mainUI.ShowNiuDan();
	}
	
}
