/*
 * Popup inside the battle reward screen that offers to befriend MainUI.selectFriendInfo. AddFriend
 * sends the request with no callback, records the id in Gamer.applys, and closes. Closing notifies
 * the parent UIBattleReward and deactivates the popup.
 */
using UnityEngine;

public class UIAddFriends : MonoBehaviour
{
    public BattleFriendSelectItem friendItem;

	// Use this for initialization
	void Start () {
        friendItem.SetInfo(MainUI.selectFriendInfo);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddFriend()
    {
        WWWForm form = new WWWForm();
        form.AddField("gamerId", MainUI.selectFriendInfo.id);
        Net.Send("FriendAdd", form, null);
        // Recorded right away and not on a server reply, because the request has no callback.
        Gamer.applys.Add(MainUI.selectFriendInfo.id);
        Close();
    }

    public void Cancel()
    {
        Close();
    }

    public void Close()
    {
        // Requires a UIBattleReward on this object or an ancestor; otherwise the call is made on
        // null and throws.
        GetComponentInParent<UIBattleReward>().OnAddFriendClose();
        gameObject.SetActive(false);
    }
}
