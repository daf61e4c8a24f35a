/*
 * Applies a "weaponChange" record to Gamer.weapon. The same item id only updates exp and level,
 * while a different id builds a config at the sent level and passes it to Assign on the existing
 * weapon object. Gamer.weapon must already be set, as GamerParse does.
 */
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
		Dictionary<string, object> weapon = data["item"] as Dictionary<string, object>;

		int itemId = int.Parse(weapon["id"].ToString());
		int level  = int.Parse(weapon["level"].ToString());
		int exp    = int.Parse(weapon["exp"].ToString());
		if(Gamer.weapon.id == itemId)
		{
			Gamer.weapon.currentExp = exp;
			Gamer.weapon.level = level;
		}else{
			ItemConfig newWeapon = Config.GetInstance().GetItemConfig(itemId, level);
			newWeapon.currentExp = exp;
			Gamer.weapon.Assign(newWeapon);
		}
	}
	
	#endregion
}
