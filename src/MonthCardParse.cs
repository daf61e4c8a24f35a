/*
 * Sets the month card flag from "state". Only when a card is owned does it also read the remaining
 * days, the reward and today's sign-in flag.
 */
using System.Collections.Generic;

public class MonthCardParse : Parse
{
	public MonthCardParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "MonthCard";
	}

	public void Parse (Dictionary<string, object> data)
	{
		//是否购买月卡
		int hasMonth = ( int)data["state"];
		// A state of 0 means no card, and the other month card fields keep their earlier values.
		if(hasMonth == 0){
			Gamer.hasMonthCard = false;
		}else{
			Gamer.hasMonthCard = true;
			
			Gamer.monthCardRemainDay = ( int)data["remainDay"];
			Gamer.monthCardReward = ( int)data["reward"];
			Gamer.monthCardSignToday = ( bool)data["isSignToday"];
		}
	}

	#endregion
}
