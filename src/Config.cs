using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;



public class Config
{
    /// <summary>
    /// Created on the first GetInstance call; every later call returns this same object.
    /// </summary>
    private static Config instance;
    private Dictionary<int, Attribute> attributeConfigs = new Dictionary<int, Attribute>();
    private Dictionary<int, SkillConfig> skillConfigs = new Dictionary<int, SkillConfig>();
    private Dictionary<int, ItemConfig> itemConfigs = new Dictionary<int, ItemConfig>();
    private Dictionary<int, ChrapterConfig> chrapterConfigs = new Dictionary<int, ChrapterConfig>();
	private Dictionary<int,CopyInfo> copyConfigs=new Dictionary<int, CopyInfo>();
	private Dictionary<int,MapInfoConfig> mapInfoConfigs=new Dictionary<int, MapInfoConfig>();
	private Dictionary<int,HeroAttributeConfig> heroAttributeConfigs=new Dictionary<int, HeroAttributeConfig>();
	private Dictionary<int,BuffConfig> buffConfigs=new Dictionary<int, BuffConfig>();
	private Dictionary<int,EquipUpgradeConfig> upgradeConfigs=new Dictionary<int, EquipUpgradeConfig>();
	private Dictionary<int,MonsterUpgradeConfig> monsterUpgradeConfigs=new Dictionary<int, MonsterUpgradeConfig>();
	/// <summary>
	/// Maps an item id to each MixConfig that lists it in any ingredient slot, filled by
	/// BuildMixConfig.
	/// </summary>
	private Dictionary<int,ArrayList>itemMixConfigs=new Dictionary<int, ArrayList>();
	/// <summary>
	/// Maps a dropped item id to the CopyInfo entries whose maps can drop it, filled by
	/// BuildCopyConfig.
	/// </summary>
	private Dictionary<int,ArrayList>itemFrom=new Dictionary<int, ArrayList>();
	private Dictionary<int,TerrainConfig>terrains=new Dictionary<int, TerrainConfig>();
	private ArrayList mixConfigs=new ArrayList();
    private ArrayList gameLevelConfigs = new ArrayList();
    /// <summary>
    /// Keys 1 to 6 each hold a list of ints, one per table row, so list index is level minus one.
    /// </summary>
    private Hashtable itemExpConfigs = new Hashtable();
    /// <summary>
    /// Holds the same ItemConfig objects as itemConfigs, keyed by their non-zero baobaoId instead
    /// of id.
    /// </summary>
    private Dictionary<int, ItemConfig> baobaoItemConfigs = new Dictionary<int, ItemConfig>();
    private Dictionary<int, BuffConfig> buffs = new Dictionary<int, BuffConfig>();

    private Dictionary<int, GuidStep> guildConfigs = new Dictionary<int, GuidStep>();


    private Dictionary<int, BattleGuidDefind> battleGuidDefindConfigs = new Dictionary<int, BattleGuidDefind>();




    public static Config GetInstance()
    {
        if (instance == null) {
            instance = new Config();
        }

        return instance;
    }

