/*
 * Holds one upgrade rule; Config fills it from a tab-separated row and keys it by orgId, with five
 * item and count pairs.
 */
using UnityEngine;


	public class EquipUpgradeConfig
	{
		public int id;
		public string name;
		public int orgId;
		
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


		 public  EquipUpgradeConfig()
		{
			
			
		}
		
		
		
	}
