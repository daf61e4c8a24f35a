/*
 * Map setup record with rock, hpRock, hpBottle, trap and round values, plus an untyped enemy list.
 */
using UnityEngine;
using System.Collections;

public class MapInfoConfig
{
    public int id;
    public int rock;
    public int hpRock;
    public int hpBottle;
    public int trap;
    public int round;
    public ArrayList enemys = new ArrayList();
}
