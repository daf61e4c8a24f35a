/*
 * Battle bar that holds the team's icons and routes battle events to them. Start binds
 * BattleInfo.baobaoInfos to icons by position, closing the icon of any null slot, then subscribes
 * to five events that OnDestroy unsubscribes. Path changes slide forward icons whose property
 * matches the path's last block. Block destruction and map wins raise icon power. Activation
 * events hide an icon and show it again, found by team index.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoBar : MonoBehaviour {
	public UIBaoBaoIcon[] baobaoIcons;
	public GameObject enterEffect_pre;

	void Start () {
		BaoBaoInfo[] infos = BattleInfo.baobaoInfos;
		// Icons are matched to infos by position, so baobaoIcons needs at least as many entries as
		// infos or the indexing throws.
		for (int i=0;i<infos.Length;i++) {
			BaoBaoInfo info = infos[i];
			UIBaoBaoIcon baoBaoIcon = baobaoIcons[i];
			if (info == null) {
				baoBaoIcon.Close();
			} else {
			 	baoBaoIcon.SetInfo(info);
			}
		}
		EventDispather.AddEventListener(EventName.PATH_CHANGED,OnPathChanged);
		EventDispather.AddEventListener(EventName.BAOBAO_ACTIVE,OnBaobaoActive);
		EventDispather.AddEventListener(EventName.BAOBAO_DISACTIVE,OnBaobaoDisactive);
		EventDispather.AddEventListener(EventName.BLOCK_DESTORIED,OnBlockDestoried);
		EventDispather.AddEventListener(EventName.MAP_WIN,OnMapWin);
	}

	void Update () {
	
	}

	void OnDestroy() {
		EventDispather.RemoveEventListener(EventName.PATH_CHANGED,OnPathChanged);
		EventDispather.RemoveEventListener(EventName.BAOBAO_ACTIVE,OnBaobaoActive);
		EventDispather.RemoveEventListener(EventName.BAOBAO_DISACTIVE,OnBaobaoDisactive);
		EventDispather.RemoveEventListener(EventName.BLOCK_DESTORIED,OnBlockDestoried);
		EventDispather.RemoveEventListener(EventName.MAP_WIN,OnMapWin);
	}

	void OnPathChanged(GameEvent gameEvent) {
		for (int i=0;i<baobaoIcons.Length;i++) {
			UIBaoBaoIcon icon = baobaoIcons[i];
			icon.Inactive();
		}
		// Every icon is reset first, so a path of 0 or 1 blocks leaves all icons inactive.
		ArrayList range = gameEvent.data as ArrayList;
		int count = range.Count;
		if (count <= 1) {
			return;
		}
		Property p = (range[range.Count-1] as Block).property;
		for (int i=0;i<baobaoIcons.Length;i++) {
			UIBaoBaoIcon icon = baobaoIcons[i];
			// At most count - 1 matching icons are activated, in array order: a 3-block blue path
			// activates the first two blue icons.
			if (count > 1 && icon.property == p) {
				icon.Active();
				count--;
			} else {
				icon.Inactive();
			}
		}
	}

	void OnBaobaoActive(GameEvent gameEvent) {
		UIBaoBaoIcon targetIcon = null;
		BaoBao baobao = gameEvent.data as BaoBao;
		for (int i=0;i<baobaoIcons.Length;i++) {
			// Matches the index that SetInfo copied from teamIndex.
			if (baobaoIcons[i].index == baobao.index) {
				targetIcon = baobaoIcons[i];
				break;
			}
		}
		targetIcon.Hide();
	}
	
	void OnBaobaoDisactive(GameEvent gameEvent) {
		UIBaoBaoIcon targetIcon = null;
		BaoBao baobao = gameEvent.data as BaoBao;
		for (int i=0;i<baobaoIcons.Length;i++) {
			if (baobaoIcons[i].index == baobao.index) {
				targetIcon = baobaoIcons[i];
				break;
			}
		}
		// Both calls are made by name after 0.2 s, so Show and Inactive run together after the
		// delay.
		targetIcon.Invoke("Show",0.2f);
		targetIcon.Invoke("Inactive",0.2f);
	}

	void OnBlockDestoried(GameEvent gameEvent) {
		Block block = gameEvent.data as Block;
		for (int i=0;i<baobaoIcons.Length;i++) {
			UIBaoBaoIcon icon = baobaoIcons[i];
			// Icons of the destroyed block's property gain 2 and the rest gain 1; the pow setter
			// caps the total at 100.
			if (icon.property == block.property) {
				icon.pow += 2;
			} else {
				icon.pow += 1;
			}
		}
	}

	void OnMapWin(GameEvent e) {
		object[] data = e.data as object[];
		// Second element of the event data is the rounds left unused; every icon gains twice it.
		int roundsLeft = (int)data[1];
		for (int i=0;i<baobaoIcons.Length;i++) {
			UIBaoBaoIcon icon = baobaoIcons[i];
			icon.pow += 2*roundsLeft;
		}
	}
}
