/*
 * Global constants and shared settings: five block sprites loaded from Resources, two run flags,
 * and the size and spacing of a 7-wide, 9-high grid.
 */
using UnityEngine;

public class Constance
{
	/// <summary>
	/// Resources.Load runs when the class is first used, and it gives null if the asset is missing.
	/// </summary>
	public static Sprite blank=Resources.Load<Sprite>("Image/Block/0");
    public static Sprite blue = Resources.Load<Sprite>("Image/Block/1");
    public static Sprite red = Resources.Load<Sprite>("Image/Block/2");
    public static Sprite green = Resources.Load<Sprite>("Image/Block/3");
    public static Sprite yellow = Resources.Load<Sprite>("Image/Block/4");

    public static bool RUNNING = true;
    public static bool SPEC_RUNNING = false;

	public const int w=7;
	public const int h=9;

    public static float GRID_GAP = 0.27f;
    public const float block_w = 0.9f;
}
