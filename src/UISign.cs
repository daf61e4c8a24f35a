/*
 * Sign-in calendar: Start requests sign info, and the reply fills the grid with one UISignGridItem
 * per reward day. It also shows how many days the player has signed this month and writes the
 * month's date range. The signed count comes from Gamer.signTime and is treated as zero when the
 * server's month differs from Gamer.signMonth.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISign : UI
{
    public UILabel signDayLabel;
    public UILabel dateLabel;
    public UIGrid grid;
    public bool showSignEffect;
    public GameObject signGridItem_pre;
    private void Start()
    {
        WWWForm form = new WWWForm();
         Net.Send("GetSignInfo", form,OnResponse);
    }

    private void OnResponse(System.Object obj, int code)
    {
        var jsonList = (List<System.Object>)obj;
        foreach (System.Object s in jsonList)
        {
            var jsonMap = (Dictionary<string, System.Object>)s;
            string mod = jsonMap["m"] as string;
            if (mod == "signList")
            {
                var data = (Dictionary<string, System.Object>)jsonMap["d"];
                int month = (int)data["month"];
                //月份变化 从新计算
                int signDay = Gamer.signTime;
                // Example: with Gamer.signMonth at 3 and a server month of 4, the count is 0, so
                // every day shows as unsigned.
                if (month != Gamer.signMonth)
                {
                    signDay = 0;
                }
                signDayLabel.text = signDay.ToString();
                var jsonList2 = (List<System.Object>)data["list"];
                for (int i = 0; i < jsonList2.Count; i++)
                {
                    var jsonMap2 = (Dictionary<string, System.Object>)jsonList2[i];
                    UISignGridItem item = (Instantiate(signGridItem_pre) as GameObject).GetComponent<UISignGridItem>();
                    grid.AddChild(item.transform);
                    item.transform.localScale = Vector3.one;
                    SignConfig signConfig = new SignConfig();
                    signConfig.count = (int)jsonMap2["count"];
                    signConfig.day = (int)jsonMap2["day"];
                    signConfig.itemId = jsonMap2["itemId"].ToString();
                    item.SetSignConfig(signConfig);
                    // Days past the signed count hide their mark; earlier days keep the mark state
                    // set on the prefab.
                    if (signDay < signConfig.day)
                    {
                        item.signSprite.gameObject.SetActive(false);
                    }
                    // Only the current sign day, and only when showSignEffect is set, replays the
                    // fade and scale on the mark; both tweens are reset first so they run from the
                    // start each time.
                    if (signDay == signConfig.day)
                    {
                        if (showSignEffect)
                        {
                            item.signSprite.gameObject.SetActive(true);
                            item.signSprite.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                            item.signSprite.gameObject.GetComponent<TweenAlpha>().PlayForward();
                            item.signSprite.gameObject.GetComponent<TweenScale>().ResetToBeginning();
                            item.signSprite.gameObject.GetComponent<TweenScale>().PlayForward();
                        }
                    }

                }
                // Children are added inside the loop, so the grid is laid out once after all of
                // them are in.
                grid.Reposition();
                System.DateTime now = System.DateTime.Now;
                // The year comes from the local clock and the month from the server: month 2 in a
                // leap year gives "2/1 - 2/29".
                int days = System.DateTime.DaysInMonth(now.Year, month);
                dateLabel.text = month + "/1 - " + month + "/" + days;
            }
        }
    }

    void Update()
    {
    }
}
