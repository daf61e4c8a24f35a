/*
 * String event names that are passed in GameEvent objects to EventDispather. They are grouped into
 * board events, special-skill events, boss, round and map progress, changes to money, rmb, exp and
 * vitality, shortage notices, name and item changes, and a version notice. A listener matches an
 * event only by exact string equality with the dispatched name.
 */
using UnityEngine;

public class EventName
{
	public static string PATH_CHANGED="PATH_CHANGED";
    public static string BAOBAO_ACTIVE = "BAOBAO_ACTIVE";
    public static string BAOBAO_DISACTIVE="BAOBAO_DISACTIVE";
    /// <summary>
    /// The spelling is part of the value, and listeners must use this same field to match.
    /// </summary>
    public static string BLOCK_DESTORIED = "BLOCK_DESTORIED";
    public static string GET_BOTTLE = "GET_BOTTLE";
    public static string DROP_ITEM = "DROP_ITEM";

    public static string SPEC_SKILL_PLAY = "SPEC_SKILL_PLAY";
    public static string SPEC_SKILL_WANT_PLAY = "SPEC_SKILL_WANT_PLAY";
    public static string SPEC_SKILL_CANCEL = "SPEC_SKILL_CANCEL";

    public static string BOSS_ENTER = "BOSS_ENTER";
    public static string ROUND_CHANGE = "ROUND_CHANGE";
    public static string MAP_WIN = "MAP_WIN";

    public static string MONEY_CHANGED = "MONEY_CHANGED";
    public static string RMB_CHANGED = "RMB_CHANGED";
    public static string EXP_CHANGED = "EXP_CHANGED";
    /// <summary>
    /// GameTimer dispatches this each time it adds a vitality point.
    /// </summary>
    public static string VITALITY_CHANGED = "VITALITY_CHANGED";

	public static string VITALITY_NOT_ENOUGH="VITALITY_NOT_ENOUGH";
    public static string BAOBAOBAG_NOT_ENOUGH = "BAOBAOBAG_NOT_ENOUGH";
    public static string ITEMBAG_NOT_ENOUGH = "ITEMBAG_NOT_ENOUGH";
    public static string GAMER_NAME_CHANGE = "GAMER_NAME_CHANGE";

    public static string ITEM_CHANGE = "ITEM_CHANGE";

    public static string VERSION_OK = "VERSION_OK";
}
