/// <summary>
/// Shop entry record linking an item id to a sell type and a sell value.
/// </summary>
public class ShopConfig
{
    public int itemId;
    public int sellType;
    public int sell;
}
