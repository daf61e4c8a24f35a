/*
 * Item menu whose five buttons open MainUI screens, with a badge counting the mix recipes the bag
 * can currently make. Start wires the buttons, then calls Refresh. EnterTransition and
 * ExitTransition play the button tweens forward or back, and the exit hides the menu after one
 * second.
 */
using UnityEngine;
using System.Collections;

public class UIItemMenu : UI {

	public GameObject btn1;
    public GameObject btn2;
    public GameObject btn3;
    public GameObject btn4;
    public GameObject btn5;    

    public UILabel mixCountLabel;
	void Start () {
        btn1.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ToMixList));        
        btn2.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ToLevelUp));
        btn3.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ToUpgradeList));
        btn4.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ToChangeItem));
        btn5.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ToSell));
        Refresh();
	}
	
	// Update is called once per frame
	void Update () {		
	}

    /// <summary>
    /// Counts bag items per id, then for each recipe skips results above the star cap of the
    /// current chapter and counts those whose five ingredient amounts are all held.
    /// </summary>
    public void Refresh() {
        
        // Maps item id to the number of copies in the bag.
        Hashtable itemCount = new Hashtable();

        foreach (ItemConfig item in Gamer.bag) {
            if (!itemCount.ContainsKey(item.id)) {
                itemCount.Add(item.id, 1);
            }
            else {
                itemCount[item.id] = ((int)itemCount[item.id]) + 1;
            }
        }

        // Chapter of the furthest finished copy; 1001 when no copy info is found.
        int chapter = 0;
        CopyInfo maxCopyConfig = Config.GetInstance().GetCopyInfo(Gamer.finishedCopyId);
        if (maxCopyConfig == null) {
            chapter = 1001;
        }
        else {
            chapter = maxCopyConfig.chrapterId;
        }

        int mixCount = 0;
        System.Collections.ArrayList lst = Config.GetInstance().GetMixConfigs();
        for(int i = 0; i < lst.Count; ++i){
            MixConfig config = lst[i] as MixConfig;            
            
            ItemConfig itemConfig = Config.GetInstance().GetItemConfig(config.id, 1);            
            
            // Star cap by chapter: up to 1001 allows 1 star, 1002 allows 2, up to 1006 allows 3,
            // up to 1010 allows 4, beyond that any. Chapter 1005 with a 4-star result is skipped
            // by the third test.
            if(chapter <= 1001 && itemConfig.star >= 2){
                continue;
            }
            if(chapter <= 1002 && itemConfig.star >= 3){
                continue;
            }
            if(chapter <= 1006 && itemConfig.star >= 4){
                continue;
            }
            if(chapter <= 1010 && itemConfig.star >= 5){
                continue;
            }

            // A Hashtable indexer yields null for a missing key, so an ingredient not in the bag
            // counts as 0.
            int count1 = itemCount[config.item1] == null ? 0 : (int)itemCount[config.item1];
            int count2 = itemCount[config.item2] == null ? 0 : (int)itemCount[config.item2];
            int count3 = itemCount[config.item3] == null ? 0 : (int)itemCount[config.item3];
            int count4 = itemCount[config.item4] == null ? 0 : (int)itemCount[config.item4];
            int count5 = itemCount[config.item5] == null ? 0 : (int)itemCount[config.item5];

            if (count1 >= config.num1 && count2 >= config.num2 && count3 >= config.num3 && count4 >= config.num4 && count5 >= config.num5) {
                mixCount++;
            }
        }

        if (mixCount > 0) {
            mixCountLabel.text = mixCount.ToString();
            mixCountLabel.gameObject.SetActive(true);
        }
        else {
            mixCountLabel.gameObject.SetActive(false);
        }
    }

	public override void EnterTransition(){	
		btn1.GetComponent<TweenPosition>().PlayForward();
        btn2.GetComponent<TweenPosition>().PlayForward();
        btn3.GetComponent<TweenPosition>().PlayForward();
        btn4.GetComponent<TweenPosition>().PlayForward();
        btn5.GetComponent<TweenPosition>().PlayForward();
	}
	
	public override void ExitTransition(){
		btn1.GetComponent<TweenPosition>().PlayReverse();
        btn2.GetComponent<TweenPosition>().PlayReverse();
        btn3.GetComponent<TweenPosition>().PlayReverse();
        btn4.GetComponent<TweenPosition>().PlayReverse();
        btn5.GetComponent<TweenPosition>().PlayReverse();
		// The delay lets the reverse tweens play before the menu is deactivated.
		Invoke("Hide", 1f);
	}
	
	void Hide(){
		gameObject.SetActive(false);
	}
}