	/// <summary>
	/// Rebuilds every table from scratch, so calling it again drops all earlier data. The call
	/// order matters: map must be built before copy, because BuildCopyConfig reads mapInfoConfigs
	/// to find drop sources, and copy built first would leave itemFrom and itemDropOdds empty. A
	/// malformed number or a repeated key throws and stops loading partway, so the tables not yet
	/// built stay empty.
	/// </summary>
	public void LoadConfig()
    {
        //清除旧的
        attributeConfigs=new Dictionary<int, Attribute>();
        skillConfigs = new Dictionary<int, SkillConfig>();
        itemConfigs = new Dictionary<int, ItemConfig>();
		chrapterConfigs = new Dictionary<int, ChrapterConfig>();
		copyConfigs = new Dictionary<int, CopyInfo>();
		mapInfoConfigs = new Dictionary<int, MapInfoConfig>();
		heroAttributeConfigs = new Dictionary<int, HeroAttributeConfig> ();
		buffConfigs = new Dictionary<int, BuffConfig>();
		upgradeConfigs = new Dictionary<int, EquipUpgradeConfig>();
		monsterUpgradeConfigs = new Dictionary<int, MonsterUpgradeConfig>();
		itemMixConfigs = new Dictionary<int, ArrayList>();
		itemFrom = new Dictionary<int, ArrayList>();
		mixConfigs = new ArrayList();
        gameLevelConfigs = new ArrayList();
        itemExpConfigs = new Hashtable();
        baobaoItemConfigs = new Dictionary<int, ItemConfig>();
        buffs = new Dictionary<int, BuffConfig>();

        guildConfigs = new Dictionary<int, GuidStep>();
        battleGuidDefindConfigs = new Dictionary<int, BattleGuidDefind>();

        
        this.BuildCharacterConfig(Loader.GetConfigText("character"));
        this.BuildSkillConfig(Loader.GetConfigText("skill"));
        this.BuildItemConfig(Loader.GetConfigText("item"));
        this.BuildMapInfoConfig(Loader.GetConfigText("map"));
        this.BuildCopyConfig(Loader.GetConfigText("copy"));
		this.BuildHeroConfig (Loader.GetConfigText ("hero"));
		this.BuildBuffConfig (Loader.GetConfigText ("buff"));
        this.BuildGameConfig(Loader.GetConfigText("game"));
		this.BuildMixConfig(Loader.GetConfigText("mixture"));
        this.BuildExpConfig(Loader.GetConfigText("exp"));
		this.BuildEquipUpgradeConfig(Loader.GetConfigText("equipup"));
		this.BuildMonsterUpgradeConfig(Loader.GetConfigText("monsterup"));
		this.BuildGuildConfig(Loader.GetConfigText("guild"));
        this.BuildBattleGuildConfig(Loader.GetConfigText("battleGuild"));
		// terrains is emptied here, just before its own builder, rather than in the reset block
		// above.
		terrains = new Dictionary<int, TerrainConfig>();
		this.BuildTerrainConfig(Loader.GetConfigText("terrain"));
    }

    /// <summary>
    /// Parses one character per row. Column 4 sets both maxHp and hp, so each character starts at
    /// full health. A repeated id throws ArgumentException from Add.
    /// </summary>
    private void BuildCharacterConfig(string text)
    {
        string[] lines = text.Split('\n');
        for(int i = 1; i < lines.Length; i++)
        {
            string[] values = lines[i].Split('\t');
            if (values[0] == string.Empty)
                continue;
            
            Attribute config = new Attribute();

            config.id = int.Parse(values[0]);
            config.name = values[1];
            config.property = (Property)int.Parse(values[2]);
            config.quality = int.Parse(values[3]);
            config.maxHp = int.Parse(values[4]);
            config.hp = int.Parse(values[4]); 
            config.atk = int.Parse(values[5]);
			config.addhp = int.Parse(values[6]);
			config.addatk = int.Parse(values[7]);
            config.sell = int.Parse(values[8]); 
            config.speed = int.Parse(values[9]);
			config.normalSkill = int.Parse(values[10]);
            config.combo_skill = int.Parse(values[11]);
			// The cell is a pipe-separated list, so "3|5" becomes {3, 5}. An empty cell throws
			// because int.Parse("") fails, so the column needs at least one number.
			config.combo_skill_condition = Array.ConvertAll<string,int>( values[12].Split ('|'), s=>int.Parse(s));
			config.combo_skill_range = Array.ConvertAll<string,int>( values[13].Split ('|'), s=>int.Parse(s));
            config.skill = int.Parse(values[14]);
            config.skill_range = int.Parse(values[15]);
			config.volume = int.Parse(values[16]);
			config.mod = int.Parse(values[17]);
			config.description = values[18];
            
            attributeConfigs.Add(config.id, config);
        }
    }

    /// <summary>
    /// Columns are read out of file order: 9 is range, 10 is buff_odds, 11 and 12 are the sounds,
    /// 13 is desc and 14 is buff_round.
    /// </summary>
    private void BuildSkillConfig(string text)
    {
        string[] lines = text.Split('\n');
        for(int i = 1; i < lines.Length; i++)
        {
            string[] values = lines[i].Split('\t');
            if (values[0] == string.Empty)
                continue;

            SkillConfig config = new SkillConfig();
            
            config.id = int.Parse(values[0]);
            config.name = values[1];
            config.attack_type = (AttRangeType)int.Parse(values[2]);
			config.ai = int.Parse(values[3]);
            config.demageratio = int.Parse(values[4]);
            config.buff = int.Parse(values[5]);
            config.buff_param = int.Parse(values[6]);
			config.target = int.Parse(values[7]);
			config.res = int.Parse(values[8]);
            config.sound1=values[11];
            config.sound2 = values[12];
            config.desc = values[13];

            config.buff_odds = int.Parse(values[10]);
            config.buff_round = int.Parse(values[14]);
            config.range = int.Parse(values[9]);
            
            skillConfigs.Add(config.id, config);
        }
    }

