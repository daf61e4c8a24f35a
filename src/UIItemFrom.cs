/*
 * Lists the copies that drop a given item, sorted by drop odds, and lets the player enter an
 * unlocked one. ShowItemFrom builds one UIItemFromItem per copy under grid, masks copies beyond
 * the highest playable id and wires clicks only on the rest. OnItemClick stores the chosen copy on
 * MainUI, opens its battle-friend screen and destroys this panel.
 */
using UnityEngine;
using System.Collections;

public class UIItemFrom : MonoBehaviour {

    public UIGrid grid;


    public GameObject item_pre;

	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowItemFrom(int itemId) {
        System.Collections.ArrayList lst = Config.GetInstance().GetItemFromMapList(itemId);
        if (lst == null) {
            return;
        }
        
        // Highest playable copy id: 1001 when nothing is finished, else one past the finished id;
        // finished 1004 allows up to 1005.
        int finishedCopyId = Gamer.finishedCopyId;
        
        int maxCopyId = 0;
        if (finishedCopyId == 0) {
            maxCopyId = 1001;
        }
        else {
            maxCopyId = finishedCopyId + 1;
        }

        foreach (CopyInfo copyInfo in lst) {
            UIItemFromItem itemFrom = null;            
            GameObject go = GameObject.Instantiate(item_pre) as GameObject;
            go.transform.parent = grid.transform;
            go.transform.localScale = Vector3.one;
            itemFrom = go.GetComponent<UIItemFromItem>();
            itemFrom.SetNew(false);
            itemFrom.SetCopyConfig(copyInfo, itemId);
            // Locked copies get masked text and no click handler.
            if (copyInfo.id > maxCopyId) {
                itemFrom.SetReadable(false);
            }
            else {
                UIEventListener.Get(go).onClick += OnItemClick;
            }
        }
        // sort puts higher odds first; locked rows report 0 odds, so they sink to the end.
        grid.onCustomSort = sort;
        grid.Reposition();   
    }

    public void Close() {
        GameObject.Destroy(gameObject);        
    }

    /// <summary>
    /// 点击关卡进入关卡
    /// </summary>
    /// <param name="gameObject"></param>
    void OnItemClick(GameObject gameObject) {
        CopyInfo copyConfig = gameObject.GetComponent<UIItemFromItem>().GetCopyConfig();
        MainUI.selectCopyConfig = copyConfig;        
        MainUI.mainUI.ShowBattleFriend();
        Close();
    }    

    int sort(Transform left, Transform right) {
        int leftOdds = left.gameObject.GetComponent<UIItemFromItem>().GetOdds();
        int rightOdds = right.gameObject.GetComponent<UIItemFromItem>().GetOdds();

        if (leftOdds > rightOdds) {
            return -1;
        }
        else if (leftOdds < rightOdds) {
            return 1;
        }
        else {
            return 0;
        }
        
    } 
}
