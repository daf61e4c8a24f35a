/*
 * Wraps a UIItemBlock as a selectable sell slot: setting itemConfig forwards it to the block, a
 * click toggles the select mark, and a long press opens the item detail popup the same way
 * UIItemBlock does.
 */
using UnityEngine;

public class UIItemSellBlock : MonoBehaviour {

    public UIItemBlock block;

    ItemConfig _itemConfig;

    public UISprite selectSign;
    public GameObject itemDital_pre;
    public int index = 0;

    bool _select;

    public ItemConfig itemConfig {
        get{ return _itemConfig; }
        set {
            _itemConfig = value;
            block.itemConfig = value;
        }
    }

    /// <summary>
    /// An empty slot can never be selected; the mark follows the stored value.
    /// </summary>
    public bool select {
        get { return _select; }
        set {
            _select = value;
            if (_itemConfig == null) {
                _select = false;
            }
            if (_select) {
                selectSign.gameObject.SetActive(true);
            }
            else {
                selectSign.gameObject.SetActive(false);
            }
        }
    }

    // Use this for initialization
    void Start() {
        itemConfig = _itemConfig;
    }

    private Vector3 startMouse;
    private float startTime = 0;

    // Update is called once per frame
    void Update() {
        if (startTime > 0 && _itemConfig != null && Time.time - startTime > 0.5f && itemDital_pre != null && Vector3.Distance(Input.mousePosition, startMouse) < 50) {
            startTime = 0;
            ShowDitail();
        }
    }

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
        GameObject go = GameObject.Instantiate(itemDital_pre) as GameObject;
        // The popup's SetItemConfig disables this slot's collider through the go argument; Close
        // restores it.
        go.GetComponent<UIItemDetail>().SetItemConfig(_itemConfig, gameObject);
    }

    void OnClick() {
        select = !select;
    }
}
