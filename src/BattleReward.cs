using System.Collections;

/// <summary>
/// What the current battle pays out: exp and gold from the server, items (ids) picked up.
/// </summary>
public class BattleReward
{
	public int exp;
	public int gold;
	public ArrayList items = new ArrayList();
}
