/*
 * Chapter selection list. Start builds one item per chapter config and picks a random tip.
 * OnEnable finds the furthest reachable chapter from Gamer.finishedCopyId, shows chapters up to
 * it, marks it new and fades in the latest five. A click stores the chapter in MainUI and opens
 * its copy list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICharpterList : UI {

	public GameObject chrapterListItem_pre;
	public UIGrid grid;
	public UIScrollView scrollView;

	public UILabel tipLabel;

	public string[] tips = new string[]{"每场战斗都有回合的限制，超过限制回合会受到严重的惩罚哦！", "不需要的材料可以出售给商人以腾出背包的空间。", "请注意及时强化自己的装备，这样才能最有效的挑战关卡。", "每件装备都可以升阶，升阶材料可以在日常活动中获得。","在强化和升阶需要大量素材时可以多做做日常任务。" , "怪物攻击的属性减伤是以防具属性计算的哦！" , "注意关卡的属性，用相克的属性挑战关卡可以做到事半功倍！" , "周末的日常会产出大量的金币，对于缺钱的人，你懂的！" , "躲在障碍物的后面，远程攻击是无法命中你的。" , "boss战中通常应该优先击杀小怪再集火boss。", "尽力击碎关卡中的石块吧，说不定会有意外的惊喜哦！", "技能攻击可以击碎部分的障碍物，可以合理利用这一特性。"};

	void Start () {
		Dictionary<int, ChrapterConfig>.ValueCollection configs = Config.GetInstance().GetChrapterConfigs().Values;
		foreach (ChrapterConfig config in configs) {
			GameObject go = (GameObject)GameObject.Instantiate(chrapterListItem_pre);
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;
			ChrapterListItem cli = go.GetComponent<ChrapterListItem>();
			cli.SetChrapterConfig(config);
			cli.gameObject.name = "charpter" + config.id;
			UIEventListener.Get(go).onClick += OnItemClick;
		}

		tipLabel.text = tips[Random.Range(0,tips.Length)];
		grid.Reposition();
		// Unity runs OnEnable before Start, so on the first enable the grid was still empty.
		// Calling it again here applies progress to the newly built items.
		OnEnable();
	}

	void OnItemClick(GameObject go) {
		ChrapterConfig cc = go.GetComponent<ChrapterListItem>().GetChrapterConfig();
		MainUI.selectChrapterConfig = cc;
		GameObject.Find("UI Root").GetComponent<MainUI>().ShowCopyList();
	}


	
	public override void EnterTransition() {
		GetComponent<TweenAlpha>().PlayForward();
	}

	public override void ExitTransition() {
		GetComponent<TweenAlpha>().PlayReverse();
	}
	void OnEnable() {
		Dictionary<int, ChrapterConfig>.ValueCollection configs = Config.GetInstance().GetChrapterConfigs().Values;
		int copyId = Gamer.finishedCopyId;
		int chrapterId = 1001;
		foreach (ChrapterConfig config in configs) {
			foreach (CopyInfo copyInfo in config.copyConfigs) {
				if (copyInfo.id == copyId) {
					chrapterId = config.id;
					// Finishing the last copy of a chapter unlocks the next one. For example,
					// clearing the final copy of 1003 makes 1004 current.
					if (config.copyConfigs.IndexOf(copyInfo) == config.copyConfigs.Count -1 ) {
						chrapterId++;
					}
					break;
				}
			}
		}

		// Dragging is enabled only once more than five chapters are open.
		grid.transform.parent.GetComponent<UIScrollView>().enabled = chrapterId > 1005;
		
		BetterList<Transform> children = grid.GetChildList ();
		for (int i = 0; i < children.size; i++) {
			Transform t = children[i];
			ChrapterListItem cli = t.gameObject.GetComponent<ChrapterListItem>();
			if (cli.GetChrapterConfig().id <= chrapterId) {
				cli.newLabel.gameObject.SetActive(cli.GetChrapterConfig().id == chrapterId);
				// The five newest open chapters fade in from oldest to newest. The delay is (5 -
				// distance)/9 + 0.7 seconds, so distance 4 starts at about 0.81s and the current
				// chapter at about 1.26s.
				if (chrapterId - cli.GetChrapterConfig().id < 5) {
					cli.GetComponent<UIWidget>().alpha = 0F;
					cli.Invoke("EnterTransition",(5-(chrapterId - cli.GetChrapterConfig().id))/9f + 0.7f);
				}
			}else {
				// Chapters beyond the current one are hidden.
				cli.gameObject.SetActive(false);
			}
		}
		grid.Reposition();

		if (chrapterId > 1005) {
			Invoke("ToDown",0.1f);
		}
	}

	void ToDown() {
		scrollView.SetDragAmount(0, 2000, false);
		scrollView.SetDragAmount(0, 2000 , true);
	}

	void Update () {
	
	}

	public void ShowEventChrapterList()
	{
		MainUI.mainUI.ShowEventChrapterList ();
	}
}
