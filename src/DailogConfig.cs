/*
 * Holds one row of data: character id, side, name and dailog text.
 */
using UnityEngine;

public class DailogConfig
{
    public int charid;
    public int side;
    public string name;
    public string dailog;

    public DailogConfig()
    {

    }
}
