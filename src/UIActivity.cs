/*
 * Events page. Start fills the labels from the local clock and from Gamer: shop refresh text by
 * hour, the event text for the weekday, the monthly sign count, and the month-card block.
 * MonthCardClick either claims today's month-card reward from the server or, without a card,
 * fetches the paid shop list and starts an SDK payment for its first entry of type 3. Both
 * response handlers do nothing unless the code is 0. The Show methods forward button presses to
 * MainUI.mainUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIActivity : UI
{
    public GameObject giftUI;
    public UILabel libaoLabel;
    public UILabel signLabel;
    public UILabel giftLabel;
    public UILabel eventLabel;
    public UILabel shopLabel;
    public UILabel monthBtnLabel;
    public UILabel monthLabel;
	// Use this for initialization
	void Start () {
        DateTime now = DateTime.Now;
        //商店
        if (now.Hour >= 20 || now.Hour < 8)
        {
            shopLabel.text = "下次刷新时间08:00:00";
        }
        else
        {
            shopLabel.text = "下次刷新时间20:00:00";
        }

        //限时活动
        switch (now.DayOfWeek)
        {
            case DayOfWeek.Sunday:
                eventLabel.text = "星期天:大量金币";
                break;
            case DayOfWeek.Monday:
                eventLabel.text = "星期一:水属性宠物强化道具";
                break;
            case DayOfWeek.Tuesday:
                eventLabel.text = "星期二:火属性宠物强化道具";
                break;
            case DayOfWeek.Wednesday:
                eventLabel.text = "星期三:风属性宠物强化道具";
                break;
            case DayOfWeek.Thursday:
                eventLabel.text = "星期四:雷属性宠物强化道具";
                break;
            case DayOfWeek.Friday:
                eventLabel.text = "星期五:全属性宠物进阶道具";
                break;
            case DayOfWeek.Saturday:
                eventLabel.text = "星期六:全属性装备强化道具";
                break;
        }

        //本月签到
        signLabel.text = string.Format("本月已经签到{0}次", Gamer.signTime); 
        // The month card state came with the player (GetGamer).
        MonthCardResponse(null, 0);
	}

    /// <summary>
    /// Also the callback for the SignMonthCard request. The payload is never read, and the labels
    /// come only from the Gamer fields.
    /// </summary>
    void MonthCardResponse(object datas, int code)
    {
        if (code != 0)
            return;

        // Re-enables the collider on the label's parent widget, which is the button, before
        // deciding what to show.
        monthBtnLabel.parent.collider.enabled = true;
        if (Gamer.hasMonthCard)
        {
            if (Gamer.monthCardSignToday)
            {
                // Already claimed today: the button is hidden and the label shows the remaining
                // days.
                monthBtnLabel.parent.gameObject.SetActive(false);
                monthLabel.text = string.Format("今日已领取，剩余{0}次", Gamer.monthCardRemainDay);
            }
            else
            {
                monthBtnLabel.text = "领取";
                monthLabel.text = string.Format("今日可以领取{0}钻石", Gamer.monthCardReward);
            }
        }
        else
        {
            monthBtnLabel.text = "购买";
            monthLabel.text = "你还未购买月卡";
        }
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void MonthCardClick()
    {
        if (Gamer.hasMonthCard)
        {
            
            WWWForm form = new WWWForm();
            // Sent with an empty form, and the reply is routed back through MonthCardResponse.
            Net.Send("SignMonthCard", form, MonthCardResponse);
        }
        else
        {
            WWWForm form = new WWWForm();
            Net.Send("GetRMBShhop", form, OnShopListResponse);
        }
    }

    private void OnShopListResponse(object obj, int code)
    {
        if (code != 0)
            return;
        List<object> list = obj as List<object>;
        // Scans the response messages for the one whose "m" is "RMBShopList". Its "d" payload
        // holds the entry list.
        foreach (object o in list)
        {
            Dictionary<string, object> dic = o as Dictionary<string, object>;
            string m = dic["m"] as string;
            if (m == "RMBShopList")
            {
                List<object> datas = (dic["d"] as Dictionary<string, object>)["list"] as List<object>;
                List<object> state = (dic["d"] as Dictionary<string, object>)["state"] as List<object>;

                for (int i = 0; i < datas.Count; i++)
                {
                    Dictionary<string, object> data = datas[i] as Dictionary<string, object>;
                    RMBShopConfig shopConfig = new RMBShopConfig();
                    shopConfig.id = data["id"].ToString();
                    shopConfig.icon = data["icon"].ToString();
                    shopConfig.title = data["title"].ToString();
                    // These casts unbox directly, so "type", "amount", "everyDay" and "day" must
                    // arrive as boxed int values. Any other boxed numeric type throws
                    // InvalidCastException.
                    shopConfig.type = (int)data["type"];
                    shopConfig.amount = (int)data["amount"];
                    shopConfig.rmb = float.Parse(data["rmb"].ToString());
                    shopConfig.everyDay = (int)data["everyDay"];
                    shopConfig.day = (int)data["day"];
                    shopConfig.desc = data["desc"].ToString(); 
                    // Entries are checked in list order, and the first type 3 entry starts the
                    // payment. It passes the amount, server id, session id, player name and level,
                    // plus the entry id as URL-escaped JSON. The method then returns, so at most
                    // one payment starts per response.
                    if (shopConfig.type == 3)
                    {
                        UCGameSdk.pay(false, shopConfig.amount, UCConfig.serverid, UCGameSdk.getSid(), Gamer.name, Gamer.level.ToString(), WWW.EscapeURL("{\"id\":\"" + shopConfig.id + "\"}"), "http://server.example:8080/Pay/PayBack");
                        return;
                    }
                }
            }
        }
    }

    public void OpenGift()
    {
        giftUI.SetActive(true);
    }

    public void CloseGift()
    {
        giftUI.SetActive(false);
    }

    /// <summary>
    /// Fades instead of toggling active, so the object stays active during the exit.
    /// </summary>
    public override void EnterTransition()
    {
        GetComponent<TweenAlpha>().PlayForward();
    }

    public override void ExitTransition()
    {
        GetComponent<TweenAlpha>().PlayReverse();
    }

    public void ShowShop()
    {
        MainUI.mainUI.ShowShop(); 
    }

    public void ShowEventChrapterList()
    {
        MainUI.mainUI.ShowEventChrapterList();
    }

    public void ShowSign()
    {
        // Passing false makes the sign screen's back button return to this page.
        MainUI.mainUI.ShowSign(false);
    }
}
