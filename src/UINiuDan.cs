/*
 * Runs a lucky-draw screen with four buttons, each sending an "ImLucky" request with a type from 1
 * to 4. The reply is shown as either one reward block or a row of reward blocks. Types 1 and 3
 * allow one first draw per day, tracked as a whole-day count since the epoch in
 * Gamer.lastFriendlyNiudanDay and Gamer.lastNiudanDay. Start uses those counts to pick the cost
 * labels, and the type-specific handlers update them before handing off to the shared reply
 * handler. A TweenPosition on subUI slides between the two draw pages, driven by the buttons or by
 * horizontal swipes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UINiuDan:UI
{
    public GameObject subUI;
    /// <summary>
    /// First TweenPosition on subUI, set in Start, which slides between the two draw pages; the
    /// second component on the same object is used for the enter and exit transitions.
    /// </summary>
    private TweenPosition uiTp;
    public NiuDanEffect effect;
    public GameObject rewardPanel;
    public UIItemBlock baobaoBlock;
    public UIItemBlock[] baobaoBlocks;
    public UILabel friendlyLabel;
    public UILabel type3CastLabel;
    public UILabel type3OnSaleLabel;
    public UILabel type1CastLabel;

    /// <summary>
    /// 金宝藏向下滑动
    /// </summary>
    public void ToVIP()
    {
        uiTp.PlayReverse();
    }
    /// <summary>
    /// 遗迹线索向左滑动
    /// </summary>
    public void ToBase()
    {
        uiTp.PlayForward();
    }
    private void Start()
    {
        // Index 0 is the page slider and EnterTransition and ExitTransition use index 1, so the
        // order of the components on subUI matters.
        uiTp = subUI.GetComponents<TweenPosition>()[0];

        friendlyLabel.text = "拥有友情值:"+Gamer.friendly.ToString();

        // Local-time days since the epoch, truncated: 19000.9 days gives 19000, so the count goes
        // up at local midnight.
        TimeSpan sinceEpoch = DateTime.Now - DateTime.Parse("1970-1-1");
        int elapsedDays = (int)sinceEpoch.TotalDays;

        // A stored day lower than today means the type 3 draw has not been used today, so the
        // lower cost text and the sale mark show.
        if (elapsedDays > Gamer.lastNiudanDay)
        {   //今天未使用铃铛
            type3CastLabel.text = "120";
            type3OnSaleLabel.gameObject.SetActive(true);
        }
        else {
            type3CastLabel.text = "180";
        }

        if (elapsedDays > Gamer.lastFriendlyNiudanDay)
        {
            type1CastLabel.text = "每日首次免费";
        }
        else
        {
            type1CastLabel.text = "消耗友情值200";
        }
        // Removed again in OnDestroy so the static event holds no handler of a destroyed screen.
        FingerGestures.OnFingerSwipe += OnFingerSwipe;
    }
    void OnDestroy()
    {
        FingerGestures.OnFingerSwipe -= OnFingerSwipe;
    }
    private void Update()
    {
    }

    public void base1()
    {
        niu(1);
    }
    /// <summary>
    ///遗迹线索10连击
    /// </summary>
    public void base10()
    {
        niu(2);
    }

    /// <summary>
    ///金宝藏单击
    /// </summary>
    public void vip1()
    {
        niu(3);
    }

    /// <summary>
    /// 遗迹线索下的金宝藏10连击
    /// </summary>
    public void vip10()
    {
        niu(4);
    }
    /// <summary>
    /// Types 1 and 3 get handlers that also record today's use; types 2 and 4 go straight to the
    /// shared handler.
    /// </summary>
    private void niu(int type)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", type);
        if (type == 1)
        {
            Net.Send("ImLucky", form, OnResponse1);
        }else if (type == 3)
        {
            Net.Send("ImLucky", form, OnResponse3);
        }
        else
        {
            Net.Send("ImLucky", form, OnResponse);
        }
    }

    private void OnResponse1(System.Object jsonObject, int code)
    {
        // On failure nothing is recorded, so the daily first draw stays available.
        if (code != 0)
        {
            return;
        }
        TimeSpan sinceEpoch = DateTime.Now - DateTime.Parse("1970-1-1");
        int elapsedDays = (int)sinceEpoch.TotalDays;
        Gamer.lastFriendlyNiudanDay = elapsedDays;
        type1CastLabel.text = "消耗友情值200";
        OnResponse(jsonObject,code);
    }

    private void OnResponse3(System.Object jsonObject, int code) {
        if (code != 0)
        {
            return;
        }
        TimeSpan sinceEpoch = DateTime.Now - DateTime.Parse("1970-1-1");
        int elapsedDays = (int)sinceEpoch.TotalDays;
        Gamer.lastNiudanDay = elapsedDays;
        type3CastLabel.text = "180";
        type3OnSaleLabel.gameObject.SetActive(false);
        OnResponse(jsonObject, code);
    }

    private void OnResponse(System.Object jsonObject, int code)
    {
        if (code != 0)
        {
            return;
        }
        // Re-reads Gamer.friendly rather than a value taken from the reply.
        friendlyLabel.text = "拥有友情值:" + Gamer.friendly.ToString();
        effect.gameObject.SetActive(true);
        effect.Play();
        rewardPanel.GetComponent<TweenAlpha>().ResetToBeginning();
        rewardPanel.GetComponent<TweenAlpha>().PlayForward();
        // Every reward block is hidden first, so a single draw never leaves slots from an earlier
        // multi-draw on screen.
        foreach (var block in baobaoBlocks)
        {
            block.gameObject.SetActive(false);

        }
        baobaoBlock.gameObject.SetActive(false);
        var jsonList = (List<System.Object>)jsonObject;
        foreach (System.Object s in jsonList)
        {
            var jsonMap = (Dictionary<string, System.Object>)s;
            string mod = jsonMap["m"] as string;
            if (mod == "lucky")
            {
                var data = (Dictionary<string, System.Object>)jsonMap["d"];
                var itemIds = (List<System.Object>)data["list"];
                // One id fills the single large block; otherwise the ids fill baobaoBlocks by
                // index, so the list needs at least baobaoBlocks.Length entries.
                if (itemIds.Count == 1)
                {     //抽宝宝
                    baobaoBlock.itemConfig = Config.GetInstance().GetItemConfig(int.Parse(itemIds[0].ToString()), 1);
                    baobaoBlock.gameObject.SetActive(true);
                }
                else
                {
                    for (int i = 0; i < baobaoBlocks.Length; i++)
                    {
                        int itemId = int.Parse(itemIds[i].ToString());
                        UIItemBlock block = baobaoBlocks[i];
                        block.gameObject.SetActive(true);
                        block.itemConfig = Config.GetInstance().GetItemConfig(itemId, 1);
                    }
                }
            }
        }
    }

    private void OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        switch (direction)
        {
            // A left swipe does what ToVIP does, and a right swipe does what ToBase does.
            case FingerGestures.SwipeDirection.Left:
                uiTp.PlayReverse();
                break;
            case FingerGestures.SwipeDirection.Right:
                uiTp.PlayForward();
                break;
        }
    }

    public override void EnterTransition()
    {
        subUI.GetComponents<TweenPosition>()[1].PlayForward();
    }

    public override void ExitTransition()
    {
        subUI.GetComponents<TweenPosition>()[1].PlayReverse();
    }
}
