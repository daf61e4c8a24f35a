/*
 * Applies an "armorChange" record to the equipped armor in Gamer.armor, using the id, level and
 * exp found in the "item" dictionary.
 */
using System.Collections.Generic;

public class ArmorChangeParse : Parse
{
	public ArmorChangeParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "armorChange";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Dictionary<string, object> armor = data["item"] as Dictionary<string, object>;

		int itemId = int.Parse(armor["id"].ToString());
		int level  = int.Parse(armor["level"].ToString());
		int exp    = int.Parse(armor["exp"].ToString());
		// If there is no armor yet, a new config becomes the armor. If the id is the same, only
		// exp and level are updated. If the id differs, the new config is passed to Assign on the
		// existing object rather than replacing the reference.
		if( Gamer.armor == null)
		{
			Gamer.armor = Config.GetInstance().GetItemConfig(itemId, level);
			Gamer.armor.currentExp = exp;
		}
		else if(Gamer.armor.id == itemId)
		{
			Gamer.armor.currentExp = exp;
			Gamer.armor.level = level;
		}else{
			ItemConfig newArmor = Config.GetInstance().GetItemConfig(itemId, level);
			newArmor.currentExp = exp;
			Gamer.armor.Assign(newArmor);
		}
	}

	#endregion
}
