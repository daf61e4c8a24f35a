/*
 * Per-map terrain record holding untyped lists of unmovable entries and enemy points.
 */
using UnityEngine;
using System.Collections;

public class TerrainConfig {
    public int mapId;
    public ArrayList unmovable = new ArrayList();
    public ArrayList enemyPoints = new ArrayList();
}
