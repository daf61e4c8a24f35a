/*
 * Copies the "bagCount" of an openBag reply into Gamer.bagCount, replacing the old value.
 */
using System.Collections.Generic;

public class OpenBagParse :Parse
{
	public OpenBagParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "openBag";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Gamer.bagCount = (int)data["bagCount"];
	}

	#endregion
}
