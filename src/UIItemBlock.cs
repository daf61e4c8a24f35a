/*
 * Renders one item slot from an ItemConfig and opens a detail popup on a long press. Assigning
 * itemConfig redraws the whole slot: icon, name and level labels, frame sprite, the row of
 * children under star, and the property badge. Start reassigns the stored value so a config set
 * before the object started still gets drawn. OnPress records when and where a press began, and
 * Update calls ShowDitail once the press has lasted over half a second without the pointer moving
 * 50 units. ShowDitail hands the config and this block to a new UIItemDetail and disables this
 * block's collider, which that popup's Close turns back on.
 */
using UnityEngine;

public class UIItemBlock : MonoBehaviour {

    public UISprite sprite;
    public UISprite propSprite;
    public GameObject star;
	public UILabel levelLabel;
    public UILabel nameLabel;
	
	private ItemConfig _itemConfig;
    /// <summary>
    /// Prefab carrying a UIItemDetail component; while it is null a long press does nothing.
    /// </summary>
    public GameObject itemDital_pre;
    public int index = 0;

    /// <summary>
    /// Pointer position when the current press began, compared against the live pointer in Update.
    /// </summary>
    private Vector3 startMouse;
    /// <summary>
    /// Time.time of the current press; 0 means no press is pending.
    /// </summary>
    private float startTime = 0;

