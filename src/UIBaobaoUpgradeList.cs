/*
 * Lists the player's pets that have an evolution config. Team members (teamIndex 0 to 3) go in
 * four fixed slots and every other pet goes in a grid of reused blocks. Clicking any slot or grid
 * block opens the upgrade screen for that pet through MainUI. The sort buttons swap the grid's
 * custom comparator between ascending and descending and lay the grid out again; the ordering
 * itself comes from Utils.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoUpgradeList : UI {
    public UIGrid grid;
    public GameObject baobaoBlock_pre;
    public UIBaobaoBlock teamBlock1;
    public UIBaobaoBlock teamBlock2;
    public UIBaobaoBlock teamBlock3;
    public UIBaobaoBlock teamBlock4;
	/// <summary>
	/// Grid blocks created so far, reused by position across OnEnable calls. The list only grows.
	/// </summary>
	ArrayList baobaoBlocks = new ArrayList();

	// Use this for initialization
	void Start () {
		// The sort-button callbacks inherited from UI are pointed at this screen's sorters.
		onSortDownClick = SortDown;
		onSortUpClick = SortUp;
        // Team slots get their click handler once here; grid blocks get theirs when they are
        // created.
        UIEventListener.Get(teamBlock1.gameObject).onClick += OnItemClick;
        UIEventListener.Get(teamBlock2.gameObject).onClick += OnItemClick;
        UIEventListener.Get(teamBlock3.gameObject).onClick += OnItemClick;
        UIEventListener.Get(teamBlock4.gameObject).onClick += OnItemClick;
	}

    /// <summary>
    /// Runs each time the screen is shown; team slots and grid blocks are hidden and then reused in
    /// order, so blocks are never destroyed and only created when more are needed than exist.
    /// </summary>
    void OnEnable () {
        CleanGrid();
        teamBlock1.gameObject.SetActive(false);
        teamBlock2.gameObject.SetActive(false);
        teamBlock3.gameObject.SetActive(false);
        teamBlock4.gameObject.SetActive(false);
        int blockIndex = 0;
        for (int i = 0; i < Gamer.baobaos.Count; ++i) {
			
            BaoBaoInfo item = Gamer.baobaos[i] as BaoBaoInfo;
            // Pets without an upgrade config appear in neither the team slots nor the grid.
            if (Config.GetInstance().GetMonsterUpgradeConfig(item.charId) == null) {
                continue;
            }
            switch (item.teamIndex) {
            // If two pets share a teamIndex, the later one in Gamer.baobaos overwrites the slot.
            case 0:
                teamBlock1.baobaoInfo = item;
                teamBlock1.gameObject.SetActive(true);
                break;
            case 1:
                teamBlock2.baobaoInfo = item;
                teamBlock2.gameObject.SetActive(true);
                break;
            case 2:
                teamBlock3.baobaoInfo = item;
                teamBlock3.gameObject.SetActive(true);
                break;
            case 3:
                teamBlock4.baobaoInfo = item;
                teamBlock4.gameObject.SetActive(true);
                break;
            // Any teamIndex outside 0 to 3, such as -1, lands in the grid in Gamer.baobaos order.
            default:
                UIBaobaoBlock baobaoBlock = null;
                if (blockIndex >= baobaoBlocks.Count) {
                    GameObject go = Instantiate(baobaoBlock_pre) as GameObject;
                    go.transform.parent = grid.transform;
                    go.transform.localScale = Vector3.one;
                    baobaoBlock = go.GetComponent<UIBaobaoBlock>();
                    baobaoBlocks.Add(baobaoBlock);
                    // The listener is added only on creation, so reused blocks never collect
                    // duplicate handlers.
                    UIEventListener.Get(go).onClick += OnItemClick;
                } else {
                    baobaoBlock = baobaoBlocks[blockIndex] as UIBaobaoBlock;
                }
                blockIndex++;
                baobaoBlock.baobaoInfo = item;
                baobaoBlock.gameObject.SetActive(true);
                break;
            }
        }
		// Reposition applies whichever comparator the last sort click set, if any.
		grid.Reposition();
    }
	// Update is called once per frame
	void Update () {
	
	}

    void OnItemClick (GameObject go) {
        UIBaobaoBlock item = go.GetComponent<UIBaobaoBlock>();
        // Checked again, though OnEnable shows only pets that have an evolution config.
        if (Config.GetInstance().GetMonsterUpgradeConfig(item.baobaoInfo.charId) == null) {
            return;
        }
        MainUI.mainUI.ShowUpgadeUI(item.baobaoInfo);
    }

    public void CleanGrid() {
        // Hides every child of the grid, not just the blocks held in baobaoBlocks.
        foreach (Transform item in grid.transform) {
            item.gameObject.SetActive(false);
        }
    }
    public void SortUp() {
        grid.onCustomSort = ItemCompareUP;
        grid.Reposition();
    }
    public void SortDown() {
        grid.onCustomSort = ItemCompareDown;
        grid.Reposition();
    }

    /// <summary>
    /// Both comparators read the UIBaobaoBlock on each transform, so every grid child must carry
    /// one.
    /// </summary>
    int ItemCompareUP (Transform left, Transform right) {
        BaoBaoInfo leftInfo = left.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
        BaoBaoInfo rightInfo = right.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
        return Utils.SortUp(leftInfo,rightInfo);
    }

    int ItemCompareDown (Transform left, Transform right) {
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
