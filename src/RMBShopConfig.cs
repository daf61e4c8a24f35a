/// <summary>
/// Paid shop entry: string id, icon, title, type, amount, a float rmb value, and everyDay and day
/// values.
/// </summary>
public class RMBShopConfig
{
    public string id;
    public string icon;
    public string title;
    public int type;
    public int amount;
    public float rmb;
    public int everyDay;
    public int day;
    public string desc;
}
