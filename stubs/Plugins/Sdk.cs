// Stand-in for the platform SDKs: Bugly crash reporting, Umeng analytics, UC 9Game SDK (UCGameSdk, UCConfig).
using System.Collections.Generic;
using UnityEngine;

namespace com.tencent.bugly.unity3d
{
	public static class Bugly
	{
		public static string userId;

		public static void SetUserId(string id)
		{
			userId = id;
			Debug.Log("Bugly.SetUserId " + id);
		}
	}
}

namespace Umeng
{
	// Each call is recorded as "Name arg" in calls and logged.
	public class Analytics
	{
		public static readonly List<string> calls = new List<string>();

		protected static void Record(string call)
		{
			calls.Add(call);
			Debug.Log("Umeng." + call);
		}

		public static void Event(string eventId) { Record("Event " + eventId); }
	}

	public class GA : Analytics
	{
		public static void StartLevel(string level) { Record("StartLevel " + level); }
		public static void FinishLevel(string level) { Record("FinishLevel " + level); }
		public static void FailLevel(string level) { Record("FailLevel " + level); }
		public static void SetUserLevel(int level) { Record("SetUserLevel " + level); }
	}
}

public static class UCConfig
{
	public static int serverid;
}

public static class UCGameSdk
{
	// The platform session id, set by the host (the SDK's login would).
	public static string sid = "";
	public static bool floatButtonShown;
	public static bool exited;
	// Billing stand-in: every request is recorded; nothing is charged or credited. Only a test may set
	// answerPaid, which changes just the logged answer (crediting is the game server's notify URL, absent here).
	public static bool answerPaid;
	public static readonly List<string> payRequests = new List<string>();

	public static string getSid() { return sid; }

	public static void showFloatButton(float x, float y, bool visible)
	{
		floatButtonShown = visible;
		Debug.Log("UCGameSdk.showFloatButton " + x + "," + y + " " + visible);
	}

	public static void exitSDK()
	{
		exited = true;
		Debug.Log("UCGameSdk.exitSDK");
	}

	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
		string request = amount + " " + serverId + " " + roleId + " " + roleName + " " + grade + " " + customInfo + " " + notifyUrl;
		payRequests.Add(request);
		Debug.Log("UCGameSdk.pay " + request + " -> " + (answerPaid ? "paid" : "unpaid, nothing credited"));
	}
}
