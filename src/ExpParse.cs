/*
 * Adds gained experience to Gamer.exp. If the level looked up from the new total is higher than
 * the current one, it adopts that level's config, resets vitality and friend count, and signals
 * VITALITY_CHANGED.
 */
using System.Collections.Generic;

public class ExpParse : Parse
{
	public ExpParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "exp";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Gamer.exp += (int)data["value"];

		GameLevelConfig config = Config.GetInstance().GetLevelConfigByExp(Gamer.exp);
		if(config.level > Gamer.levelConfig.level)
		{
			Gamer.level = config.level;
			Gamer.levelConfig = config;
			Gamer.vitality = config.vitality;
			Gamer.friendCount = config.friends;
			EventDispather.DispatchEvent(new GameEvent(EventName.VITALITY_CHANGED));
		}

		// Reported on every update, whether or not the level rose.
		Umeng.GA.SetUserLevel(Gamer.level);
	}

	#endregion
}
