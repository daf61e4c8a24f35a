using UnityEngine;

/// <summary>
/// A friend or helper row: name, level and the friend's lead pet.
/// </summary>
public class BattleFriendSelectItem : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UIBaobaoBlock baobaoBlock;
	private FriendInfo friendInfo;

	public void SetInfo(FriendInfo info) {
		friendInfo = info;
		if (info == null)
			return;
		nameLabel.text = info.name;
		levelLabel.text = "Lv " + info.level;
		baobaoBlock.baobaoInfo = new BaoBaoInfo(-1, info.baobaoId, info.baobaoLevel);
	}

	public FriendInfo GetFriendInfo() {
		return friendInfo;
	}
}
