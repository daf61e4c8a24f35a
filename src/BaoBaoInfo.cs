/*
 * Records one owned follower's bag slot, character id, level, experience and team slot, and
 * fetches its attribute from config by id and level on every read.
 */
using UnityEngine;

public class BaoBaoInfo {
    public int bagIndex;
    public int charId;
    public int level;
    public int exp;
    public int teamIndex = -1;//在哪个位置，-1为背包

    public Attribute attribute {
        get {
            return Config.GetInstance().GetCharacterConfig(charId, level);
        }
    }

    public BaoBaoInfo(int teamIndex, int charId, int level) {
        this.teamIndex = teamIndex;
        this.charId = charId;
        this.level = level;
    }
}
