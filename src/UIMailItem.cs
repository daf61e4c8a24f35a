/*
 * Shows one mail entry on its own row: its reward item, title, content and count. It keeps the
 * mail's index for the collect request.
 */
using UnityEngine;

public class UIMailItem : MonoBehaviour {
	public UIItemBlock itemBlock;
	public UILabel titleLabel;
	public UILabel contentLabel;
	public MailInfo mailInfo;
	public UILabel countLabel;
	
	public int index = -1;
	
	void Start() {
	}

	void Update() {
		
	}


	public void SetMailInfo(MailInfo mailInfo){
		this.mailInfo = mailInfo;
		itemBlock.itemConfig = Config.GetInstance().GetItemConfig(mailInfo.itemId,1);
		titleLabel.text = mailInfo.title;
		contentLabel.text = mailInfo.content;
		// A count of 1 or less leaves countLabel as it is.
		if(mailInfo.count > 1){
			countLabel.text = "X" + mailInfo.count;
		}
			
		index = mailInfo.index;
	}
	
	public void HideAndDestory(){
		GetComponent<TweenAlpha>().PlayForward();
		// The 0.3 s wait lets the fade tween run before Delete destroys the row.
		Invoke("Delete" ,0.3f);
	}
	
	void Delete(){
		Destroy(gameObject);
	}
}
