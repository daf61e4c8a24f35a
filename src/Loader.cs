using UnityEngine;

/// <summary>
/// Start-up script of scene 0 and reader of the config tables: takes the platform SID, loads the
/// tables, then announces VERSION_OK so the login screen shows its start button.
/// </summary>
public class Loader : MonoBehaviour
{
	bool versionOk;

	public static string GetConfigText(string name)
	{
		return Resources.Load<TextAsset>("Config/" + name).text;
	}

	void Start()
	{
		string sid = UCGameSdk.getSid();
		if (!string.IsNullOrEmpty(sid))
			Gamer.platformSID = sid;
		Config.GetInstance().LoadConfig();
		versionOk = true;
	}

	void Update()
	{
		// Sent from the first Update, after every Start of the scene (UILogin subscribes in its
		// Start), so the order of the scene objects does not matter.
		if (!versionOk)
			return;
		versionOk = false;
		enabled = false;
		EventDispather.DispatchEvent(new GameEvent(EventName.VERSION_OK));
	}
}
