using UnityEngine;

/// <summary>
/// One entry in the gold/diamond shop list, filled from a ShopConfig.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public UIItemBlock itemBlock;

	public UILabel nameLabel;

	public UILabel priceLabel;

	public UISprite priceIcon;

	public GameObject soldOutSprite;

	public UISprite buyBtn;

	public ItemConfig itemConfig;

	public ShopConfig shopConfig;

	public void SetShopConfig(ShopConfig shopConfig)
	{
		this.shopConfig = shopConfig;
		itemConfig = Config.GetInstance().GetItemConfig(shopConfig.itemId);
		itemBlock.itemConfig = itemConfig;
		nameLabel.text = itemConfig.name;
		priceLabel.text = shopConfig.sell.ToString();
		// sellType 0 is priced in gold, 1 in diamonds.
		priceIcon.spriteName = shopConfig.sellType == 0 ? "money" : "rmb";
	}

	/// <summary>
	/// Sold out and the buy button are mutually exclusive.
	/// </summary>
	public void ShowSoldOut(bool b)
	{
		soldOutSprite.SetActive(b);
		buyBtn.gameObject.SetActive(!b);
	}
}
