/*
 * Copies "bagCount" into Gamer.baobaoCount; OpenBagParse reads the same key into a different
 * field.
 */
using System.Collections.Generic;

public class OpenBaobaoBagParse : Parse
{
	public OpenBaobaoBagParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "openBaoBaoBag";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Gamer.baobaoCount = (int)data["bagCount"];
	}

	#endregion
}
