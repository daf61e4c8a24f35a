/*
 * Bag screen. Start creates one UIItemSellBlock per unlocked slot (Gamer.bagCount) under the grid,
 * binds slots to Gamer.bag by index, refreshes, and sorts ascending. RefreshBag rebinds every slot
 * and clears selections. OpenLock asks the server to unlock slots, and the response adds blocks
 * for the new ones. Sell sends the selected slot indexes, and Update totals their sell prices
 * every frame.
 */
using UnityEngine;
using System.Collections;

public class UIBag : UI
{
    public GameObject itemBlock_pre;
    public UIGrid bagGrid;
    public GameObject openLockUI;
    public UILabel sellLabel;
    public UILabel bagCountLabel;
    /// <summary>
    /// Kept in slot order: element i is slot i and matches Gamer.bag[i], even after sorting changes
    /// the order shown in the grid.
    /// </summary>
    ArrayList itemBlocks = new ArrayList();


    #region 背包
    // Use this for initialization
    void Start()
    {
        // These are the sort callbacks declared on UI, pointed at this bag's two sort orders.
        onSortDownClick = SortDown;
        onSortUpClick = SortUp;
       int count = Gamer.bagCount;
       for (int i = 0; i < count; i++)
       {
           GameObject go = Instantiate(itemBlock_pre) as GameObject;
           UIItemSellBlock itemBlock = go.GetComponent<UIItemSellBlock>();
           itemBlock.block.collider.enabled = false;
           itemBlock.transform.parent = bagGrid.transform;
           itemBlock.transform.localScale = Vector3.one;
           itemBlocks.Add(itemBlock);
           itemBlock.index = i;
           if (i < Gamer.bag.Count)
           {
               itemBlock.itemConfig = Gamer.bag[i] as ItemConfig;
           }

       }
        openLockUI.SetActive(false);
       RefreshBag();
       SortUp();
    }

    /// <summary>
    /// The first OnEnable runs before Start, while itemBlocks is still empty, so RefreshBag's guard
    /// makes that call do nothing.
    /// </summary>
    void OnEnable()
    {
        RefreshBag();
    }

    private void RefreshBag()
    {
        if (itemBlocks.Count == 0)
            return;
        // Requires itemBlocks to hold at least Gamer.bagCount blocks; if bagCount has grown past
        // that, itemBlocks[i] throws.
        int count = Gamer.bagCount;
        for (int i = 0; i < count; i++)
        {
            UIItemSellBlock itemBlock = itemBlocks[i] as UIItemSellBlock;
            itemBlock.index = i;

            if (i < Gamer.bag.Count)
            {
                itemBlock.itemConfig = Gamer.bag[i] as ItemConfig;
            }
            else
            {
                // Slots past the number of items get a null config and show as empty.
                itemBlock.itemConfig = null;
            }
            itemBlock.select = false;
        }
        // Example: 12 items in 20 unlocked slots gives "12/20".
        bagCountLabel.text = Gamer.bag.Count + "/" + Gamer.bagCount;
        bagGrid.Reposition();
    }

    public void OpenLockUI()
    {
        foreach (UIItemSellBlock itemBlock in itemBlocks)
        {
            // Slot input is blocked while the unlock dialog is open, and CloseLockUI turns it back
            // on.
            itemBlock.collider.enabled = false;
        }
        openLockUI.SetActive(true);
    }

    public void OpenLock()
    {
        WWWForm form = new WWWForm();
        Net.Send("OpenBag", form, OpenLockResponse);

    }

    private void OpenLockResponse(object data, int code)
    {
        if (code == 0)
        {
            int count = Gamer.bagCount;
            // Adds blocks only for the slots past the current list. With 20 blocks and
            // Gamer.bagCount now 25, slots 20 to 24 are created.
            for (int i = itemBlocks.Count; i < count; i++)
            {
                GameObject go = Instantiate(itemBlock_pre) as GameObject;
                UIItemSellBlock itemBlock = go.GetComponent<UIItemSellBlock>();
                itemBlock.block.collider.enabled = false;
                itemBlock.transform.parent = bagGrid.transform;
                itemBlock.transform.localScale = Vector3.one;
                itemBlocks.Add(itemBlock);
                itemBlock.index = i;
                itemBlock.select = false;
            }
            bagGrid.GetComponent<UIGrid>().Reposition();
        }
        // Runs whatever the result code, so the dialog always closes and the slots are rebound.
        CloseLockUI();
        RefreshBag();
    }

    public void CloseLockUI()
    {
        openLockUI.SetActive(false);
        foreach (UIItemSellBlock itemBlock in itemBlocks)
        {
            itemBlock.collider.enabled = true;
        }
    }

    /// <summary>
    /// 出售道具
    /// </summary>
    public void Sell()
    {
        WWWForm form = new WWWForm();
        string index = string.Empty;
        foreach (UIItemSellBlock itemBlock in itemBlocks)
        {
            if (itemBlock.select == true)
            {
                if (index == string.Empty)
                {
                    // Builds a comma-separated list of selected slot indexes, for example "2,5,7".
                    // With nothing selected, an empty string is sent.
                    index += itemBlock.index;
                }
                else
                {
                    index = index + "," + itemBlock.index;
                }
            }
        }

        form.AddField("indexs", index);
        Net.Send("SellItem", form, OnSellResponse);
    }

    private void OnSellResponse(object data, int code)
    {
        if (code == 0)
        {
            // Only a successful sale refreshes. RefreshBag rebinds from Gamer.bag and clears all
            // selections.
            RefreshBag();
        }
    }
    #endregion

    #region 排序
    public void SortUp()
    {
        bagGrid.onCustomSort = ItemCompareUP;
        bagGrid.Reposition();
    }

    public void SortDown()
    {
        bagGrid.onCustomSort = ItemCompareDown;
        bagGrid.Reposition();
    }

    /// <summary>
    /// Empty slots pass a null config, so Utils.SortUp and Utils.SortDown receive null operands
    /// whenever the bag has free slots.
    /// </summary>
    int ItemCompareUP(Transform left, Transform right)
    {
        ItemConfig litem = left.gameObject.GetComponent<UIItemSellBlock>().itemConfig;
        ItemConfig ritem = right.gameObject.GetComponent<UIItemSellBlock>().itemConfig;
        return Utils.SortUp(litem, ritem);
    }

    int ItemCompareDown(Transform left, Transform right)
    {
        ItemConfig litem = left.gameObject.GetComponent<UIItemSellBlock>().itemConfig;
        ItemConfig ritem = right.gameObject.GetComponent<UIItemSellBlock>().itemConfig;
        return Utils.SortDown(litem, ritem);
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame from the selection flags. A selected block must have a non-null
        // itemConfig, or reading sell throws.
        int sell = 0;
        foreach (UIItemSellBlock itemBlock in itemBlocks)
        {
            if (itemBlock.select == true)
            {
                sell += itemBlock.itemConfig.sell;
            }
        }
        sellLabel.text = sell.ToString();
    }

    public override void EnterTransition()
    {
        GetComponent<TweenAlpha>().PlayForward();
    }

    public override void ExitTransition()
    {
        GetComponent<TweenAlpha>().PlayReverse();
    }
}
