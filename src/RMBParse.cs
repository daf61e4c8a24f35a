/*
 * Adds "value" to Gamer.rmb as a change rather than a new total (100 plus -30 gives 70), then
 * raises RMB_CHANGED.
 */
using System.Collections.Generic;

public class RMBParse : Parse
{
	public RMBParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "rmb";
	}

	public void Parse (Dictionary<string, object> data)
	{
		int value = (int)data["value"];
		
		Gamer.rmb += value;
		EventDispather.DispatchEvent( new GameEvent(EventName.RMB_CHANGED));
	}

	#endregion
}
