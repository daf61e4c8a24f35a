/*
 * Stores player progress in PlayerPrefs behind a single instance made by GetInstance. Gold, money,
 * finishCopyId and the bag are loaded once in the constructor and written back on every set, while
 * exp, weapon, defense and level read and write PlayerPrefs directly on each access. The bag is a
 * list of item ids saved as XML and kept sorted by ItemCompare after every change. Copy info is
 * read from XML once per id and then served from a dictionary. Save flushes PlayerPrefs to
 * storage.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

public class UserInfoMgr
{
    public int heroId = 1000;

    private int _gold;
    public int gold
    {
        get
        {
            return _gold;
        }
        set
        {
            _gold = value;
            PlayerPrefs.SetInt("gold", _gold);
        }
    }

    public int exp
    {
        get
        {
            // Any stored value below 100000, including the 0 of a missing key, is raised to 100000
            // and written back, so reading never returns less than that.
            int val = PlayerPrefs.GetInt(heroId + "_exp");
            if (val < 100000)
            {
                val = 100000;
                PlayerPrefs.SetInt(heroId + "_exp", val);
            }
            return val;
        }
        set
        {
            PlayerPrefs.SetInt(heroId + "_exp", value);
        }
    }

    private int _money;
    public int money
    {
        get
        {
            return _money;
        }
        set
        {
            _money = value;
            PlayerPrefs.SetInt("money", _money);
        }
    }

    private int _finishCopyId;
    public int finishCopyId
    {
        get
        {
            return _finishCopyId;
        }
        set
        {
            _finishCopyId = value;
            PlayerPrefs.SetInt("finishCopyId", _finishCopyId);
        }
    }

    public int weapon
    {
        get
        {
            return PlayerPrefs.GetInt("_weapon");
        }
        set
        {
            PlayerPrefs.SetInt("_weapon", value);
        }
    }

    public int weaponLevel
    {
        get
        {
            return PlayerPrefs.GetInt("_weaponLevel");
        }
        set
        {
            PlayerPrefs.SetInt("_weaponLevel", value);
        }
    }

    public int defense
    {
        get
        {
            return PlayerPrefs.GetInt("_defense");
        }
        set
        {
            PlayerPrefs.SetInt("_defense", value);
        }
    }

    public int defenseLevel
    {
        get
        {
            return PlayerPrefs.GetInt("_defenseLevel");
        }
        set
        {
            PlayerPrefs.SetInt("_defenseLevel", value);
        }
    }

    public int level
    {
        get
        {
            return PlayerPrefs.GetInt("_level");
        }
        set
        {
            PlayerPrefs.SetInt("_level", value);
        }
    }

    private static UserInfoMgr instance;

    private Dictionary<int, CopyInfo> copyInfos = new Dictionary<int, CopyInfo>();

    private ArrayList bag = new ArrayList();

    private UserInfoMgr()
    {
        _money = PlayerPrefs.GetInt("money");
        _gold = PlayerPrefs.GetInt("gold");
        _finishCopyId = PlayerPrefs.GetInt("finishCopyId");
        string bagStr = PlayerPrefs.GetString("bag");
        // An empty or missing "bag" string starts an empty bag; otherwise the XML is read back
        // into an ArrayList.
        if (bagStr == null || bagStr == string.Empty)
        {
            bag = new ArrayList();
        }
        else
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(ArrayList));
            bag = (ArrayList)xmlSer.Deserialize(new StringReader(bagStr));
        }
		//排序
		bag.Sort(new ItemCompare());
    }

    public static UserInfoMgr GetInstance()
    {
        if (instance == null)
        {
            instance = new UserInfoMgr();
        }
        return instance;
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the XML under "copy_" plus the id; the copyInfos dictionary is not touched, so
    /// GetCopyInfo keeps returning the object it cached earlier for that id.
    /// </summary>
    public void SetCopyInfo(CopyInfo info)
    {
        XmlSerializer xmlSer = new XmlSerializer(typeof(CopyInfo));
        StringWriter tw = new StringWriter();
        xmlSer.Serialize(tw, info);
        PlayerPrefs.SetString("copy_" + info.id, tw.ToString());
    }

    public CopyInfo GetCopyInfo(int copyId)
    {
        CopyInfo info = null;
        // Ids already asked for come back as the same cached object; on a miss the saved XML is
        // read, or a new CopyInfo with only its id set is made if nothing is stored.
        copyInfos.TryGetValue(copyId, out info);
        if (info != null)
        {
            return info;
        }
        XmlSerializer xmlSer = new XmlSerializer(typeof(CopyInfo));
        string infoStr = PlayerPrefs.GetString("copy_" + copyId);
        if (infoStr == null || infoStr == string.Empty)
        {
            info = new CopyInfo();
            info.id = copyId;
        }
        else
        {
            StringReader sr = new StringReader(infoStr);
            info = (CopyInfo)xmlSer.Deserialize(sr);
        }
        copyInfos.Add(copyId, info);
        return info;
    }

    public void Clean()
    {
        // After everything is deleted the three cached ints are reloaded, and GetInt returns 0 for
        // the missing keys.
        PlayerPrefs.DeleteAll();
        _money = PlayerPrefs.GetInt("money");
        _gold = PlayerPrefs.GetInt("gold");
        _finishCopyId = PlayerPrefs.GetInt("finishCopyId");
    }

    public void AddToBag(int itemId)
    {
        bag.Add(itemId);
		//排序
		bag.Sort(new ItemCompare());

        SetBagData();
    }

    public void RemoveFromBag(int itemId)
    {
        // ArrayList.Remove takes out only the first equal id and does nothing if the id is absent.
        bag.Remove(itemId);
		//排序
		bag.Sort(new ItemCompare());
        SetBagData();
    }

    private void SetBagData()
    {
        XmlSerializer xmlSer = new XmlSerializer(typeof(ArrayList));
        StringWriter tw = new StringWriter();
        xmlSer.Serialize(tw, bag);
        PlayerPrefs.SetString("bag", tw.ToString());
    }

    /// <summary>
    /// Returns the live list itself, not a copy.
    /// </summary>
    public ArrayList GetItemListInBag()
    {
        return bag;
    }

    public int GetTeamLevel(int id)
    {
        int val = PlayerPrefs.GetInt("team_" + id);
        // A stored 0, which is also what a missing key returns, is reported as level 1.
        if (val == 0)
        {
            val = 1;
        }
        return val;
    }

    public void SetTeamLevel(int id, int level)
    {
        PlayerPrefs.SetInt("team_" + id, level);
    }
}

class ItemCompare : IComparer
{
	 
	#region IComparer implementation
	/// <summary>
	/// Orders item ids by their config's property and then by id, both ascending, by subtraction;
	/// property 2 against property 3 gives -1, so the first item comes first.
	/// </summary>
	public int Compare (object itemId1, object itemId2)
	{
		ItemConfig item1 = Config.GetInstance().GetItemConfig((int)itemId1,1);
		ItemConfig item2 = Config.GetInstance().GetItemConfig((int)itemId2,1);
		if(item1.property == item2.property){
			return item1.id-item2.id;
		}
		return item1.property-item2.property;
	}
	#endregion
}
