/*
 * Fetches the friends available as battle helpers each time the screen is enabled and fills a grid
 * with one reusable row per friend. The server reply is a list of messages, and only those whose m
 * equals battleFriends are read. Each row gets a FriendInfo built from its entry. Clicking a row
 * stores that friend in MainUI.selectFriendInfo and switches to the battle ready screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBattleFriendList : UI {
    public UIGrid grid;
    public GameObject friendItem_pre;
    ArrayList friendItems = new ArrayList();
    CopyInfo copyConfig;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetCopyInfo (CopyInfo copyConfig) {
        this.copyConfig = copyConfig;
    }
	
	void OnEnable () {
		RequestFriendList();
	}

    void RequestFriendList() {
        WWWForm form = new WWWForm();
        Net.Send("BattleFriendList", form, OnResponse);
    }

    void OnResponse(object obj, int code) {
        // On a non-zero code the code is printed, and the rows from the previous list stay as they
        // were.
        if (code != 0) {
			print(code);
            return;
        }
        List<object> list = obj as List<object>;
        foreach (object item in list) {
            Dictionary<string,object> dict = item as Dictionary<string, object>;
            string m = dict["m"] as string;
            if (m == "battleFriends") {
                List<object> friendList = (dict["d"] as Dictionary<string, object>)["list"] as List<object>;
                for (int i = 0; i < friendList.Count; i++) {
                    Dictionary<string, object> data = friendList[i] as Dictionary<string, object>;
                    BattleFriendSelectItem friendItem = null;
                    // Rows are reused by position. New rows get their click listener only once,
                    // when they are created.
                    if (i < friendItems.Count) {
                        friendItem = friendItems[i] as BattleFriendSelectItem;
                        friendItem.gameObject.SetActive(true);
                    } else {
                        GameObject go = Instantiate (friendItem_pre) as GameObject;
						go.transform.parent = grid.transform;
                        go.transform.localScale = Vector3.one;
                        UIEventListener.Get(go).onClick += OnItemClick;
                        friendItem = go.GetComponent<BattleFriendSelectItem>();
                        friendItems.Add(friendItem);
                    } 
                    FriendInfo friendInfo = new FriendInfo();
                    // baobaoId is parsed from its text form, while the other numeric fields are
                    // cast directly and so must arrive as boxed ints.
                    friendInfo.baobaoId = int.Parse(data["baobaoId"].ToString());
                    // The same level field fills both baobaoLevel and level.
                    friendInfo.baobaoLevel = (int)data["level"];
                    friendInfo.name = data["name"].ToString();
                    friendInfo.id = data["id"].ToString();
                    friendInfo.level = (int)data["level"];
                    friendInfo.update = (int)data["update"];
                    friendItem.SetInfo(friendInfo);
                    // Each row's object is named after the friend id.
                    friendItem.name = "friend" + friendInfo.id;
                }
                // Rows left over from a longer earlier list are hidden.
                for (int i = friendList.Count; i < friendItems.Count; i++) {
                    (friendItems[i] as BattleFriendSelectItem).gameObject.SetActive(false);
                }
                grid.Reposition();
            }
        }
    }

    void OnItemClick(GameObject go) {
        BattleFriendSelectItem item = go.GetComponent<BattleFriendSelectItem>();
        MainUI.selectFriendInfo = item.GetFriendInfo();
        // MainUI is found by the object name "UI Root" on every click.
        GameObject.Find("UI Root").GetComponent<MainUI>().ShowBattleReady();
    }

    public override void EnterTransition() {
        GetComponent<TweenAlpha>().PlayForward();
    }

    public override void ExitTransition() {
        GetComponent<TweenAlpha>().PlayReverse();
    }
}
