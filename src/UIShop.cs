/*
 * Item shop that lists goods, sells them and animates a bought item flying out of its slot. Start
 * requests the list, and the reply builds one ShopItem per entry, sets its price type and sold-out
 * mark, and wires its buy button. Buying sends BuyItem and stores the clicked ShopItem in
 * selectedShopItem. The reply then refreshes every slot's sold-out mark from a new state list and
 * spawns the flying copy for that stored item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIShop : UI
{
    public GameObject shopItem_pre;
    public UIGrid grid;

    /// <summary>
    /// Set by OnBuyBtnClick and read by OnBuyResponse, so it holds the latest click at the time a
    /// reply arrives.
    /// </summary>
    private ShopItem selectedShopItem;
    public GameObject itemBlock_pre;
    public UIPanel effectPanel;
    private void Start()
    {
        WWWForm form = new WWWForm();
        Net.Send("GetShopList", form, OnShopListResponse);
    }

    private void OnShopListResponse(System.Object obj, int code)
    {
        if (code != 0)
        {
            return;
        }

        var jsonList = (List<System.Object>)obj;
        foreach (System.Object s in jsonList)
        {
            var jsonMap = (Dictionary<string, System.Object>)s;
            string mod = jsonMap["m"] as string;
            if (mod == "ShopList")
            {
                var data = (Dictionary<string, System.Object>)jsonMap["d"];
                var jsonList2 = (List<System.Object>)data["list"];
                var jsonState = (List<System.Object>)data["states"];
                for (int i = 0; i < jsonList2.Count; i++)
                {
                    var jsonMap2 = (Dictionary<string, System.Object>)jsonList2[i];

                    ShopConfig config = new ShopConfig();

                    // Only the first entry is priced in money (sellType 0); every other entry uses
                    // the rmb price with sellType 1.
                    if (i == 0)
                    {
                        config.sellType = 0;
                        config.sell = (int)jsonMap2["money"];
                    }
                    else {
                        config.sellType = 1;
                        config.sell = (int)jsonMap2["rmb"];
                    }
                    config.itemId = int.Parse(jsonMap2["itemId"].ToString());

                    ShopItem item = (Instantiate(shopItem_pre) as GameObject).GetComponent<ShopItem>();
                    grid.AddChild(item.transform);
                    item.transform.localScale = Vector3.one;
                    item.SetShopConfig(config);
                    UIEventListener.Get(item.buyBtn.gameObject).onClick = OnBuyBtnClick;

                    // The state list is offset by one: entry i reads states[i + 1], so three goods
                    // need four state values. A state of zero means the item is on sale.
                    if (((int)jsonState[i + 1]) == 0)//上架
                    {
                        item.ShowSoldOut(false);
                    }
                    else {
                        item.ShowSoldOut(true);
                    }
                }
            }
        }
    }
    private void OnBuyBtnClick(GameObject go)
    {
        // The buy button's direct parent carries the ShopItem.
        selectedShopItem = go.transform.parent.GetComponent<ShopItem>();
        ItemConfig config = selectedShopItem.itemConfig;
        WWWForm form = new WWWForm();
        form.AddField("itemId",config.id);
        Net.Send("BuyItem", form, OnBuyResponse);
    }
    private void OnBuyResponse(System.Object obj, int code)
    {
        if (code != 0)
        {
            return;
        }

        var jsonList = (List<System.Object>)obj;
        foreach (System.Object s in jsonList)
        {
            var jsonMap = (Dictionary<string, System.Object>)s;
            string mod = jsonMap["m"] as string;
            if (mod == "ShopList")
            {
                var data = (Dictionary<string, System.Object>)jsonMap["d"];
                var jsonState = (List<System.Object>)data["states"];
                // Grid children are matched to states by position, with the same offset of one as
                // in the list reply, so the grid order must match the server's list order.
                BetterList<Transform> childs = grid.GetChildList();
                for (int i = 0; i < childs.size; i++)
                {
                    ShopItem item = childs[i].GetComponent<ShopItem>();
                    int state = (int)jsonState[i + 1];
                    if (state == 0)//上架
                    {
                        item.ShowSoldOut(false);
                        // Assigning onClick replaces the delegate, so repeated refreshes do not
                        // stack handlers.
                        UIEventListener.Get(item.buyBtn.gameObject).onClick = OnBuyBtnClick;
                    }
                    else
                    {
                        item.ShowSoldOut(true);
                    }
                }
            }
        }
        ItemConfig config = selectedShopItem.itemConfig;

        UIItemBlock block = ((GameObject)GameObject.Instantiate(itemBlock_pre)).GetComponent<UIItemBlock>();
        block.itemConfig = config;
        // The slot's item-block position is taken from the item's local space to world space and
        // then into this screen's local space, giving the start point of the flight.
        Vector3 pos =transform. InverseTransformPoint(selectedShopItem.transform.TransformPoint(selectedShopItem.itemBlock.transform.localPosition));
        block.transform.parent = effectPanel.transform;
        block.transform.localPosition = pos;
        block.transform.localScale = Vector3.one;
        TweenPosition tw = block.GetComponent<TweenPosition>();
        // Sets the tween's start to the spawn point; its end stays as set on the prefab.
        tw.from = block.transform.localPosition;
        tw.PlayForward();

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
