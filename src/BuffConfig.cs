using UnityEngine;

/// <summary>
/// One row of the buff table; param, round, value and activeOne are filled per use. Buffs are
/// equal when their ids are, so Role.AddBuff finds an active buff of the same kind.
/// </summary>
public class BuffConfig
{
	public int id;
	public int type;
	public int icon;
	public int param;
	public int round;
	public int value;
	public GameObject activeOne;

	public BuffConfig Clone()
	{
		return (BuffConfig)MemberwiseClone();
	}

	public override bool Equals(object obj)
	{
		BuffConfig b = obj as BuffConfig;
		return b != null && b.id == id;
	}

	public override int GetHashCode()
	{
		return id;
	}
}