    /// <summary>
    /// Item rows need 25 columns, 0 to 24. An item with a non-zero baobaoId is stored in both
    /// dictionaries as the same object, and a second item with the same baobaoId throws on Add.
    /// </summary>
    private void BuildItemConfig(string text)
    {
        string[] lines = text.Split('\n');
        for(int i = 1; i < lines.Length; i++)
        {
            string[] values = lines[i].Split('\t');
            if (values[0] == string.Empty)
                continue;

            ItemConfig config = new ItemConfig();
            
            config.id = int.Parse(values[0]);
			config.name = values[1];
            config.type = int.Parse(values[2]);
            config.star = int.Parse(values[3]);
			config.property = (Property)int.Parse(values[4]);
			config.crit = int.Parse(values[5]);
            config.atk = int.Parse(values[6]);
			config.addatk = int.Parse(values[7]);
			config.def = int.Parse(values[8]);
			config.adddef = int.Parse(values[9]);
            config.combo_skill = int.Parse(values[10]);
			config.combo_skill_condition = Array.ConvertAll<string,int>( values[11].Split ('|'), s=>int.Parse(s));
			config.combo_skill_range = Array.ConvertAll<string,int>( values[12].Split ('|'), s=>int.Parse(s));
            config.skill = int.Parse(values[13]);
			config.skill_range = int.Parse(values[14]);
			config.buffid = int.Parse(values[15]);
			config.buff_value = int.Parse(values[16]);
			config.sell = int.Parse(values[17]); 
			config.res = values[18];
            config.des = values[19];
			config.baobaoId= int.Parse(values[20]);
            config.exp= int.Parse(values[21]);
            config.maxLevel= int.Parse(values[22]);
            config.subType= int.Parse(values[23]);

            config.rmb = int.Parse(values[24]);

            if (config.baobaoId != 0)
            { 
                this.baobaoItemConfigs.Add(config.baobaoId, config);
            }
            
            this.itemConfigs.Add(config.id, config);
        }
    }

