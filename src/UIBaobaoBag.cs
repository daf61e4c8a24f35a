/*
 * Bag screen that lists owned baobaos as selectable sell blocks in a grid and shows the total sell
 * price of the selection. Start creates one block per slot and fills them, and OnEnable and each
 * successful sale refill them through RefreshBag. OpenLock asks the server to enlarge the bag, and
 * its response adds blocks for the new capacity. Sell sends the bag indexes of the selected
 * blocks. The sort buttons install a custom comparer on the grid and reposition it.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoBag : UI {
	public GameObject baobaoBlock_pre;
	
	public UIGrid bagGrid;
	
	public GameObject openLockUI;

	public UILabel sellLabel;

	public UILabel	countLabel;

	/// <summary>
	/// Holds UIbaobaoSellBlock components in creation order; after RefreshBag, block i shows
	/// Gamer.baobaos[i] and blocks past the owned count stay empty. Blocks are added and never
	/// removed.
	/// </summary>
	ArrayList baobaoBlocks = new ArrayList();

	void Start () {
		onSortDownClick = SortDown;
		onSortUpClick = SortUp;
		// The larger of owned count and capacity is used so every owned baobao gets a block: 12
		// owned with capacity 10 creates 12 blocks.
		int blockCount = Mathf.Max(Gamer.baobaos.Count,Gamer.baobaoCount);

		for (int i=0;i<blockCount ;i++) {
			GameObject go = (GameObject)Instantiate(baobaoBlock_pre);
			UIbaobaoSellBlock sellBlock = go.GetComponent<UIbaobaoSellBlock>();
			bagGrid.AddChild(sellBlock.transform);
			sellBlock.transform.localScale = Vector3.one;
			baobaoBlocks.Add(sellBlock);
		}

		openLockUI.SetActive(false);
		RefreshBag();
	}

	void OnEnable() {
		RefreshBag();
	}

	void RefreshBag() {
		// OnEnable runs before Start on first activation, while the list is still empty; Start
		// refreshes after it has created the blocks.
		if (baobaoBlocks.Count == 0) {
			 return;
		}
		// Every block is cleared first so that blocks past the new owned count, for example after
		// a sale, end up empty and unselected.
		for (int i=0;i<baobaoBlocks.Count;i++) { 
			UIbaobaoSellBlock sellBlock = baobaoBlocks[i] as UIbaobaoSellBlock;
			sellBlock.baobaoInfo = null;
			sellBlock.select = false;
		}
		int blockCount = Mathf.Max(Gamer.baobaos.Count,Gamer.baobaoCount);
		for (int i=0;i<blockCount;i++) {
			if (i >= baobaoBlocks.Count) {
				GameObject go = (GameObject)Instantiate(baobaoBlock_pre);
				UIbaobaoSellBlock newBlock = go.GetComponent<UIbaobaoSellBlock>();
				bagGrid.AddChild(newBlock.transform);
				newBlock.transform.localScale = Vector3.one;

				baobaoBlocks.Add(newBlock);
			}
			UIbaobaoSellBlock sellBlock = baobaoBlocks[i] as UIbaobaoSellBlock;
			if (i < Gamer.baobaos.Count) {
				sellBlock.baobaoInfo = Gamer.baobaos[i] as BaoBaoInfo;
			}
		}
		// Shows owned count over capacity, such as "7/10".
		countLabel.text = Gamer.baobaos.Count + "/" + Gamer.baobaoCount;
		bagGrid.Reposition();
	}

	public void OpenLockUI() {
		openLockUI.SetActive(true);
		// Grid blocks stop taking clicks while the unlock prompt is open; CloseLockUI turns their
		// colliders back on.
		foreach (Transform t in bagGrid.transform) {
			t.gameObject.collider.enabled = false;
		}
	}

	public void OpenLock() {
		WWWForm form = new WWWForm();
		Net.Send("OpenBaobaoBag",form,OpenLockResponse);
	}

	void OpenLockResponse(object data,int code) {
		if (code == 0) {
			// Starts at the current block count, so only blocks for slots beyond it are created,
			// and only when Gamer.baobaoCount now exceeds that count.
			for (int i=baobaoBlocks.Count;i<Gamer.baobaoCount;i++) {
				GameObject go = (GameObject)Instantiate(baobaoBlock_pre);
				UIbaobaoSellBlock sellBlock = go.GetComponent<UIbaobaoSellBlock>();
				bagGrid.AddChild(sellBlock.transform);
				sellBlock.transform.localScale = Vector3.one;
				sellBlock.baobaoInfo = null;
				baobaoBlocks.Add(sellBlock);
			}
			bagGrid.Reposition();
		}
		countLabel.text = Gamer.baobaos.Count + "/" + Gamer.baobaoCount;
		
		// The prompt is closed whatever the response code is.
		CloseLockUI();
	}

	public void CloseLockUI() {
		openLockUI.SetActive(false);
		foreach (Transform t in bagGrid.transform) {
			t.gameObject.collider.enabled = true;
		}
	}

	public void Sell() {
		WWWForm form = new WWWForm();
		string sellIndexs = string.Empty;
		// Selected blocks with bag indexes 3 and 7 produce "3,7"; if nothing is selected, no
		// request is sent.
		foreach (UIbaobaoSellBlock sellBlock in baobaoBlocks) {
			if (sellBlock.select) {
				if (sellIndexs == string.Empty) {
					sellIndexs += sellBlock.baobaoInfo.bagIndex;
				} else {
					sellIndexs += ","+sellBlock.baobaoInfo.bagIndex;
				}
			}
		}
		if (sellIndexs == string.Empty) {
			return;
		}

		form.AddField("indexs",sellIndexs);
		Net.Send("SellBaobao",form,OnSellResponse);
	}

	void OnSellResponse(object data,int code) {
		if (code == 0) {
			RefreshBag();
		}
	}
	
	void OnDisable() {
		
	}

	void Update() {
		// Recomputed every frame; a selected block whose item config lookup returns null adds
		// nothing to the total.
		int total = 0;
		foreach (UIbaobaoSellBlock sellBlock in baobaoBlocks) {
			if (sellBlock.select) {
				ItemConfig config = Config.GetInstance().GetItemConfigByBoabaoId(sellBlock.baobaoInfo.charId);
				if (config == null) {
					continue;
				}
				total += config.sell;
			}
		}
		sellLabel.text = total.ToString();
	}


	public void SortUp() {
		// The comparer stays installed, so later Reposition calls, including the one in
		// RefreshBag, keep this order.
		bagGrid.onCustomSort = ItemCompareUP;
		bagGrid.Reposition();
	}
	
	public void SortDown() {
		bagGrid.onCustomSort = ItemCompareDown;
		bagGrid.Reposition();
	}
	
	int ItemCompareUP(Transform left, Transform right) {
		BaoBaoInfo leftInfo = left.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
		BaoBaoInfo rightInfo = right.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
		return Utils.SortUp(leftInfo,rightInfo);

	}
	
	int ItemCompareDown(Transform left, Transform right) {
		BaoBaoInfo leftInfo = left.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
		BaoBaoInfo rightInfo = right.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
		return Utils.SortDown(leftInfo,rightInfo);
	}

	public override void EnterTransition() {
		GetComponent<TweenAlpha>().PlayForward();
	}

	public override void ExitTransition() {
		GetComponent<TweenAlpha>().PlayReverse();
	}
}
