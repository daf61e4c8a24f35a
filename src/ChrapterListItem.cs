/*
 * Fills a chapter list row from a ChrapterConfig and keeps that config, so callers can read it
 * back through GetChrapterConfig.
 */
using UnityEngine;

public class ChrapterListItem : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel titleLabel;
	public UILabel newLabel;
	private ChrapterConfig config;

	public void SetChrapterConfig(ChrapterConfig chrapterConfig) {
		config = chrapterConfig;
		// The background sprite name comes from the chapter's Property value; red (2) gives "bg2".
		GetComponent<UISprite>().spriteName = "bg"+((int)chrapterConfig.property);
		nameLabel.text = chrapterConfig.name;
		// index counts from 0, so the title shows index + 1; index 0 gives "第1章".
		titleLabel.text = "第" + (chrapterConfig.index + 1) + "章";
		newLabel.gameObject.SetActive(false);
	}

	public ChrapterConfig GetChrapterConfig() {
		return config;
	}

	/// <summary>
	/// Shows the item at full alpha and slides it in from 400 units to the right.
	/// </summary>
	public void EnterTransition() {
		gameObject.SetActive(true);
		GetComponent<UIWidget>().alpha = 1f;
		TweenPosition tp = GetComponent<TweenPosition>();
		tp.from = transform.localPosition + new Vector3(400,0,0);
		tp.to = transform.localPosition;
		tp.ResetToBeginning();
		tp.Play();
	}
}
