/// <summary>
/// Sign-in reward record: a day, a string item id and a count.
/// </summary>
public class SignConfig
{
    public int day;
    public string itemId;
    public int count;
}
