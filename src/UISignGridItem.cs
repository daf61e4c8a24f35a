/*
 * One cell of the sign-in grid, showing the day, the reward count and the item icon, and opening a
 * detail popup after a long press. OnPress records when and where the press began. Update opens
 * the detail once the press has lasted over half a second with the pointer still within 50 pixels
 * of its start.
 */
using UnityEngine;

public class UISignGridItem : MonoBehaviour
{
    public UILabel dayLabel;
    public UILabel numLabel;
    public UISprite itemSprite;
    public UISprite signSprite;
    public GameObject baobaoDital_pre;
    public GameObject itemDital_pre;
    private ItemConfig _itemConfig;
    private Vector3 startMouse;
    private float startTime;

    void Start()
    {
    }
    
    public void SetSignConfig(SignConfig signConfig)
    {
        dayLabel.text = "第" + signConfig.day + "天";
        // A count of 1 or less leaves the number blank.
        if (signConfig.count > 1)
        {
            numLabel.text = signConfig.count.ToString();
        }else
        {
            numLabel.text = string.Empty;
        }
        // The id arrives as text and is parsed here; the result of the lookup is used on the next
        // line, so an unknown id fails at this point.
        _itemConfig = Config.GetInstance().GetItemConfig(int.Parse(signConfig.itemId),1);
        itemSprite.spriteName = _itemConfig.res;
    }

    void Update()
    {
        // Zero means no press is in progress; a release or an opened detail resets it, so the
        // popup opens once per press.
        if (startTime > 0)
        {
            // itemDital_pre must be set even for the creature-detail path, because this check runs
            // before the item type is examined.
            if (_itemConfig != null && Time.time - startTime > 0.5f && itemDital_pre != null)
            {
                if (Vector3.Distance(Input.mousePosition, startMouse) < 50)
                {
                    startTime = 0;
                    ShowDitail();
                }
            }
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            startTime = Time.time;
            startMouse = Input.mousePosition;
        }
        else
        {
            startTime = 0;
        }
    }
    
    public void ShowDitail() {
        // BONUS items open the creature detail with a BaoBaoInfo built from the item's baobaoId,
        // and other items open the item detail; both are given this object.
        if (_itemConfig.type == ItemType.BONUS)
        {
            BaoBaoInfo info = new BaoBaoInfo(-1, _itemConfig.baobaoId, 1);
            GameObject dital = (GameObject)GameObject.Instantiate(baobaoDital_pre);
            dital.GetComponent<UIBaobaoDetail>().Show(info, gameObject);
            // This collider is turned off after the creature detail opens; the detail's Close
            // turns it back on.
            collider.enabled = false;
        }
        else
        {
            GameObject dital = (GameObject)GameObject.Instantiate(itemDital_pre);
            dital.GetComponent<UIItemDetail>().SetItemConfig(_itemConfig, gameObject);
        }
    }
}
