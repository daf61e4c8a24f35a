/*
 * Stores the "id" value as Net.userId and saves it in PlayerPrefs under "gamer_id", so it persists
 * across sessions.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginParse : Parse
{
	public LoginParse()
	{
	}

	#region Parse implementation
	
	public string GetName ()
	{
		return "Login";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Net.userId = data["id"].ToString();

		PlayerPrefs.SetString("gamer_id", Net.userId);
	}

	#endregion
}
