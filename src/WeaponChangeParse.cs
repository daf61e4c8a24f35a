using System.Collections.Generic;

public class WeaponChangeParse : Parse
{
	public WeaponChangeParse()
	{
	}
	
	#region Parse implementation
	
	public string GetName ()
	{
		return "weaponChange";
	}
	
	public void Parse (Dictionary<string, object> data)
	{
		Dictionary<string, object> armor = data["item"] as Dictionary<string, object>;

		int itemId = int.Parse(armor["id"].ToString());
		int level  = int.Parse(armor["level"].ToString());
		int exp    = int.Parse(armor["exp"].ToString());
		// Gamer.weapon must already be set. A different id keeps the instance and calls Assign on
		// it rather than replacing the reference.
		if(Gamer.weapon.id == itemId)
		{
			Gamer.weapon.currentExp = exp;
			Gamer.weapon.level = level;
		}else{
			ItemConfig armor1 = Gamer.weapon;
			ItemConfig armor2 = Config.GetInstance().GetItemConfig(itemId, level);
			armor2.currentExp = exp;
			armor1.Assign(armor2);
		}
	}
	
	#endregion
}
