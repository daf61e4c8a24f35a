/*
 * Adds the "value" delta to Gamer.money and dispatches MONEY_CHANGED carrying the new total.
 */
using System.Collections.Generic;

public class GoldParse : Parse
{
	public GoldParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "gold";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Gamer.money += (int)data["value"];
		
		EventDispather.DispatchEvent( new GameEvent(EventName.MONEY_CHANGED, Gamer.money));
	}

	#endregion
}
