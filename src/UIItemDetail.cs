/*
 * Popup showing full details for one item and animating its skill ranges. SetItemConfig, called
 * right after instantiation, fills a preview UIItemBlock and labels, then lays out one of three
 * forms: items other than LEVELUP and UPGRADE show a description and a grid of mix recipes,
 * LEVELUP shows defence, UPGRADE shows attack, crit, skill and combo details. switchRange redraws
 * the skill range and steps through the combo ranges, repeated every 3 seconds. While open, the
 * popup disables colliders on the opening block and on children of every other UIGrid in the
 * scene; Close re-enables them and destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class UIItemDetail : MonoBehaviour {

    ItemConfig itemConfig;
    public UILabel nameLabel;
    public UIItemBlock itemBlock;
    public UILabel atkLabel;
    public UILabel critLabel;
    public UILabel defLabel;
    public UILabel levelLabel;
    public  UILabel descLabel;

    public UILabel skillDescLabel;
   
    public GameObject[] comboConditions;
    public UILabel comboSkillDescLabel;
    public UISkillRangeBlock skillRange;
    public UISkillRangeBlock comboSkillRange;

    /// <summary>
    /// Position in combo_skill_range that switchRange draws next; wraps to 0 at the array's length.
    /// </summary>
    int index = 0;
    /// <summary>
    /// Block that opened the popup; its collider stays off until Close.
    /// </summary>
    GameObject targetBlock;

    public UIWidget box;
    public UIWidget itemBox;
    public UIWidget skillBox;
    public UIWidget comboSkillBox;
    public UIGrid grid;
    public GameObject mixItem_pre;
	// Use this for initialization
	void Start () {	
        // Recurring call by name for items with a skill, unless SetItemConfig (run before Start)
        // already started it for UPGRADE items.
        if (itemConfig.skill > 0 && !IsInvoking("switchRange")) InvokeRepeating("switchRange", 0.5f, 3);

        // Every grid except this popup's own mix grid loses its children's colliders, so items
        // behind the popup can't be pressed; Close runs the same loop to enable them again.
        foreach (UIGrid tempGrid in GameObject.FindObjectsOfType<UIGrid>()) {
            if (tempGrid != grid) {
                foreach (Transform tempTrans in tempGrid.GetChildList()) {
                    tempTrans.collider.enabled = false;
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {			
	}

	/// <summary>
	/// go, when given, is the block locked while the popup is open; with null, Close has no block
	/// to restore.
	/// </summary>
	public void SetItemConfig(ItemConfig itemConfig, GameObject go = null){

        if (go != null) {
            targetBlock = go;
            targetBlock.collider.enabled = false;
        }

        this.itemConfig = itemConfig;

        itemBlock.itemConfig = itemConfig;
        nameLabel.text = itemConfig.name;
        // Shown as level over max, e.g. "3/10".
        levelLabel.text = itemConfig.level + "/" + itemConfig.maxLevel;

        // Items other than LEVELUP and UPGRADE: shrink the panel, hide every stat and skill row,
        // show the description and list mix recipes.
        if(itemConfig.type != ItemType.LEVELUP && itemConfig.type != ItemType.UPGRADE){
            box.height = 276;
            box.transform.position = new Vector3(0, 130, 0);
            skillBox.gameObject.SetActive(false);
            comboSkillBox.gameObject.SetActive(false);
            atkLabel.transform.parent.gameObject.SetActive(false);
            defLabel.transform.parent.gameObject.SetActive(false);
            critLabel.transform.parent.gameObject.SetActive(false);                     
            levelLabel.transform.parent.gameObject.SetActive(false);

            descLabel.text = itemConfig.des;
            itemBox.gameObject.SetActive(true);

            // Chapter of the furthest finished copy; 1001 when no copy info is found for that id.
            int chapter = 0;
            CopyInfo maxCopyConfig = Config.GetInstance().GetCopyInfo(Gamer.finishedCopyId);
            if (maxCopyConfig == null) {
                chapter = 1001;
            }
            else {
                chapter = maxCopyConfig.chrapterId;
            } 

            System.Collections.ArrayList mixConfigList = Config.GetInstance().GetMixConfigsByItem(itemConfig.id);
            // With no recipe for this id the item box is hidden, the panel moved to a fixed local
            // position, and the method returns before any grid entry is made.
            if (mixConfigList == null) {
                box.gameObject.SetActive(true);
                box.transform.localPosition = new Vector3(0, 337, 0);
                itemBox.gameObject.SetActive(false);                
                return;
            }
            
            // One UIMixItem per recipe is added to the grid, unmarked; clicking any of them closes
            // the popup.
            foreach (MixConfig mixConfig in mixConfigList) {      
                itemConfig = Config.GetInstance().GetItemConfig(mixConfig.id, 1);
                UIMixItem item = (GameObject.Instantiate(mixItem_pre) as GameObject).GetComponent<UIMixItem>();
                grid.AddChild(item.transform);
                item.transform.localScale = Vector3.one;
                item.mixConfig = mixConfig;
                item.ShowSign(false);                
                UIEventListener.Get(item.gameObject).onClick = OnMixItemClick;
            }
        }
        else{
            box.gameObject.SetActive(true);
            descLabel.gameObject.SetActive(false);
            // LEVELUP keeps only the defence row; skill boxes and the attack and crit rows are
            // hidden.
            if(itemConfig.type == ItemType.LEVELUP){
            box.height = 276;
                skillBox.gameObject.SetActive(false);
                comboSkillBox.gameObject.SetActive(false);
                critLabel.transform.parent.gameObject.SetActive(false);
                atkLabel.transform.parent.gameObject.SetActive(false);       
                defLabel.text = itemConfig.def.ToString();
            }else if(itemConfig.type == ItemType.UPGRADE){
                defLabel.transform.parent.gameObject.SetActive(false);  

                atkLabel.text = itemConfig.atk.ToString();
                // crit is kept in hundredths of a percent: 250 shows as "2.5%".
                critLabel.text = (itemConfig.crit / 100f) + "%";
                if(itemConfig.skill > 0){
                    SkillConfig skillConfig = Config.GetInstance().GetSkillConfig(itemConfig.skill);
                    skillDescLabel.text = skillConfig.desc;                			
                    // GetSkillConfig hands out a copy, so switchRange reads the item's own range.
                    skillConfig.range = itemConfig.skill_range;
                    // Range is drawn for a caster at point (3, 4) facing up, the same origin
                    // switchRange uses, so both drawings line up.
                    System.Collections.ArrayList ranges = AttRange.GetRangeByAttType(skillConfig.attack_type,
								skillConfig.range, 1, new Point(3, 4), MoveDirection.UP);
                    skillRange.isSwitch = false;
                    skillRange.ShowUIRanges(ranges);
                    skillRange.gameObject.SetActive(true);

                    SkillConfig comboSkillConfig = Config.GetInstance().GetSkillConfig(itemConfig.combo_skill);
                    comboSkillDescLabel.text = comboSkillConfig != null ? comboSkillConfig.desc : string.Empty;
                    // One label per condition slot while the item has that many conditions: 2
                    // conditions and 3 slots shows the first two and hides the third.
                    for (int i = 0; i < comboConditions.Length; ++i) {
                        if (itemConfig.combo_skill_condition.Length > i) {
                            comboConditions[i].SetActive(true);
                            comboConditions[i].GetComponent<UILabel>().text = itemConfig.combo_skill_condition[i].ToString();
                        }
                        else {
                            comboConditions[i].SetActive(false);
                        }
                    }
			    }else{
                    skillRange.gameObject.SetActive(false);
                }

                // Restart at the first combo range, draw once now, then replace any earlier repeat
                // with one every 3 s. CancelInvoke with no name stops every pending Invoke on this
                // component.
                index = 0;
                switchRange();
                CancelInvoke();
                InvokeRepeating("switchRange", 0.4f, 3);
            }           
        }
	}	

    /// <summary>
    /// Draws the skill range when the item has a skill, then the next combo range.
    /// </summary>
    void switchRange() {
        // Draws with the item's own skill_range, not the range held by the skill config.
        if (itemConfig.skill > 0) {
            SkillConfig skillConfig = Config.GetInstance().GetSkillConfig(itemConfig.skill);        
            System.Collections.ArrayList ranges = AttRange.GetRangeByAttType(skillConfig.attack_type, 
                itemConfig.skill_range, 1, new Point(3, 4), MoveDirection.UP);
            skillRange.isSwitch = true;
            skillRange.ShowUIRanges(ranges);
        }
        
        // Each call draws combo_skill_range[index] and advances index with wrap-around: with 3
        // ranges the 3 s cycle shows 0, 1, 2, 0 and so on.
        if (itemConfig.combo_skill > 0) {
            SkillConfig comboSkillConfig = Config.GetInstance().GetSkillConfig(itemConfig.combo_skill); 
            System.Collections.ArrayList comboRanges = AttRange.GetRangeByAttType(comboSkillConfig.attack_type, 
                itemConfig.combo_skill_range[index], 1, new Point(3, 4), MoveDirection.UP);
            comboSkillRange.isSwitch = true;
            comboSkillRange.ShowUIRanges(comboRanges);             
            comboSkillRange.gameObject.SetActive(true);
            index++;
            if (index >= itemConfig.combo_skill_range.Length) {
                index = 0;
            }
        }
        else {
            comboSkillRange.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the loop after it still runs and re-enables
    /// the colliders that Start turned off.
    /// </summary>
    public void Close() {
        if (targetBlock != null) {
            targetBlock.collider.enabled = true;
        }
        GameObject.Destroy(gameObject);
        foreach (UIGrid tempGrid in GameObject.FindObjectsOfType<UIGrid>()) {
            if (tempGrid != grid) {
                foreach (Transform tempTrans in tempGrid.GetChildList()) {
                    tempTrans.collider.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Any recipe click only closes the popup; the clicked object is not used.
    /// </summary>
    void OnMixItemClick(GameObject go) {
        Close();
    }
}
