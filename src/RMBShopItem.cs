/*
 * Shows one shop entry. SetShopConfig stores the config and loads its icon from Resources under
 * Image/shopicon. It shows the limit marker for every type except 2, then fills the name,
 * description and price labels. ShowSoldOut swaps the buy button for the sold-out sprite.
 */
using UnityEngine;

public class RMBShopItem : MonoBehaviour
{
    public UI2DSprite icon;

    public UILabel valueLabel;

    public UILabel nameLabel;

    public UILabel descLabel;

    public UISprite limitSign;

    public GameObject soldOutSprite;

    public UISprite buyBtn;

    public RMBShopConfig shopConfig;
	// Use this for initialization
	void Start () {
	
	}

    public void SetShopConfig(RMBShopConfig shopConfig)
    {
        this.shopConfig = shopConfig;
        // Resources.Load returns null when no sprite matches the icon name, which leaves the icon
        // empty.
        icon.sprite2D = Resources.Load<Sprite>("Image/shopicon/" + shopConfig.icon);
        if (shopConfig.type == 2)
        {
            limitSign.gameObject.SetActive(false);
        }
        else
        {
            limitSign.gameObject.SetActive(true);
        }
        nameLabel.text = shopConfig.title;
        descLabel.text = shopConfig.desc;
        valueLabel.text = "￥" + shopConfig.amount;
    }

    public void ShowSoldOut(bool b)
    {
        // The two objects are always set opposite to each other, so only one of them shows.
        soldOutSprite.SetActive(b);
        buyBtn.gameObject.SetActive(!b);
    }
	// Update is called once per frame
	void Update () {

	}
}
