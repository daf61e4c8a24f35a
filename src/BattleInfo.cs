/*
 * Static state shared by battle code: five follower slots, the copy info, map infos and the battle
 * reward.
 */
using System.Collections;
using UnityEngine;

public class BattleInfo {

    public static BaoBaoInfo[] baobaoInfos = new BaoBaoInfo[5];

    public static CopyInfo copyInfo;
    public static ArrayList mapInfos = new ArrayList();

    public static BattleReward battleReward = new BattleReward();

    public BattleInfo() {
        
    }
}