    /// <summary>
    /// Setting this is the only way the slot redraws. Setting null blanks icon, badge and level
    /// text and hides the star row, but leaves nameLabel and the frame sprite as they were.
    /// </summary>
    public ItemConfig itemConfig {
        get {
            return _itemConfig;
        }
        set {
            _itemConfig = value;

            if (itemConfig == null) {
                sprite.spriteName = string.Empty;
                propSprite.spriteName = string.Empty;
                levelLabel.text = string.Empty;
                star.gameObject.SetActive(false);
            }
            else{
                sprite.spriteName = value.res;

                if(nameLabel != null){
                    nameLabel.text = _itemConfig.name;
                }

			    // Only UPGRADE and LEVELUP items show a level and get their frame swapped; the
			    // frame depends on whether the upgrade table has an entry for this id, and other
			    // types keep whatever frame they had.
			    if(_itemConfig.type == ItemType.UPGRADE || itemConfig.type == ItemType.LEVELUP){
                    if(Config.GetInstance().GetUpgradeConfig(_itemConfig.id) == null){
				        GetComponent<UISprite>().spriteName = "物品框金";
			        }else{
				        GetComponent<UISprite>().spriteName = "物品框";
			        }

                    // Only a level above maxLevel reads as max: level 5 with maxLevel 5 shows "Lv
                    // 5", level 6 shows "Lv Max".
                    if(_itemConfig.level > _itemConfig.maxLevel){
                        levelLabel.text = "Lv Max";
                    }
                    else{
                        levelLabel.text = "Lv " + _itemConfig.level;                    
                    }
			    }else{
				    levelLabel.text = string.Empty;
			    }
                
                // Re-enabled on each non-null assignment, undoing a hide left by an earlier null
                // config or an id above 90000.
                star.gameObject.SetActive (true);
                propSprite.gameObject.SetActive (true);
                // Three star layouts: these three types use children 1 to 5 and set their sprites;
                // every other type toggles children 0 to 5 and leaves their sprites alone.
                if (_itemConfig.type == ItemType.UPGRADE || _itemConfig.type == ItemType.LEVELUP || _itemConfig.type == ItemType.BONUS) {
                    // A BONUS item is looked up by baobaoId in the monster upgrade table, any
                    // other of these types by id in the upgrade table. No entry picks the
                    // full-star layout below; an entry picks the alternating one.
                    if ((_itemConfig.type == ItemType.BONUS && Config.GetInstance().GetMonsterUpgradeConfig(_itemConfig.baobaoId) == null) || 
                        (_itemConfig.type != ItemType.BONUS && Config.GetInstance().GetUpgradeConfig(itemConfig.id) == null)) {
                        // Child k (1 to 5) is shown with the full sprite when star > k, so star 3
                        // lights children 1 and 2. Child 0 is not touched in this layout.
                        if (itemConfig.star > 1) {
                            star.transform.GetChild(1).gameObject.SetActive (true);
                            star.transform.GetChild(1).GetComponent<UISprite>().spriteName = "星";
                                                
                        } else {
                            star.transform.GetChild(1).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 2) {
                            star.transform.GetChild(2).gameObject.SetActive (true);
                            star.transform.GetChild(2).GetComponent<UISprite>().spriteName = "星";
                        } else {
                            star.transform.GetChild(2).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 3) {
                            star.transform.GetChild(3).gameObject.SetActive (true);
                            star.transform.GetChild(3).GetComponent<UISprite>().spriteName = "星";
                        } else {
                            star.transform.GetChild(3).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 4) {
                            star.transform.GetChild(4).gameObject.SetActive (true);
                            star.transform.GetChild(4).GetComponent<UISprite>().spriteName = "星";
                        } else {
                            star.transform.GetChild(4).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 5) {
                            star.transform.GetChild(5).gameObject.SetActive (true);
                            star.transform.GetChild(5).GetComponent<UISprite>().spriteName = "星";
                        } else {
                            star.transform.GetChild(5).gameObject.SetActive (false);
                        }
                    } else {
                        // Alternating layout: each passing test sets child k to full and child k+1
                        // to the other sprite, and the next test can turn that child full. Trace
                        // star 3: child 1 full, child 2 full, child 3 the other sprite, children 4
                        // and 5 off. Child 1 is on for any star value.
                        star.transform.GetChild(1).gameObject.SetActive (true);
                        star.transform.GetChild(1).GetComponent<UISprite>().spriteName = "星银";
                        if (itemConfig.star > 1) {
                            star.transform.GetChild(1).gameObject.SetActive (true);
                            star.transform.GetChild(1).GetComponent<UISprite>().spriteName = "星";
                            star.transform.GetChild(2).gameObject.SetActive (true);
                            star.transform.GetChild(2).GetComponent<UISprite>().spriteName = "星银";
                        } else {
                            star.transform.GetChild(2).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 2) {
                            star.transform.GetChild(2).gameObject.SetActive (true);
                            star.transform.GetChild(2).GetComponent<UISprite>().spriteName = "星";
                            star.transform.GetChild(3).gameObject.SetActive (true);
                            star.transform.GetChild(3).GetComponent<UISprite>().spriteName = "星银";
                        } else {
                            star.transform.GetChild(3).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 3) {
                            star.transform.GetChild(3).gameObject.SetActive (true);
                            star.transform.GetChild(3).GetComponent<UISprite>().spriteName = "星";
                            star.transform.GetChild(4).gameObject.SetActive (true);
                            star.transform.GetChild(4).GetComponent<UISprite>().spriteName = "星银";
                        } else {
                            star.transform.GetChild(4).gameObject.SetActive (false);
                        }
                        if (itemConfig.star > 4) {
                            star.transform.GetChild(4).gameObject.SetActive (true);
                            star.transform.GetChild(4).GetComponent<UISprite>().spriteName = "星";
                            star.transform.GetChild(5).gameObject.SetActive (true);
                            star.transform.GetChild(5).GetComponent<UISprite>().spriteName = "星银";
                        } else {
                            star.transform.GetChild(5).gameObject.SetActive (false);
                        }
                    }
                } else {
                    // Plain layout: child 0 is always on and child k is on when star > k, so star
                    // 3 shows children 0, 1 and 2.
                    star.transform.GetChild(0).gameObject.SetActive (true);
                    if (itemConfig.star > 1) {
                        star.transform.GetChild(1).gameObject.SetActive (true);
                    } else {
                        star.transform.GetChild(1).gameObject.SetActive (false);
                    }
                    if (itemConfig.star > 2) {
                        star.transform.GetChild(2).gameObject.SetActive (true);
                    } else {
                        star.transform.GetChild(2).gameObject.SetActive (false);
                    }
                    if (itemConfig.star > 3) {
                        star.transform.GetChild(3).gameObject.SetActive (true);
                    } else {
                        star.transform.GetChild(3).gameObject.SetActive (false);
                    }
                    if (itemConfig.star > 4) {
                        star.transform.GetChild(4).gameObject.SetActive (true);
                    } else {
                        star.transform.GetChild(4).gameObject.SetActive (false);
                    }
                    if (itemConfig.star > 5) {
                        star.transform.GetChild(5).gameObject.SetActive (true);
                    } else {
                        star.transform.GetChild(5).gameObject.SetActive (false);
                    }
                }							

                // Badge size is reset on every assignment; a property outside the four cases keeps
                // the previous badge sprite.
                propSprite.width = 38;
                propSprite.height = 38;

                switch(itemConfig.property){
                    case Property.blue:
                        propSprite.spriteName = "p_1";
                        break;
                    case Property.red:
                        propSprite.spriteName = "p_2";
                        break;
                    case Property.green:
                        propSprite.spriteName = "p_3";
                        break;
                    case Property.yellow:
                        propSprite.spriteName = "p_4";
                        break;
                }

                // Ids above 90000 hide badge and stars after they have been drawn above.
                if(itemConfig.id > 90000){
                    propSprite.gameObject.SetActive(false);
                    star.gameObject.SetActive(false);
                }         
            }	
		}
	}
	
	// Use this for initialization
	void Start () {	
        // Runs the setter on the stored value so a config assigned before Start is drawn; a null
        // value blanks the slot.
        itemConfig = _itemConfig;
	}
	
	// Update is called once per frame
	void Update () {	
        // Long press: a press is pending, a config and prefab exist, more than 0.5 s has passed
        // and the pointer is within 50 units of where it went down. Clearing startTime first makes
        // it fire once per press.
        if (startTime > 0 && _itemConfig != null && Time.time - startTime > 0.5f && itemDital_pre != null && Vector3.Distance(Input.mousePosition, startMouse) < 50) {
            startTime = 0;
            ShowDitail();
        }    
	}

    /// <summary>
    /// Press starts the timer; release clears startTime so Update stops waiting.
    /// </summary>
    void OnPress(bool pressed) {
        if (pressed) {
            startTime = Time.time;
            startMouse = Input.mousePosition;
        }
        else {
            startTime = 0;
        }
    }

    public void ShowDitail() {
        // The popup gets this block as its target so its Close can re-enable the collider turned
        // off here.
        GameObject go = GameObject.Instantiate(itemDital_pre) as GameObject;
        go.GetComponent<UIItemDetail>().SetItemConfig(_itemConfig, gameObject);
        collider.enabled = false;
    }
}
