/*
 * Fills one row of the crafting list from its MixConfig. Setting the property writes the item's
 * name, stats and combo conditions into the labels and picks which stat rows show. Clicking the
 * row stores the config in MainUI.selectedMixConfig and opens the crafting screen.
 */
using UnityEngine;

public class UIMixItem : MonoBehaviour {
	public UIItemBlock itemBlock;
	public UILabel nameLabel;
	public UILabel attackLabel;
	public UILabel critLabel;
	public UILabel skillLabel;
	public UILabel defLabel;
	public UISprite sign;
	
	MixConfig _mixConfig;
	public MixConfig mixConfig{
		get{
			return _mixConfig;
		}set{
			_mixConfig = value;
			// Assigning null throws here, since _mixConfig.id is read at once.
			ItemConfig itemConfig =  Config.GetInstance().GetItemConfig(_mixConfig.id,1);
			itemBlock.itemConfig = itemConfig;
			
			nameLabel.text = itemConfig.name;
			attackLabel.text = itemConfig.atk.ToString();
			critLabel.text = (itemConfig.crit/100f).ToString() + "%";
			defLabel.text = itemConfig.def.ToString();
			// UPGRADE rows show attack, skill and crit. All other types show only defence.
			if(itemConfig.type == ItemType.UPGRADE){
				attackLabel.transform.parent.gameObject.SetActive(true);
				skillLabel.transform.parent.gameObject.SetActive(true);
				critLabel.transform.parent.gameObject.SetActive(true);
				defLabel.transform.parent.gameObject.SetActive(false);
			}else{
				attackLabel.transform.parent.gameObject.SetActive(false);
				skillLabel.transform.parent.gameObject.SetActive(false);
				critLabel.transform.parent.gameObject.SetActive(false);
				defLabel.transform.parent.gameObject.SetActive(true);
			}
			
			// Joins the first three combo conditions with "/", e.g. {2,3} gives "2/3". Further
			// entries are not shown.
			skillLabel.text = (itemConfig.combo_skill_condition.Length > 0 ? itemConfig.combo_skill_condition[0] + "" : string.Empty) + 
				(itemConfig.combo_skill_condition.Length > 1 ? "/" + itemConfig.combo_skill_condition[1] : string.Empty) + 
					(itemConfig.combo_skill_condition.Length > 2 ? "/" + itemConfig.combo_skill_condition[2] : string.Empty) ;
		}
	}
	
	void Start() {
	}

	void OnClick(){
		// The static config must be set before ToMix, which finds MainUI on the object named "UI
		// Root".
		MainUI.selectedMixConfig = mixConfig;
		GameObject.Find("UI Root").GetComponent<MainUI>().ToMix();
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	public void ShowSign(bool b){
		sign.gameObject.SetActive(b);
	}
}
