/*
 * Sets Gamer.friendly to the absolute "value" sent, rather than adding it as a delta.
 */
using System.Collections.Generic;

public class FriendlyParse : Parse
{
	public FriendlyParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "Friendly";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Gamer.friendly = (int)data["value"];
	}

	#endregion
}
