using UnityEngine;

/// <summary>
/// Holds one attack's outcome code and the damage it dealt.
/// </summary>
public class AttackRzt{
	
    public int rzt;  // 1：完全躲开  2：完全抵挡  3：完全命中  4：暴击 
    public int damage;
}
