/*
 * Battle top bar that counts dropped items into three chest tiers and shows the rounds left.
 * DROP_ITEM adds the item to BattleInfo.battleReward and raises a tier count. ROUND_CHANGE redraws
 * the two-digit round counter. RefreshBoxNum must be called to show the counts on the chest icons.
 */
using UnityEngine;

public class UITop : MonoBehaviour
{
    public UISprite box1Sign;
    public UISprite box2Sign;
    public UISprite box3Sign;
    public UISprite[] roundSprite;
    /// <summary>
    /// Drop counts per tier, accumulated from Start onward; only RefreshBoxNum puts them on screen.
    /// </summary>
    private int box1, box2, box3;
    void Start()
    {
        EventDispather.AddEventListener(EventName.DROP_ITEM,OnDropItem);
        EventDispather.AddEventListener(EventName.ROUND_CHANGE, OnRoundChange);
    }

    void OnDestroy()
    {
        EventDispather.RemoveEventListener(EventName.DROP_ITEM, OnDropItem);
        EventDispather.RemoveEventListener(EventName.ROUND_CHANGE, OnRoundChange);
    }
    
    void Update()
    {
    }

    void OnDropItem(GameEvent e){
        // The item id is read from index 1 of the event's object array.
        object[] data = e.data as object[];
        int itemId = (int)data[1];
        BattleInfo.battleReward.items.Add(itemId);
        ItemConfig config = Config.GetInstance().GetItemConfig(itemId,1);
        // Star 5 and above goes to tier 3, star 3–4 to tier 2, and below 3 to tier 1.
        if (config.star>=5)
        {
            box3 += 1;
        }
        else if (config.star >= 3)
        {
            box2 += 1;
        }
        else
        {
            box1 += 1;
        }
    }
    public void RefreshBoxNum() {
        // A tier with no drops keeps its icon as it was.
        if (box1 > 0)
        {
            box1Sign.color = Color.white;
            box1Sign.GetComponentInChildren<UILabel>().text = "X" + box1;
        }
        if (box2 > 0)
        {
            box2Sign.color = Color.white;
            box2Sign.GetComponentInChildren<UILabel>().text = "X" + box2;
        }
        if (box3 > 0)
        {
            box3Sign.color = Color.white;
            box3Sign.GetComponentInChildren<UILabel>().text = "X" + box3;
        }
    }
    void OnRoundChange(GameEvent e){
        object[] data = e.data as object[];
        int currRound = (int)data[0];
        int allRound = (int)data[1];
        // Rounds left are shown as two digit sprites: 20 total at round 7 gives 13, shown as "1"
        // and "3"; a value over 99 puts more than one digit in the first sprite name.
        roundSprite[0].spriteName = "" + (allRound - currRound) / 10;
        roundSprite[1].spriteName = "" + (allRound - currRound) % 10;
        // Three or fewer rounds left enables the blinking alpha tween; otherwise the tween is
        // disabled and alpha is set back to 1 so the digits do not stay half faded.
        if (allRound - currRound <= 3)
        {
            roundSprite[0].GetComponent<TweenAlpha>().enabled=true;
            roundSprite[1].GetComponent<TweenAlpha>().enabled=true;
        }
        else {
            roundSprite[0].GetComponent<TweenAlpha>().enabled=false;
            roundSprite[1].GetComponent<TweenAlpha>().enabled=false;
            roundSprite[0].alpha = 1;
            roundSprite[1].alpha = 1;
        }
    }
}
