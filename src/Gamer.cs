/*
 * Static store of the signed-in player's state: identity, level, equipped items, currencies,
 * vitality and exp. It also holds lists of friends, bag items, baobaos, mails and applys, plus
 * daily markers, sign-in data, capacity counts and month-card status. Other classes read and write
 * these fields directly, with no checks here.
 */
using UnityEngine;
using System.Collections;

public class Gamer
{
    public static string platformName = string.Empty;
    public static string platformSID = "YOUR_PLATFORM_SID";
    public static string id = string.Empty;
    public static string name;
    public static int level = 1;
    public static ItemConfig weapon;
    public static ItemConfig armor;
    public static int rmb;
    public static int money;
    public static int vitality;
    public static int exp;
    public static int friendly;
    /// <summary>
    /// Current guide step id. Guid starts from it, advances it, and sets it to 999 when no further
    /// step exists.
    /// </summary>
    public static int guildStep;

    public static ArrayList friendIds = new ArrayList();
    public static ArrayList friends = new ArrayList();
    public static ArrayList bag = new ArrayList();
    public static ArrayList baobaos = new ArrayList();
	public static ArrayList mailList=new ArrayList();
    public static ArrayList applys = new ArrayList();

    public static int lastNiudanDay = 0;
    public static int lastFriendlyNiudanDay = 0;
    public static int finishedCopyId = 0;

    public static int signMonth;
    public static int signTime;

    public static int bagCount;
    public static int baobaoCount;
    public static int friendCount;

    /// <summary>
    /// While this is null, GameTimer skips its refill, and its vitality field is the refill cap.
    /// </summary>
    public static GameLevelConfig levelConfig;

    public static bool hasMonthCard = false;
    public static int monthCardRemainDay = 0;       //月卡剩余天数
    public static int monthCardReward = 0;          //月卡领取的次数
    public static bool monthCardSignToday = false;  //月卡是否已经领取
}
