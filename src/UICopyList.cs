/*
 * Copy list for one chapter. ShowChrapter works out which copy is next to play, shows copies up to
 * that one with a slide-in, and reuses item objects between calls. A click marks the copy as
 * main-line, stores it in MainUI and either starts the guided battle or opens helper selection.
 */
using UnityEngine;
using System.Collections;

public class UICopyList : UI {

	public GameObject copyListItem_pre;
	public UIGrid grid;
	public UILabel titleLabel;
	public UISprite titleBg;

	/// <summary>
	/// Item components created so far, reused by index and only grown, never shrunk.
	/// </summary>
	private ArrayList items = new ArrayList();

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowChrapter(ChrapterConfig chrapterConfig) {
		titleBg.spriteName = "title"+(int)chrapterConfig.property;
		titleLabel.text = chrapterConfig.name;
		int copyId = Gamer.finishedCopyId;
		int nextId = 0;
		// With nothing finished, the next copy is 1001. If the finished copy is in the chapter
		// just before this one, the next copy is this chapter's first.
		if (copyId == 0) {
			nextId = 1001;
		}else
		{
			CopyInfo ci = Config.GetInstance().GetCopyInfo(copyId);
			ChrapterConfig preChrapter = Config.GetInstance().GetChrapterConfig(ci.chrapterId);
			if (preChrapter.index + 1 == chrapterConfig.index) {
				nextId = (chrapterConfig.copyConfigs[0] as CopyInfo).id;
			}
		}
		//冻结网格的位置属性
		foreach(Transform t in grid.transform) {
			t.gameObject.SetActive(false);
		}
		ArrayList copyInfos = chrapterConfig.copyConfigs;
		for (int i = 0; i < copyInfos.Count; i++) {
			CopyInfo cc = copyInfos[i] as CopyInfo;
			UICopyListItem item = null;
			if (i >= this.items.Count) {
				GameObject go = (GameObject)GameObject.Instantiate(copyListItem_pre);
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				item = go.GetComponent<UICopyListItem>();
				UIEventListener.Get(go).onClick += OnItemClick;
				this.items.Add(item);
			}else {
				item = this.items[i] as UICopyListItem;
			}
			item.SetNew(false);
			// Each item starts hidden and reappears in EnterTransition, about 0.11s after the one
			// before it, starting at 0.8s.
			item.gameObject.SetActive(false);
			item.Invoke("EnterTransition", i/9f +0.8f);
			//将每一个小关卡进行更新
			item.SetCopyConfig(cc);
			item.name = "copy" + cc.id;
			// When the finished copy is found, the following copy becomes the next one. The loop
			// stops at the next copy, which is marked new, so later copies stay hidden. For
			// example, with copies A-D and B finished, C is new and D is not listed. If nextId
			// never matches, every copy is listed.
			if (copyId == cc.id && i + 1 < copyInfos.Count) {
				nextId = (copyInfos[i+1] as CopyInfo).id;
			}else if (cc.id == nextId) {
				item.SetNew(true);
				break;
			}
		}
		
		grid.Reposition();

		
	}
	
	public override void EnterTransition() {
		GetComponent<TweenAlpha>().PlayForward();
	}
	
	public override void ExitTransition() {
		GetComponent<TweenAlpha>().PlayReverse();
	}

	private void OnItemClick(GameObject gameObject) {
		CopyInfo cc = gameObject.GetComponent<UICopyListItem>().GetCopyConfig();
		cc.isMainLine = true;
		MainUI.selectCopyConfig = cc;
		// While guide step 6 is active, the battle starts at once without choosing a helper.
		if (Guid.currentStep != null && Guid.currentStep.id == 6) {
			Guid.StartBattle();
		}else
			MainUI.mainUI.ShowBattleFriend();
	}
}
