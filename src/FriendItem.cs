using UnityEngine;

/// <summary>
/// Friend row part: a click on the row shows or hides its delete button, which hands the row
/// to delCallBack.
/// </summary>
public class FriendItem : MonoBehaviour {
	public GameObject delBtn;
	public UIEventListener.VoidDelegate delCallBack;

	void Start () {
		UIEventListener.Get(delBtn).onClick = OnDelClick;
		HideDelBtn();
	}

	void OnClick() {
		delBtn.SetActive(!delBtn.activeSelf);
	}

	void OnDelClick(GameObject go) {
		if (delCallBack != null)
			delCallBack(gameObject);
	}

	public void HideDelBtn() {
		delBtn.SetActive(false);
	}
}
