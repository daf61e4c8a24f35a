using UnityEngine;

/// <summary>
/// Friend request row part: the agree and refuse buttons hand the row to their callbacks. They
/// are hidden when the list tab is left and shown again by a click on the row.
/// </summary>
public class FriendApplyItem : MonoBehaviour {
	public GameObject agreeBtn;
	public GameObject refuseBtn;
	public UIEventListener.VoidDelegate agreeCallBack;
	public UIEventListener.VoidDelegate refuseCallBack;

	void Start () {
		UIEventListener.Get(agreeBtn).onClick = OnAgreeClick;
		UIEventListener.Get(refuseBtn).onClick = OnRefuseClick;
	}

	void OnClick() {
		agreeBtn.SetActive(true);
		refuseBtn.SetActive(true);
	}

	void OnAgreeClick(GameObject go) {
		if (agreeCallBack != null)
			agreeCallBack(gameObject);
	}

	void OnRefuseClick(GameObject go) {
		if (refuseCallBack != null)
			refuseCallBack(gameObject);
	}

	public void HideDelBtn() {
		agreeBtn.SetActive(false);
		refuseBtn.SetActive(false);
	}
}