	/// <summary>
	/// Each row is one copy. Column 0 is the chapter id, 1 the copy id, 2 the chapter name, 3 the
	/// copy name, 4 round, 5 to 9 the map ids, 10 exp, 11 gold, 12 cost and 13 the chapter
	/// property. This method relies on mapInfoConfigs being filled already.
	/// </summary>
	public void BuildCopyConfig(string text)
	{
		 string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			CopyInfo config = new CopyInfo();
			
			config.chrapterId = int.Parse(values[0]);
			config.id = int.Parse(values[1]);
		    config.name=values[3];
			
			config.round =int.Parse(values[4]);
			config.maps[0] = int.Parse(values[5]);
			config.maps[1] = int.Parse(values[6]);
			config.maps[2] = int.Parse(values[7]);
			config.maps[3] = int.Parse(values[8]);
			config.maps[4] = int.Parse(values[9]);

			config.exp = int.Parse(values[10]);
			config.gold= int.Parse(values[11]);
			config.cost= int.Parse(values[12]);
			
			copyConfigs.Add(config.id,config);

			// The first row seen for a chapter creates it, so its name and property come from that
			// row only. index is the count before the Add, so chapters are numbered 0, 1, 2 in
			// order of first appearance.
			ChrapterConfig cconfig=null;
			chrapterConfigs.TryGetValue(config.chrapterId,out cconfig);
			if(cconfig==null)
			{
				cconfig=new ChrapterConfig();
				cconfig.id=config.chrapterId;
				cconfig.copyConfigs=new ArrayList();
				cconfig.name=values[2];
				cconfig.index=chrapterConfigs.Count;
				cconfig.property=(Property)int.Parse(values[13]);
				chrapterConfigs.Add(config.chrapterId,cconfig);
			}
			cconfig.copyConfigs.Add(config);

			//唯一掉落策划要求
			for(int j=0;j<config.maps.Length;j++)
			{
				// Map ids with no MapInfoConfig are skipped.
				int mapId=config.maps[j];
				MapInfoConfig mconfig=null;
				mapInfoConfigs.TryGetValue(mapId,out mconfig);
				if(mconfig==null)
					continue;
				foreach(MapEnemyConfig enemyConfig in mconfig.enemys)
				{
					for(int k=0;k<enemyConfig.drops.Length;k++)
					{
						// Every drop of a bigBoss enemy is skipped, so its items never count
						// toward this copy.
						if(enemyConfig.bigBoss)
						   continue;
						 int itemId=enemyConfig.drops[k];
						  if(itemId>0)
						  {
							ArrayList items=null;
						   itemFrom.TryGetValue(itemId,out items);
							//新的赋值，原有的概率最高的重新计算
							if(config.itemDropOdds.ContainsKey(itemId))
							{
								// Keeps the highest odds among all enemies of this copy. If item
								// 501 drops with odds 10 and then with 30, itemDropOdds[501] ends
								// at 30, and a later 20 does not lower it.
								int odds=(int)config.itemDropOdds[itemId];
								if(odds<enemyConfig.odds[k])
								{
									config.itemDropOdds[itemId]=enemyConfig.odds[k];
								}
							}
							else
							{
								config.itemDropOdds.Add(itemId,enemyConfig.odds[k]);
							}
							if(items==null)
							{
								items=new ArrayList();
								 itemFrom.Add(itemId,items);
							}
							
							// The Contains check stops a copy from being listed twice when several
							// maps or enemies drop the same item.
							if(!items.Contains(config))
							{
								items.Add(config);
							}
						  }
					}
					
				}
			}
		}
	}

	/// <summary>
	/// Several rows can share a map id, and each row adds one enemy to that map. Columns 10 to 19
	/// are five pairs of drop id and odds.
	/// </summary>
	public void BuildMapInfoConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			MapInfoConfig config=null;

			int mapid=int.Parse(values[0]);

			mapInfoConfigs.TryGetValue(mapid,out config);
			if(config==null)
			{
				config=new MapInfoConfig();
				config.id=mapid;
				// A new map starts at 10 rounds, and map 1001 starts at 20. Any boss row then sets
				// the round to 20, and no later row lowers it.
				config.round=10;
				if(config.id==1001)
					config.round=20;
				mapInfoConfigs.Add(mapid,config);
			}
			
			MapEnemyConfig enemyConfig=new MapEnemyConfig();

			enemyConfig.id =int.Parse(values[1]);
			enemyConfig.crit =int.Parse(values[2]);
            enemyConfig.hp = int.Parse(values[3]);
			enemyConfig.atk =int.Parse(values[4]);
			enemyConfig.def =int.Parse(values[5]);
			// A flag is false only for the exact text "0"; any other text, including an empty
			// cell, counts as true.
			enemyConfig.boss =values[6]=="0"?false:true;
			enemyConfig.bigBoss=values[7]=="0"?false:true;
			enemyConfig.skill = int.Parse(values[8]);
			enemyConfig.skillCondition = int.Parse(values[9]);
			enemyConfig.drops[0] =int.Parse(values[10]);
			enemyConfig.odds[0] =int.Parse(values[11]);
			enemyConfig.drops[1] =int.Parse(values[12]);
			enemyConfig.odds[1] =int.Parse(values[13]);
			enemyConfig.drops[2] =int.Parse(values[14]);
			enemyConfig.odds[2] =int.Parse(values[15]);
			enemyConfig.drops[3] =int.Parse(values[16]);
			enemyConfig.odds[3] =int.Parse(values[17]);
			enemyConfig.drops[4] =int.Parse(values[18]);
			enemyConfig.odds[4] =int.Parse(values[19]);
			
			 if(enemyConfig.boss)
				config.round=20;
			config.enemys.Add(enemyConfig);
		}
	}

	/// <summary>
	/// Keyed by the level in column 0, so a repeated level throws.
	/// </summary>
	public void BuildHeroConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;

			HeroAttributeConfig config=new HeroAttributeConfig();
			
			config.level =int.Parse(values[0]);
			
			config.hp =int.Parse(values[1]);
			config.atk =int.Parse(values[2]);
			config.def =int.Parse(values[3]);

			heroAttributeConfigs.Add(config.level,config);

		}
	}

	/// <summary>
	/// Only updates maps already built by BuildMapInfoConfig, and rows for unknown maps are
	/// dropped. Columns 3 and 4 are not read.
	/// </summary>
	public void BuildTrapConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			int mapId=int.Parse(values[0]);
			
			MapInfoConfig config=null;
			
			mapInfoConfigs.TryGetValue(mapId,out config);
			if(config==null)
				continue;
			
			
			config.rock=int.Parse(values[1]);
			config.trap=int.Parse(values[2]);
			
			config.hpRock=int.Parse(values[5]);
			config.hpBottle=int.Parse(values[6]);
			
		}
	}

	/// <summary>
	/// Only columns 0, 1 and 3 are read; column 2 is ignored.
	/// </summary>
	public void BuildBuffConfig(string text)
	{
		
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			BuffConfig config = new BuffConfig();
			
			config.id = int.Parse(values[0]);
			config.type=int.Parse(values[1]);
			config.icon=int.Parse(values[3]);

			      buffConfigs.Add(config.id, config);
		}
	}

    /// <summary>
    /// Rows are kept in file order with no key. GetLevelConfigByLevel and GetLevelConfigByExp
    /// therefore need the rows sorted by level, starting at 1.
    /// </summary>
    public void BuildGameConfig(string text) {
        string[] lines = text.Split('\n');
        for (int i = 1; i < lines.Length; i++) {
            string[] values = lines[i].Split('\t');
            if (values[0] == string.Empty) continue;

            GameLevelConfig config = new GameLevelConfig();
            config.level = int.Parse(values[0]);
            config.exp = int.Parse(values[1]);
            config.vitality = int.Parse(values[2]);
            config.friends = int.Parse(values[3]);
            this.gameLevelConfigs.Add(config);
        }
    }

	/// <summary>
	/// Each recipe goes into mixConfigs once and into itemMixConfigs once per non-zero ingredient
	/// slot. If item1 and item3 are both 101, the list for 101 holds this recipe twice.
	/// </summary>
	public void BuildMixConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			MixConfig config = new MixConfig();

			config.id=int.Parse(values[0]);

			config.item1=int.Parse(values[1]);
			config.num1=int.Parse(values[2]);
			config.item2=int.Parse(values[3]);
			config.num2=int.Parse(values[4]);
			config.item3=int.Parse(values[5]);
			config.num3=int.Parse(values[6]);
			config.item4=int.Parse(values[7]);
			config.num4=int.Parse(values[8]);
			config.item5=int.Parse(values[9]);
			config.num5=int.Parse(values[10]);
			
			mixConfigs.Add(config);
			if(config.item1!=0)
			{
				ArrayList items=null;
				if(!itemMixConfigs.ContainsKey(config.item1))
				{
					items=new ArrayList();
				   itemMixConfigs.Add(config.item1,items);
				}
				else
					items=itemMixConfigs[config.item1];
				items.Add(config);
			}
			if(config.item2!=0)
			{
				ArrayList items=null;
				if(!itemMixConfigs.ContainsKey(config.item2))
				{
					items=new ArrayList();
					itemMixConfigs.Add(config.item2,items);
				}
				else
					items=itemMixConfigs[config.item2];
				items.Add(config);
			}
			if(config.item3!=0)
			{
				ArrayList items=null;
				if(!itemMixConfigs.ContainsKey(config.item3))
				{
					items=new ArrayList();
					
					 itemMixConfigs.Add(config.item3,items);
				}
				else
					items=itemMixConfigs[config.item3];
				items.Add(config);
			}
			if(config.item4!=0)
			{
				ArrayList items=null;
				if(!itemMixConfigs.ContainsKey(config.item4))
				{
					items=new ArrayList();
					
					itemMixConfigs.Add(config.item4,items);
				}
				else
					items=itemMixConfigs[config.item4];
				items.Add(config);
			}
			if(config.item5!=0)
			{
				ArrayList items=null;
				if(!itemMixConfigs.ContainsKey(config.item5))
				{
					items=new ArrayList();
					itemMixConfigs.Add(config.item5,items);
				}
				else
					items=itemMixConfigs[config.item5];
				items.Add(config);
			}

		}
	  
	}
    /// <summary>
    /// Column 0 is not read, and row order alone gives the level. Columns 1 to 6 go to keys 1 to 6,
    /// and those keys are the star values used by GetItemExp and getItemLevelByExp.
    /// </summary>
    public void BuildExpConfig(string text) {
        ArrayList list1 = new ArrayList();
        ArrayList list2 = new ArrayList();
        ArrayList list3 = new ArrayList();
        ArrayList list4 = new ArrayList();
        ArrayList list5 = new ArrayList();
        ArrayList list6 = new ArrayList();
        itemExpConfigs[1] = list1;
        itemExpConfigs[2] = list2;
        itemExpConfigs[3] = list3;
        itemExpConfigs[4] = list4;
        itemExpConfigs[5] = list5;
        itemExpConfigs[6] = list6;
        string[] lines = text.Split('\n');
        for (int i = 1; i < lines.Length; i++) {
            string[] values = lines[i].Split('\t');
            if (values[0] == string.Empty) continue;

            list1.Add(int.Parse(values[1]));
            list2.Add(int.Parse(values[2]));
            list3.Add(int.Parse(values[3]));
            list4.Add(int.Parse(values[4]));
            list5.Add(int.Parse(values[5]));
            list6.Add(int.Parse(values[6]));
        }
    }



	/// <summary>
	/// Stored under orgId, not id, so GetUpgradeConfig expects the column 2 value. Two rows with
	/// the same orgId throw.
	/// </summary>
	public void BuildEquipUpgradeConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			EquipUpgradeConfig  config=new EquipUpgradeConfig();
			
			config.id =int.Parse(values[0]);
			config.name =values[1];
			config.orgId =int.Parse(values[2]);
			config.item1 =int.Parse(values[3]);
			config.num1 =int.Parse(values[4]);
			config.item2 =int.Parse(values[5]);
			config.num2 =int.Parse(values[6]);
			config.item3 =int.Parse(values[7]);
			config.num3 =int.Parse(values[8]);
			config.item4 =int.Parse(values[9]);
			config.num4 =int.Parse(values[10]);
			config.item5 =int.Parse(values[11]);
			config.num5 =int.Parse(values[12]);
			
			upgradeConfigs.Add(config.orgId, config);
			
		}
	}

	/// <summary>
	/// Uses the same layout and orgId keying as BuildEquipUpgradeConfig.
	/// </summary>
	public void BuildMonsterUpgradeConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			MonsterUpgradeConfig  config=new MonsterUpgradeConfig();
			
			config.id =int.Parse(values[0]);
			config.name =values[1];
			config.orgId =int.Parse(values[2]);
			config.item1 =int.Parse(values[3]);
			config.num1 =int.Parse(values[4]);
			config.item2 =int.Parse(values[5]);
			config.num2 =int.Parse(values[6]);
			config.item3 =int.Parse(values[7]);
			config.num3 =int.Parse(values[8]);
			config.item4 =int.Parse(values[9]);
			config.num4 =int.Parse(values[10]);
			config.item5 =int.Parse(values[11]);
			config.num5 =int.Parse(values[12]);
			
			monsterUpgradeConfigs.Add(config.orgId, config);
			
		}
	}


	public void BuildGuildConfig(string text)
	{
		string[] lines = text.Split('\n');
		for(int i = 1; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			
			GuidStep  config=new GuidStep();
			
			config.id =int.Parse(values[0]);
			config.pointObjectName =values[1];
			config.text =values[2];
			config.save =values[3];
			// brek is true only for the exact text "1".
			config.brek =values[4]=="1"?true:false;
			config.type =int.Parse(values[5]);
            
            this.guildConfigs.Add(config.id, config);
		}
	}

	public void BuildTerrainConfig(string text)
	{
		string[] lines = text.Split('\n');
		TerrainConfig config=null;
		for(int i = 0; i < lines.Length; i++)
		{
			string[] values = lines[i].Split('\t');
			if (values[0] == string.Empty)
				continue;
			if(i%Constance.h==0)
			{
				config=new TerrainConfig();
				config.mapId=int.Parse(values[0]);
				terrains.Add(config.mapId,config);
			}
			// i%Constance.h is the row inside the block.
			int y=i%Constance.h;
			// Cells that begin with "m" become enemy points, and cells equal to "0" become
			// unmovable points, both at (x, y); any other text adds nothing. For example, on line
			// Constance.h + 2, values[5] gives the point (4, 2) in the second map.
			for(int x=0;x<Constance.w;x++)
			{
				string cell=values[x+1];
				if(cell.StartsWith("m"))
					config.enemyPoints.Add(new Point(x,y));
				else if(cell=="0")
					config.unmovable.Add(new Point(x,y));
			}
		}
	}

    /// <summary>
    /// The JSON root is an object whose keys are numeric ids. Each value holds "map", "enemy",
    /// "path", "drop" and an optional "hp". The entry is added before it is filled, so a failure
    /// partway leaves a partly filled definition in the table.
    /// </summary>
    public void BuildBattleGuildConfig(string text) {

        Dictionary<string, object> dic = Json.Deserialize(text) as Dictionary<string, object>;

        foreach (KeyValuePair<string, object> item in dic)
        {
            Dictionary<string, object> json = item.Value as Dictionary<string, object>;

            BattleGuidDefind defind = new BattleGuidDefind();
            battleGuidDefindConfigs.Add(int.Parse(item.Key), defind);

            List<object> mapList = json["map"] as List<object>;
            for (int i = 0; i < mapList.Count; i++ )
            {
                // The flat map list is laid out row by row: with width w, index i goes to row i /
                // w and column i % w, so index w + 1 lands at [1, 1].
                defind.map[i / Constance.w, i % Constance.w] = (int)mapList[i];
            }

            //enemy
            List<object> enemyList = json["enemy"] as List<object>;
            for (int i = 0; i < enemyList.Count; i++ )
            {
                // Each enemy is a two-element list, read as x and then y.
                Point p = new Point(
                    (int) ((List<object>) enemyList[i]) [0],
                    (int) ((List<object>) enemyList[i]) [1]

                );
                defind.enemy.Add(p);
            }

            List<object> pathList = json["path"] as List<object>;
            for (int i = 0; i < pathList.Count; i++)
            {
                // Each path is a list of [x, y] pairs and is kept as an ArrayList of Point.
                List<object> pointList = pathList[i] as List<object>;
                ArrayList path = new ArrayList();
                for (int j = 0; j < pointList.Count; j++ )
                {
                    Point p = new Point(
                        (int)((List<object>)pointList[j])[0],
                        (int)((List<object>)pointList[j])[1]
                    );
                    path.Add(p);
                }
                defind.paths.Add(path);
            }

            List<object> dropList = json["drop"] as List<object>;
            for (int i = 0; i < dropList.Count; i++ )
            {
                defind.drop.Add((Property)(int) dropList[i]);
            }
            // The list is reversed after filling, so the last drop listed in the JSON comes first.
            defind.drop.Reverse();

            // hp is optional; without it, hpPoint keeps whatever BattleGuidDefind sets.
            if (json.ContainsKey("hp"))
            {
                List<object> hpList = json["hp"] as List<object>;
                defind.hpPoint = new Point((int)hpList[0], (int)hpList[1]);
            }

           

        }
    }

    /// <summary>
    /// Returns config.Clone() rather than the stored entry, or null when the baobao id is unknown.
    /// </summary>
    public ItemConfig GetItemConfigByBoabaoId(int id)
    {
        ItemConfig config;
        this.baobaoItemConfigs.TryGetValue(id, out config);
		if(config==null)
			return null;
		config=config.Clone();
        return config;
    }

	/// <summary>
	/// Returns the stored chapter itself, or null, so changes a caller makes stay in the table.
	/// </summary>
	public ChrapterConfig GetChrapterConfig(int id)
	{
		ChrapterConfig config=null;
		chrapterConfigs.TryGetValue(id,out config);
		
		return config;
	}

    /// <summary>
    /// Hands out the live dictionary, so adding or removing entries changes the table for every
    /// caller.
    /// </summary>
    public Dictionary<int, ChrapterConfig> GetChrapterConfigs()
    {
        return this.chrapterConfigs;
    }

	public EquipUpgradeConfig GetUpgradeConfig(int id)
	{
		EquipUpgradeConfig config=null;
		upgradeConfigs.TryGetValue(id,out config);
		
		return config;
	}

	public MonsterUpgradeConfig GetMonsterUpgradeConfig(int id)
	{
		MonsterUpgradeConfig config=null;
		monsterUpgradeConfigs.TryGetValue(id,out config);
		
		return config;
	}
    /// <summary>
    /// level counts from 1, so level 1 reads index 0. A star outside 1 to 6 gives a null list, and
    /// a level past the table throws.
    /// </summary>
    public int GetItemExp(int level, int star) {
        ArrayList list = itemExpConfigs[star] as ArrayList;
        return (int)list[level - 1];
    }
    /// <summary>
    /// Scans from the top level down and returns the highest level whose required exp is at most
    /// exp. With {0, 100, 300} and exp 150, index 2 fails and index 1 matches, which gives level 2;
    /// exp below every entry gives 1.
    /// </summary>
    public int getItemLevelByExp(int exp, int star) {
        ArrayList list = itemExpConfigs[star] as ArrayList;
        for (int i = list.Count - 1; i >= 0; i--) {
            int needExp = (int)list[i];
            if (needExp <= exp) return i + 1;
        }
        return 1;
    }
    /// <summary>
    /// There is no null check: an unknown id leaves config null, and Clone throws
    /// NullReferenceException. level is set only on the returned clone.
    /// </summary>
    public Attribute GetCharacterConfig(int id, int level = 1)
    {
        Attribute config;
        attributeConfigs.TryGetValue(id, out config);
        config = config.Clone();
        config.level=level;
        return config;
    }

    public SkillConfig GetSkillConfig(int id)
    {
        SkillConfig config;
        skillConfigs.TryGetValue(id, out config);
		if(config==null)
			return null;
		return config.Clone();
    }

    /// <summary>
    /// level is set on the object that Clone returns; an unknown id gives null.
    /// </summary>
    public ItemConfig GetItemConfig(int id,int level=1)
    {
        ItemConfig config;
        this.itemConfigs.TryGetValue(id, out config);
		if(config==null)
			return null;
		config=config.Clone();

        config.level = level;

        return config;
    }

	public BuffConfig GetBuffConfig(int  buffId)
	{
		BuffConfig config=null;
		
		buffConfigs.TryGetValue (buffId,out config);


        if (config == null) {
            return null;
        }
		
		
		return config.Clone();
		
	}



	public CopyInfo GetCopyInfo(int id)
	{
		CopyInfo config=null;
		copyConfigs.TryGetValue(id,out config);
		
		return config;
	}

	public MapInfoConfig GetMapInfoConfig(int id)
	{
		MapInfoConfig config=null;
		mapInfoConfigs.TryGetValue(id,out config);
		
		return config;
	}

	public ArrayList GetMixConfigs()
	{
		
		  return  mixConfigs;
	}

    /// <summary>
    /// level must be from 1 to Count. Any other value throws from the list index before the null
    /// check runs.
    /// </summary>
    public GameLevelConfig GetLevelConfigByLevel(int level) {
        GameLevelConfig config = gameLevelConfigs[level - 1] as GameLevelConfig;
        if (config == null) {
            Debug.Log("ERORR __________ level = " + level);
            return gameLevelConfigs[0] as GameLevelConfig;
        }
		return config;
	}

    /// <summary>
    /// Scans from the end and returns the highest level whose exp is at most exp. If exp is below
    /// every threshold, it falls back to the first row. An empty table throws.
    /// </summary>
    public GameLevelConfig GetLevelConfigByExp(int exp) {
        for (int i = gameLevelConfigs.Count - 1; i >= 0; i--) {
            GameLevelConfig config = gameLevelConfigs[i] as GameLevelConfig;
            if (config.exp <= exp) return config;
        }
        return gameLevelConfigs[0] as GameLevelConfig;
    }

	public ArrayList GetItemFromMapList(int itemId)
	{
		ArrayList list=null;
		itemFrom.TryGetValue(itemId,out list);
		return list;
	}

    public GuidStep GetGuildStep(int id) {
        GuidStep config = null;
        guildConfigs.TryGetValue(id, out config);
        return config;
    }
	public HeroAttributeConfig GetHeroAttributeConfig(int level)
	{
		HeroAttributeConfig config=null;
		heroAttributeConfigs.TryGetValue(level,out config);
		
		
		return config;
	}

	/// <summary>
	/// TryGetValue overwrites config, so an unknown id returns null, not the object created above.
	/// </summary>
	public BattleGuidDefind GetBattleGuildDefind(int id)
	{
		BattleGuidDefind config=new BattleGuidDefind();
        
		battleGuidDefindConfigs.TryGetValue(id,out config);
		return config;
	}
	/// <summary>
	/// Returns the live list of recipes that use the item, or null when no recipe uses it.
	/// </summary>
	public ArrayList GetMixConfigsByItem(int item)
	{
		ArrayList list=null;
		itemMixConfigs.TryGetValue(item,out list);
		
		return list;
	}

	/// <summary>
	/// Returns null when the terrain text had no block for mapId.
	/// </summary>
	public TerrainConfig GetTerrainConfig(int mapId)
	{
		TerrainConfig config=null;
		terrains.TryGetValue(mapId,out config);
		
		return config;
	}
}
