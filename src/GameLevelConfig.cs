/*
 * Holds one level-table row: level, exp threshold, vitality and friends count.
 */
using UnityEngine;

public class GameLevelConfig {
    public int level;
    public int exp;
    public int vitality;
    public int friends;

    public GameLevelConfig() {

    }
}
