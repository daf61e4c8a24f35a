/*
 * Lists real-money shop offers and starts a payment when one is bought. Start requests the list,
 * and the reply builds one RMBShopItem per entry in the grid. An entry is marked sold out when its
 * id appears in the reply's state list. Each buy button is wired to OnBuyBtnClick, which passes
 * the offer's amount and id to UCGameSdk.pay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRMBShop:UI
{
    public GameObject shopItem_pre;
    public UIGrid grid;
    private ShopItem selectedShopItem;
    public GameObject itemBlock_pre;
    public UIPanel effectPanel;

    private void Start()
    {
        WWWForm form = new WWWForm();
        Net.Send("GetRMBShhop", form, OnShopListResponse);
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
            if (mod == "RMBShopList")
            {
                var data = (Dictionary<string, System.Object>)jsonMap["d"];
                var jsonList2 = (List<System.Object>)data["list"];
                var jsonState = (List<System.Object>)data["state"];
                // Each entry is copied field by field; type, amount, everyDay and day are unboxed
                // straight to int, so the reply must carry them as ints, while rmb is parsed from
                // text.
                for (int i = 0; i < jsonList2.Count; i++)
                {
                    var jsonMap2 = (Dictionary<string, System.Object>)jsonList2[i];

                    RMBShopConfig config = new RMBShopConfig();
                    config.id = jsonMap2["id"].ToString();
                    config.id = jsonMap2["id"].ToString();
                    config.icon = jsonMap2["icon"].ToString();
                    config.title = jsonMap2["title"].ToString();
                    config.type = (int)jsonMap2["type"];
                    config.amount = (int)jsonMap2["amount"];
                    config.rmb = float.Parse(jsonMap2["rmb"].ToString());
                    config.everyDay = (int)jsonMap2["everyDay"];
                    config.day = (int)jsonMap2["day"];
                    config.desc = jsonMap2["desc"].ToString();

                    RMBShopItem item = (Instantiate(shopItem_pre) as GameObject).GetComponent<RMBShopItem>();
                    grid.AddChild(item.transform);
                    item.transform.localScale = Vector3.one;
                    item.SetShopConfig(config);
                    UIEventListener.Get(item.buyBtn.gameObject).onClick = OnBuyBtnClick;

                    // The state list holds the ids of offers that can no longer be bought;
                    // Contains compares the string id against the boxed entries.
                    if (jsonState.Contains(config.id))
                    {
                        item.ShowSoldOut(true);
                    }
                    else
                    {
                        item.ShowSoldOut(false);
                    }
                }
            }
        }
    }
    private void OnBuyBtnClick(GameObject go){
        // The handler is attached to the button, so the RMBShopItem is looked up on the button's
        // direct parent.
        RMBShopItem item = go.transform.parent.GetComponent<RMBShopItem>();
       RMBShopConfig config =  item.shopConfig;
       // The offer id is sent as a URL-escaped JSON object, along with the player's name and
       // level, and the amount comes from the config.
       UCGameSdk.pay(false, config.amount, UCConfig.serverid, UCGameSdk.getSid(), Gamer.name, ""+Gamer.level, WWW.EscapeURL("{\"id\":\"" + config.id + "\"}"), "http://pay.example:8080/Pay/PayBack");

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
