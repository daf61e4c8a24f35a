/// <summary>
/// Plain data record for one friend: string id, name, baobao id and level, player level and an
/// update value.
/// </summary>
public class FriendInfo
{
    public string id;
    public string name;
    public int baobaoId;
    public int baobaoLevel;
    public int level;
    public int update;
}
