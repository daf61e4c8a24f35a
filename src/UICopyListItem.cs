/*
 * One row in the copy list. It shows a copy's name, cost and map count on its chapter's background
 * sprite, can mask itself as unreadable, and slides in from the right when shown.
 */
using UnityEngine;

public class UICopyListItem : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel costLabel;
	public UILabel mapCountLabel;
	private CopyInfo config;
	public GameObject newSign;
	private bool readable = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetCopyConfig(CopyInfo copyConfig) {
		ChrapterConfig chrapterConfig = Config.GetInstance().GetChrapterConfig(copyConfig.chrapterId);
		// The background sprite is chosen by the chapter's property number.
		GetComponent<UISprite>().spriteName = "bg"+((int)chrapterConfig.property);
		costLabel.text = copyConfig.cost.ToString();
		mapCountLabel.text = copyConfig.maps.Length.ToString();
		config = copyConfig;
		nameLabel.text = copyConfig.name;
	}

	/// <summary>
	/// Passing false replaces the texts with "???" and tints the row black. Passing true changes
	/// only the flag.
	/// </summary>
	public void SetReadable(bool b) {
		readable = b;
		if (!b) {
			costLabel.text = "???";
			mapCountLabel.text = "???";
			nameLabel.text = "???";
			GetComponent<UIWidget>().color = Color.black;
		}
	}

	public CopyInfo GetCopyConfig() {
		return config;
	}

	public void SetNew(bool b) {
		newSign.SetActive(b);
	}

	/// <summary>
	/// Activates the row and slides it to its current position from 400 units to the right.
	/// </summary>
	public void EnterTransition() {
		gameObject.SetActive(true);
		TweenPosition tp = GetComponent<TweenPosition>();
		tp.from = transform.localPosition + new Vector3(400,0,0);
		tp.to = transform.localPosition;
		tp.ResetToBeginning();
		tp.Play();
	}
}
