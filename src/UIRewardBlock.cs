/*
 * Shows a reward as a closed chest whose sprite reflects the item's star rating, then reveals the
 * item block when PlayTrans is called. SetItemId and SetBaobaoId differ only in how they look up
 * the ItemConfig.
 */
using UnityEngine;

public class UIRewardBlock : MonoBehaviour
{
    public UIItemBlock block;//物品
	public UISprite boxSprite;//宝箱
    void Start()
    {
        // Starts closed, with the chest visible and the item hidden until PlayTrans.
        boxSprite.gameObject.SetActive(true);
        block.gameObject.SetActive(false);
    }
   
    // Update is called once per frame
    void Update()
    {
    
    }
    public void SetItemId(int id)
    {
        ItemConfig itemconfig = Config.GetInstance().GetItemConfig(id,1);
        // An unknown id hides the whole block instead of showing an empty chest.
        if (itemconfig == null)
        {
            transform.gameObject.SetActive(false);
            return;
        }
        transform.gameObject.SetActive(true);
        block.itemConfig = itemconfig;
        int star = itemconfig.star;
        // Star 1–2 gives B1, 3–4 gives B2, and 5 or more gives B3; for example, star 4 picks B2.
        if (star <= 2)
        {
            boxSprite.spriteName = "B1";
        }
        else if (star <= 4)
        {
            boxSprite.spriteName = "B2";
        }
        else
        {
            boxSprite.spriteName = "B3";
        }

    }
    public void SetBaobaoId(int id) {
        ItemConfig itemconfig = Config.GetInstance().GetItemConfigByBoabaoId(id);
        if (itemconfig == null)
        {
            transform.gameObject.SetActive(false);
            return;
        }
        transform.gameObject.SetActive(true);
        block.itemConfig = itemconfig;
        int star = itemconfig.star;
        if (star <= 2)
        {
            boxSprite.spriteName = "B1";
        }
        else if (star <= 4)
        {
            boxSprite.spriteName = "B2";
        }
        else
        {
            boxSprite.spriteName = "B3";
        }
    }
    /// <summary>
    /// 打开宝箱
    /// </summary>
    public void PlayTrans()
    {
        boxSprite.gameObject.SetActive(false);
        block.gameObject.SetActive(true);
    }
}
