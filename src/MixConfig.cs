/*
 * Mix recipe record with an id and up to five item and num pairs.
 */
using UnityEngine;

public class MixConfig
{	
	public int id;
	public int item1;
	public int num1;
	public int item2;
	public int num2;
	public int item3;
	public int num3;
	public int item4;
	public int num4;
	public int item5;
	public int num5;
}
