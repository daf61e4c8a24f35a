/*
 * Replaces Gamer.vitality and GameTimer.vitalityTime with absolute values from the reply, then
 * signals VITALITY_CHANGED so listeners can refresh.
 */
using System.Collections.Generic;

public class VitalityParse : Parse{

	public VitalityParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "Vitality";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Gamer.vitality = ( int)data["value"];
		GameTimer.vitalityTime = ( int)data["time"];
		EventDispather.DispatchEvent( new GameEvent(EventName.VITALITY_CHANGED));
	}

	#endregion
}
