/*
 * Plain data records with no behaviour. CopyInfo holds a copy's chapter, id, name, five map ids,
 * rounds, rewards, cost and drop odds. CopyState holds bonus flags.
 */
using System.Collections;

public class CopyInfo
{
    public int chrapterId;
    public int id;
    public string name;
    /// <summary>
    /// Always five slots, and slots that are not filled stay 0.
    /// </summary>
    public int[] maps = new int[5];
    public int round;
    public int exp;
    public int gold;
    public int cost;
    public bool isMainLine;
    public Hashtable itemDropOdds = new Hashtable();
}

public class CopyState
{
    public bool doubleMoney;
    public bool doubleExp;
    public bool moreDefend;
    public bool moreAttack;
    public ArrayList moreFollow = new ArrayList();
}
