/*
 * Runs one battle as a frame-driven state machine in Update: it spawns the team, builds a grid of
 * coloured tiles, places enemies and items, then loops through the player drawing a path, the hero
 * acting, tiles dropping, enemies moving and attacking, and the end-of-round check. The state
 * lives in the static field state, and WaitToNextState inserts timed pauses between phases. The
 * player's drag builds selectedList, which DoHeroAction turns into the hero's move path. Static
 * tables map roles to the grid cells they cover and back, and static helpers reach this instance
 * through the game field, so Start must run before any of them. A separate static Attack computes
 * damage from two attribute sets and the current combo count.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic;

public class Game : MonoBehaviour 
{ 
	/// <summary>
	/// Index into BattleInfo.mapInfos of the floor being played; ENEMY_ACTION_END advances it when
	/// a floor is cleared.
	/// </summary>
	private  int mapIndex = 0;
	/// <summary>
	/// Rounds used on the current floor, counted against mapInfo.round; once that limit is reached,
	/// each further round drains the hero's HP.
	/// </summary>
	private  int round = 0;

	private MapInfo mapInfo;
	private TerrainConfig mapTerrainConfig;
	public  GameObject block_pre;
	/// <summary>
	/// Indexed [row, column], that is [y, x]; GetBlock swaps the arguments into this order.
	/// </summary>
	private Block[,] blocks = new Block[Constance.h,Constance.w];
	
	public  GameObject[] arrow_pres;
	
	
	public  GameObject enemy_pre;
	public  GameObject baobao_pre; 
	public  GameObject addtionNum_pre; 
	public  GameObject exitEffect_pre; 
	/// <summary>
	/// Static so that the static AddEnemy and RmoveEnemy can reach it; REBUILDING replaces it with
	/// a new list for each floor.
	/// </summary>
	private static ArrayList enemys = new ArrayList();
	/// <summary>
	/// Set in Start; every static helper that instantiates a prefab or reads the grid dereferences
	/// it.
	/// </summary>
	private static Game game;
	
	private MapEnemyInfo bigBossInfo;
	public  GameObject rock_pre;
	public  GameObject hpBottle_pre;
	public  GameObject trap_pre;
	
	/// <summary>
	/// The path being drawn, starting with the hero's tile; DoHeroAction consumes it, and several
	/// places reset it to a new empty list.
	/// </summary>
	private ArrayList selectedList = new ArrayList();
	
	/// <summary>
	/// Role to the list of Vector2 cells it covers; it mirrors positionObjectTable, and
	/// UpdatePosition and RemovePosition keep the two in step.
	/// </summary>
	public static Dictionary<Role,ArrayList> objectPositionTable = new Dictionary<Role,ArrayList>();
	/// <summary>
	/// Cell to the roles standing on it; GetGameObjectsByPosition adds an empty list for any cell
	/// it is asked about.
	/// </summary>
	public static Dictionary<Vector2,ArrayList> positionObjectTable = new Dictionary<Vector2,ArrayList>();
	/// <summary>
	/// Rocks, traps and HP bottles keyed by Point.ToVector3(); a key being present is what the Add
	/// methods test to find a cell occupied.
	/// </summary>
	public static Dictionary<Vector3, GameObject> objects = new Dictionary<Vector3, GameObject>();
	
	private ArrayList baobaos = new ArrayList();
	private ArrayList activeEnemys = new ArrayList();
	private ArrayList  arrowList = new ArrayList();
	private ArrayList  addtionNumList = new ArrayList();
	/// <summary>
	/// Number of colours CreateBlock picks from when it randomises a tile.
	/// </summary>
	private int colorCount = 4;
	
	
	/// <summary>
	/// Static and public, so other code can change the phase; HeroResurgence sets it directly.
	/// </summary>
	public static GameState state = GameState.STATE_GAMER_NEW_START;
	private GameState next_state;
	/// <summary>
	/// Seconds left before STATE_WAIT hands over to next_state.
	/// </summary>
	private float stateWaitTime;
	
	public MainRole hero;
	
	private Role  specSkillRole;
	private Block heroBlock;
	private Property selectedProperty;
	
	public GameObject cursor;
	/// <summary>
	/// Combo counter, reset to 0 each time the player phase begins; Attack adds 0.1 per hit above
	/// one, so hit 4 adds 0.3 to the multiplier.
	/// </summary>
	public static int hit = 0;
	
	public GameObject bgMask;
	public GameObject animationMask;
	public  BattleRange range;
	
	public BattleGuidHand guidHand;

	/// <summary>
	/// Time of the last single-tap clear; a second release within 0.3 s of it commits a one-tile
	/// path instead.
	/// </summary>
	private float oneClickTime = 0;
	
	public BattleUI battleUI;
	
	private BattleGuidDefind guidDefind;
	
	// Use this for initialization
    void Start() 
	{ 
		// Must come first: the static helpers called later in this battle read game.
		game = this;
		hit = 0;
		bgMask.SetActive(false);
		cursor.SetActive(false);
		hero = GameObject.Find("Hero").GetComponent<MainRole>();

		Constance.RUNNING = true;
		
		// Special-skill requests arrive as events; OnDestroy removes exactly these three handlers.
		EventDispather.AddEventListener(EventName.SPEC_SKILL_PLAY,PlaySpecSkill);
		EventDispather.AddEventListener(EventName.SPEC_SKILL_WANT_PLAY,WantPlaySpecSkill);
		EventDispather.AddEventListener(EventName.SPEC_SKILL_CANCEL,specSkillCancel);
		state = GameState.STATE_GAMER_NEW_START;
		
		BMGPlayer.PlayMusic("battle",true);
		Umeng.GA.StartLevel(BattleInfo.copyInfo.id.ToString());
	}
	
	void OnDestroy()
	{
		EventDispather.RemoveEventListener(EventName.SPEC_SKILL_PLAY,PlaySpecSkill);
		EventDispather.RemoveEventListener(EventName.SPEC_SKILL_WANT_PLAY,WantPlaySpecSkill);
		EventDispather.RemoveEventListener(EventName.SPEC_SKILL_CANCEL,specSkillCancel);
	}
    // Update is called once per frame
    void Update() 
	{ 
		// While the guide mask is up, the whole battle, SkillManager included, is frozen.
		if(Guid.isMask())
		{
			return;
		}
		SkillManager.Update();
		switch(state)
		{
		case GameState.STATE_GAMER_NEW_START:
			// Team members come from BattleInfo slots, with empty slots skipped, so baobaos can
			// hold fewer entries than there are slots.
			baobaos = new ArrayList();
			foreach(BaoBaoInfo info in BattleInfo.baobaoInfos)
			{
				if(info != null)
				{
					baobaos.Add(CreateBaoBao(info.teamIndex,info.charId,info.level));
				}
			}
			
			
			
			
			// The tables are replaced with new objects rather than cleared, so any earlier
			// reference to the old dictionaries no longer sees updates.
			objectPositionTable = new Dictionary<Role, ArrayList>();
			positionObjectTable = new Dictionary<Vector2, ArrayList>();
			WaitToNextState(GameState.STATE_GAME_REBUILDING,2);
			// The mask tweens from the origin to y -5000, sliding off screen; HERO_TONEXT reuses
			// this tween with only its start point changed.
			animationMask.transform.localPosition = Vector3.zero;
			animationMask.GetComponent<TweenPosition>().from = Vector3.zero;
			animationMask.GetComponent<TweenPosition>().to = new Vector3(0,-5000,0);
			animationMask.GetComponent<TweenPosition>().ResetToBeginning();
			animationMask.GetComponent<TweenPosition>().PlayForward();
			break;
		case GameState.STATE_GAME_REBUILDING:
			battleUI.ShowFloor(mapIndex);
			// Every per-floor collection is rebuilt here, so stale enemies, tiles and items from
			// the previous floor cannot survive into the next.
			enemys = new ArrayList();
			objectPositionTable = new Dictionary<Role, ArrayList>();
			positionObjectTable = new Dictionary<Vector2, ArrayList>();
			//Destroy all old block
			for(int i = 0 ; i < Constance.h ;i++)
			{
				for(int j = 0 ; j < Constance.w ; j++)
				{
					if(blocks[i,j] != null)
					{
						Destroy(blocks[i,j].gameObject);
						blocks[i,j] = null;
					}
				}
			}
			
			//Destroy all old GameObjects
			foreach(KeyValuePair<Vector3,GameObject> o in objects)
			{
				Destroy(o.Value);
			}
			// Clear first, so the destroyed objects are dropped from the dictionary before it is
			// replaced.
			objects.Clear();
			objects = new Dictionary<Vector3, GameObject>();
			Rock.rocks = new ArrayList();
			Trap.traps = new ArrayList();
			HPBottle.bottles = new ArrayList();
			
			selectedList = new ArrayList();
			arrowList = new ArrayList();
			addtionNumList = new ArrayList();
			state = GameState.STATE_GAMER_CREAT_ROLE;
			break;
		case GameState.STATE_GAMER_CREAT_ROLE:
			// Loads floor data for mapIndex; the terrain config and guide definition are each
			// allowed to be null, and later code branches on that.
			mapInfo = BattleInfo.mapInfos[mapIndex] as MapInfo;
			mapTerrainConfig = Config.GetInstance().GetTerrainConfig(mapInfo.mapId);
			guidDefind = Guid.GetBattleGuildDefind(mapInfo.mapId);
			round = 0;
			EventDispather.DispatchEvent(new GameEvent(EventName.ROUND_CHANGE,new object[]{round,mapInfo.round}));
			
			//creat block
			BuildBlock();
			//////////creat enemy
			CreateEnemy();
			//creat gamer
			hero.transform.position = new Point(3,11).ToVector3();
			// The hero is placed at row 11 and walks to row 8, its starting cell, where
			// UpdatePosition registers it.
			hero.MoveTo(new Point(3,8).ToVector3());
			hero.SetPoint(new Point(3,8));
			hero.SetDirection(MoveDirection.UP);
			hero.gameObject.SetActive(true);
			hero.CleanBuff();
			UpdatePosition(hero,3,8);
			
			/////////creat item
			Rock.rocks = new ArrayList();
			HPBottle.bottles = new ArrayList();
			Trap.traps = new ArrayList();
			// Random rocks, bottles and traps are placed only on floors without a terrain config.
			if(mapTerrainConfig == null)
			{
				for(int i = 0 ; i < mapInfo.rock ; i++)
				{
					AddRock(false);
				}
				
				for(int i = 0 ; i < mapInfo.hpBottle ; i++)
				{
					// A guided floor with an hpPoint places every bottle at that one point;
					// AddHPBottle(Point) replaces any bottle already there.
					if(guidDefind == null || guidDefind.hpPoint == null)
					{
						AddHPBottle();
					}
					else
					{
						AddHPBottle(guidDefind.hpPoint);
					}
				}
				
				for(int i = 0 ; i < mapInfo.hpRock ; i++)
				{
					AddRock(true);
				}
				
				for(int i = 0 ; i < mapInfo.trap ; i++)
				{
					AddTrap();
				}
			}
			WaitToNextState(GameState.STATE_BLOCK_FIRST_DROP,2);
			break;
		case GameState.STATE_BLOCK_FIRST_DROP:
			// BuildBlock created the tiles at scale zero; each Show is staggered by a random 0–0.5
			// s delay.
			for (int i = 0; i < Constance.h; i++)
			{
				for(int j = 0 ; j < Constance.w ;j++)
				{
					blocks[i,j].Invoke("Show",UnityEngine.Random.Range(0.0f,0.5f));
				}
			}
			WaitToNextState(GameState.STATE_BOSS_ENTER,2);
			break;
		case GameState.STATE_BOSS_ENTER:
			// Every boss plays its entrance after 2 s, and the 4 s wait lets it finish before
			// input opens; with no boss the player phase starts at once.
			bool hasBoss = false;
			foreach(Enemy e in enemys)
			{
				if(e.IsBoss())
				{
					hasBoss = true;
					e.Invoke("PlayBossEnter",2);
				}
			}
			if(hasBoss)
			{
				EventDispather.DispatchEvent(new GameEvent(EventName.BOSS_ENTER));
				WaitToNextState(GameState.STATE_GAMER_OPERAT_PRE,4);
			}
			else
			{
				state = GameState.STATE_GAMER_OPERAT_PRE;
			}
			break;
		case GameState.STATE_GAMER_OPERAT_PRE:
			// Starts the combo count for this turn from zero.
			hit = 0;
			// A dizzy hero skips its own turn and goes straight to the enemy phase.
			if(hero.IsDizzy())
			{
				state = GameState.STATE_EXECUTE_ENEMY_BUFF;
			}
			else
			{
				// Marks the volume-by-volume square each enemy occupies; an enemy with volume 2 at
				// (3,1) holds (3,1), (4,1), (3,2) and (4,2).
				foreach(Enemy e in enemys)
				{
					Attribute attribute = e.GetAttribute();
					int x = e.currentPoint.x;
					int y = e.currentPoint.y;
					ArrayList list = new ArrayList();
					for(int i = x ; i < x + attribute.volume ;i++)
					{
						for(int j = y ; j < y + attribute.volume ; j++)
						{
							list.Add(blocks[j,i]);
						}
					}
					e.SetHoldBlocks(list);
				}
				// Makes the hero's cell the neutral, white start tile of any path.
				SetHeroBlock(hero.currentPoint.x,hero.currentPoint.y);
				Guid.PlayCurrent(1);
				if(guidDefind != null)
				{
					// Fetches the guide path for this round, which OPERAT draws once and then
					// discards.
					guidPath = guidDefind.GetPath(round);
					
				}
				state = GameState.STATE_GAMER_OPERAT;
			}
			// The hero's buffs tick once per round value, so re-entering this state on the same
			// round does not tick them twice.
			if(heroBuffRound != round)
			{
				hero.UpdateBuff();
				heroBuffRound = round;
			}
			break;
		case GameState.STATE_GAMER_OPERAT:

			// Arrows, guide hand and tile locks are set up only on the first frame after the path
			// is fetched.
			if(guidPath != null)
			{
				ShowGuidDefindPath();
				ShowGuidPathHand();
				FixGuidBlock();
				guidPath = null;
			}
			ShowArrow();
			// True once the player has released a path that may be played.
			if(GamerOperatorState())
			{
				HideGuidPathHand();
				state = GameState.STATE_HERO_ACTION;
				Guid.PlayCurrent(4);
				return;
			}
			if(Input.GetMouseButtonUp(0))
			{
				HideEnemyRange();
			}
			break;
		case GameState.STATE_SPCESKILL_PRE:
			break;
		case GameState.STATE_SPCESKILL:
			// Waits for the skill animation; the round-- offsets the round++ in ENEMY_ACTION_END,
			// so a special skill does not use up a round.
			if(!specSkillRole.IsAction())
			{
				foreach(Enemy e in enemys)
				{
					if(e.IsDead())
					{
						e.PlayDead();
					}
				}
				round--;
				HideEnemyRange();
				BlockDrop();
				WaitToNextState(GameState.STATE_ENEMY_ACTION_END,0.7f);
			}
			break;
		case GameState.STATE_HERO_ACTION:
			HideEnemyRange();
			// Called every frame in this state, but only the first call does work, because it
			// empties selectedList.
			DoHeroAction();
			if(hero.IsAction())
			{
				return;
			}
			if(hero.IsDead())
			{
				state = GameState.STATE_ENEMY_ACTION_END;
				return;
			}
			
			// isBreak ends the hero's turn without a combo: the path marks are cleared, and the
			// enemies go idle and tick their buffs.
			if(hero.isBreak)
			{
				for (int i = 0; i < Constance.h; i++)
				{
					for(int j = 0 ; j < Constance.w ;j++)
					{
						blocks[i,j].selected = false;
					}
				}
				foreach(GameObject o in arrowList)
				{
					Destroy(o);
				}
				foreach(GameObject o in addtionNumList)
				{
					Destroy(o);
				}
				addtionNumList.Clear();
				arrowList.Clear();
				foreach(Enemy e in enemys)
				{
					e.Idle();
					e.UpdateBuff();
					if(e.IsDead())
					{
						e.PlayDead();
					}
				}
				
				WaitToNextState(GameState.STATE_BLOCK_DROP,0.7f);
			}
			else
			{
				// Otherwise the combo skill plays, and PLAY_SKILL waits for it.
				state = GameState.STATE_PLAY_SKILL;
				hero.ComboSkill();
			}
			break;
		case GameState.STATE_PLAY_SKILL:
			if(hero.IsAction())
			{
				return;
			}
			// Any team member still active in the scene is taken as still playing, so the state
			// waits.
			foreach(BaoBao baobao in baobaos)
			{
				if(baobao.gameObject.activeSelf)
				{
					return;
				}
			}
			foreach(Enemy e in enemys)
			{
				if(e.IsDead())
				{
					e.PlayDead();
				}
			}
			WaitToNextState(GameState.STATE_BLOCK_DROP,0.7f);
			break;
		case GameState.STATE_BLOCK_DROP:
			BlockDrop();
			WaitToNextState(GameState.STATE_EXECUTE_ENEMY_BUFF,1);
			break;
		case GameState.STATE_EXECUTE_ENEMY_BUFF:
			// Dizzy enemies are left out of both the move and the attack passes of this round.
			activeEnemys.Clear();
			foreach(Enemy e in enemys )
			{
				if(!e.IsDizzy())
				{
					activeEnemys.Add(e);
				}
			}
			Guid.PlayCurrent(2);
			state = GameState.STATE_ENEMY_MOVE;
			break;
		case GameState.STATE_ENEMY_MOVE:
			// Enemies act in order: each idle one is started, and the pass returns until the
			// current one reports it has acted, so they move one after another.
			foreach(Enemy e in activeEnemys)
			{
				if(e.IsIdle())
				{
					e.ActionMove();
				}
				if(!e.IsActed())
				{
					return;
				}
			}
			foreach(Enemy e in activeEnemys )
			{
				e.Idle();
			}
			state = GameState.STATE_ENEMY_ATTACK;
			break;
		case GameState.STATE_ENEMY_ATTACK:
			foreach(Enemy e in activeEnemys)
			{
				if(e.IsIdle())
				{
					e.Attack();
				}
				if(!e.IsActed())
				{
					return;
				}
			}
			// Buffs tick for every enemy, including dizzy ones that did not act.
			foreach(Enemy e in enemys )
			{
				e.Idle();
				e.UpdateBuff();
				if(e.IsDead())
				{
					e.PlayDead();
				}
			}
			Guid.PlayCurrent(3);
			state = GameState.STATE_ENEMY_ACTION_END;
			break;
		case GameState.STATE_ENEMY_ACTION_END:		
			// An empty enemy list means the floor is cleared; otherwise the round is counted and
			// the hero is checked for death.
			if(enemys.Count == 0 )
			{
				//Map End Win
				mapIndex++;
				if(BattleInfo.mapInfos.Count > mapIndex )
				{
					EventDispather.DispatchEvent(new GameEvent(EventName.MAP_WIN,new object[]{round,mapInfo.round - round}));
					state = GameState.STATE_HERO_TONEXT;
				}
				else
				{
					// On the last floor a stored big boss delays victory; the wait's target is
					// STATE_WAIT itself, so play holds there until state, which is public, is
					// given another value.
					if(bigBossInfo != null)
					{
						battleUI.ShowBigBoss(mapInfo);
						WaitToNextState(GameState.STATE_WAIT,1);
					}
					else
					{
						state = GameState.STATE_WIN;
					}
				}
			}
			else
			{
				// Past the limit the drain is a tenth of max HP per round, for example 50 for a
				// max HP of 500, and it can kill the hero, which the next check handles.
				if(round < mapInfo.round)
				{
					round++;
				}
				else
				{
					//进入衰弱时间，每次回合扣HP的10分之一
					hero.ChangeHP(hero.GetAttribute().maxHp/10f,false,Property.white);
				}
				if(hero.IsDead())
				{
					hero.PlayDead();
					state = GameState.STATE_HERO_DEAD;
				}
				else
				{
					EventDispather.DispatchEvent(new GameEvent(EventName.ROUND_CHANGE,new object[]{round,mapInfo.round}));
					state = GameState.STATE_GAMER_OPERAT_PRE;
				}
			}
			break;
		case GameState.SHOW_BIG_BOSS:
			// Spawns the boss CreateEnemy held back, restarts the round count and replays the boss
			// entrance.
			AddEnemy(bigBossInfo);
			bigBossInfo = null;
			round = 0;
			EventDispather.DispatchEvent(new GameEvent(EventName.ROUND_CHANGE,new object[]{round,mapInfo.round}));
			state = GameState.STATE_BOSS_ENTER;
			break;
		case GameState.STATE_HERO_DEAD:
			battleUI.Invoke("ShowEndUI",1);
			state = GameState.STATE_END;
			break;
		case GameState.STATE_WIN:
			// UIBattleReward.win is 1 only when a big boss is still recorded at this point.
			if(bigBossInfo == null)
			{
				UIBattleReward.win = 0;
			}else
			{
				UIBattleReward.win = 1;
			}
			battleUI.ShowWinUI();
			BattleInfo.mapInfos = null;
			state = GameState.STATE_END;
			break;
		case GameState.STATE_HERO_TONEXT:
			// Remaining bottles are collected before leaving, and the state re-enters itself every
			// 1.5 s until the bottle list is empty.
			if(HPBottle.bottles.Count > 0)
			{
				foreach(HPBottle bottle in HPBottle.bottles)
				{
					bottle.Pick(hero,true);
				}
				WaitToNextState(GameState.STATE_HERO_TONEXT,1.5f);
			}
			else
			{
				GameObject go = (GameObject)GameObject.Instantiate(exitEffect_pre);
				go.transform.position = hero.transform.position;
				hero.gameObject.SetActive(false);
				// Only from changes; to is still (0,-5000), set at NEW_START, so the mask sweeps
				// across the screen during the 2 s rebuild.
				animationMask.GetComponent<TweenPosition>().from = new Vector3(0,5000,0);
				animationMask.GetComponent<TweenPosition>().ResetToBeginning();
				animationMask.GetComponent<TweenPosition>().PlayForward();
				WaitToNextState(GameState.STATE_GAME_REBUILDING,2);
			}
			break;
		case GameState.STATE_WAIT:
			// The countdown uses frame time, so the waits in seconds do not depend on frame rate.
			stateWaitTime -= Time.deltaTime;
			if(stateWaitTime <= 0)
			{
				state = next_state;
			}
			break;
		case GameState.STATE_END:
			break;
		}
	} 
	
	/// <summary>
	/// Every timed transition goes through here: Update spends the given seconds in STATE_WAIT and
	/// then switches to nextState.
	/// </summary>
	private void WaitToNextState(GameState nextState,float time)
	{
		state = GameState.STATE_WAIT;
		stateWaitTime = time;
		next_state = nextState;
	}
	
	/// <summary>
	/// Null event data means the hero's skill; otherwise the BaoBaoInfo picks the team member by
	/// teamIndex, and nothing happens if none matches.
	/// </summary>
	private void WantPlaySpecSkill(GameEvent e)
	{
		if(e.data != null)
		{
			BaoBaoInfo info = e.data as BaoBaoInfo;
			foreach(BaoBao b in baobaos)
			{
				if(b.index == info.teamIndex)
				{	
					state = GameState.STATE_SPCESKILL_PRE;
					range.ShowSkillRange(b.specSkill,hero.currentPoint);
					break;
				}
			}
		}
		else
		{
			// SPCESKILL_PRE does nothing in Update, which blocks path input until a play or cancel
			// event arrives.
			state = GameState.STATE_SPCESKILL_PRE;
			range.ShowSkillRange(hero.specSkill,hero.currentPoint);
		}
	}
	
	/// <summary>
	/// Returns to path drawing and hides the skill range.
	/// </summary>
	private void specSkillCancel(GameEvent e)
	{
		state = GameState.STATE_GAMER_OPERAT;
		range.Hide();
	}
	
	/// <summary>
	/// Starts the skill on the chosen role; Update's SPCESKILL branch then polls specSkillRole
	/// until its action finishes.
	/// </summary>
	private void PlaySpecSkill(GameEvent e)
	{
		range.Hide();
		hero.HideMoveableDirection();
		
		if(e.data != null)
		{
			BaoBaoInfo info = e.data as BaoBaoInfo;
			foreach(BaoBao b in baobaos)
			{
				if(b.index == info.teamIndex)
				{	
					specSkillRole = b;
					specSkillRole.PlaySpecSkill();
					state = GameState.STATE_SPCESKILL;
					break;
				}
			}
		}
		else
		{
			specSkillRole = hero;
			specSkillRole.PlaySpecSkill();
			state = GameState.STATE_SPCESKILL;
		}

	}
	
	/// <summary>
	/// Processes one frame of path-drawing input and returns true only when a finished path should
	/// be played. The first tile must be the hero's, and each later one must be an 8-way neighbour
	/// of the last that is selectable, unselected, not held, and colour-compatible.
	/// </summary>
	bool GamerOperatorState()
	{
		//Detect
		if(selectedList.Count == 2)
		{
			// The second tile fixes the path's colour: ShowSelectable records it and masks
			// everything the path cannot reach.
			if(selectedProperty == Property.white)
			{
				//Generate Selectable Block
				ShowSelectable();
				bgMask.SetActive(true);
				hero.HideMoveableDirection();
			}
		}
		else if(selectedList.Count <= 1)
		{
			// With no colour chosen yet, the masks and the white property are reset so a new path
			// can start.
			if(selectedProperty != Property.white)
			{
				for(int i = 0 ; i < Constance.h; i++)
				{
					for(int j = 0 ; j < Constance.w ; j++)
					{
						blocks[i,j].ShowMask(false);
					}
				}
			}
			selectedProperty = Property.white;
			bgMask.SetActive(false);
			hero.ShowMoveableDirection();
		}
		
		if(selectedList.Count > 0 && Input.GetMouseButtonUp(0))
		{
			heroBlock.ShowBigger(false);
			cursor.SetActive(false);
			// A lone hero tile released more than 0.3 s after the last clear is cancelled; a
			// quicker second release falls through and commits. A longer path commits if it has no
			// guide or matches the guide; if it fails the guide it is discarded.
			if(selectedList.Count == 1 && Time.time - oneClickTime> 0.3F)
			{
				selectedList = new ArrayList();
				EventDispather.DispatchEvent(new GameEvent(EventName.PATH_CHANGED,selectedList));
				oneClickTime = Time.time;
			}
			else if(guidDefind == null || (guidDefind != null && guidDefind.MatchPath(selectedList,round)))
			{
				return true;
			}
			else
			{
				
				foreach(Block b in selectedList)
					b.selected = false;
				selectedList = new ArrayList();
				EventDispather.DispatchEvent(new GameEvent(EventName.PATH_CHANGED,selectedList));
				foreach(GameObject go in arrowList)
				{
					GameObject.Destroy(go);
				}
				arrowList = new ArrayList();
				foreach(GameObject go in addtionNumList)
				{
					GameObject.Destroy(go);
				}
				addtionNumList = new ArrayList();
				return false;
			}
		}
		// The remaining input works on the tile under the cursor, which can be null near cell
		// edges.
		Block block = GetBlockUnderMouse();
		if(block == null)
		{
			return false;
		}
		// A press on an enemy-held tile shows that enemy's range; a press anywhere but the hero's
		// tile is ignored.
		if(Input.GetMouseButtonDown(0))
		{
			if(block.hold)
			{
				ShowEnemyRange(block);
				return false;
			}else if(block != heroBlock)
			{
				return false;
			}
			heroBlock.ShowBigger(true);
			selectedList.Add(block);
			EventDispather.DispatchEvent(new GameEvent(EventName.PATH_CHANGED,selectedList));
		}
		// Held tiles can never be added to a path.
		if(block.hold)
		{
			return false;
		}
		
		// While the button is held, dragging extends or shortens the path by one tile per frame.
		if(Input.GetMouseButton(0))
		{
			if(selectedList.Count == 0)
			{
				return false;
			}
			(selectedList[selectedList.Count - 1] as Block).ShowBigger(true);
			Block last = selectedList[selectedList.Count - 1] as Block;
			if(last == block)
			{
				return false;
			}
			// White matches any colour: after the white hero tile a blue tile is accepted, but
			// blue after red is rejected.
			if(last.property != Property.white
			    && block.property != Property.white
			    && last.property != block.property)
			{
				return false;
			}
			if(!block.IsSelectable())
			{
				return false;
			}
			
			//Back
			if(selectedList.Count > 1 && block == selectedList[selectedList.Count - 2])
			{
				last.selected = false;
				selectedList.Remove(last);
				EventDispather.DispatchEvent(new GameEvent(EventName.PATH_CHANGED,selectedList));
				return false;
			}
			
			// FixGuidBlock relies on this check: tiles it marks selected can't be entered.
			if(block.selected || block == heroBlock)
			{
				return false;
			}
			
			// Accepts the tile only when both offsets from the last tile are within one, diagonals
			// included; at most one i can match, so the tile is added once.
			for(var i = -1 ; i <= 1 ; i++)
			{
				for(var j = -1 ; j <= 1 ; j++)
				{
					if(block.x + i == last.x && block.y == last.y + j)
					{
						selectedList.Add(block);
						block.selected = true;
						EventDispather.DispatchEvent(new GameEvent(EventName.PATH_CHANGED,selectedList));
						break;
					}
				}
				
			}

		}
		return false;
	}
	
	private int heroBuffRound = 0;
	
	private ArrayList guidPath;
	/// <summary>
	/// Turns selectedList into the hero's move; the last tile becomes heroBlock because the hero
	/// ends there.
	/// </summary>
	void DoHeroAction()
	{
		if(selectedList.Count == 0)
		{
			return;
		}
		
		// The hero's end tile is set before the path is cleared.
		heroBlock = selectedList[selectedList.Count - 1] as Block;
		
		ArrayList pathPoints = new ArrayList();
		foreach(Block b in selectedList)
		{
			Point p = new Point(b.x,b.y);
			pathPoints.Add(p);
		}
		// One team member per step; a four-tile path lines up at most three.
		int baoBaoCount = pathPoints.Count - 1;
		ArrayList lineupBaoBao = new ArrayList();
		
		//Clear next baobao
		for(int i = 0 ; i < baobaos.Count ; i++)
		{
			BaoBao bao = baobaos[i] as BaoBao;
			bao.nextBaoBao = null;
			// Team members of the path's colour are taken in team order, and moveIndex numbers
			// them 0, 1, 2 in lineup order.
			if(baoBaoCount > 0 &&
			   bao.property == selectedProperty)
			{
				bao.moveIndex = lineupBaoBao.Count;
				lineupBaoBao.Add(bao);
				baoBaoCount--;
			}
		}
		
		// The lineup is set before the path, and Action starts the move.
		hero.SetBaoBaos(lineupBaoBao);
		hero.SetMovePath(pathPoints);
		hero.Action();
		//Reset data
		selectedList = new ArrayList();
		EventDispather.DispatchEvent(new GameEvent(EventName.PATH_CHANGED,selectedList));
		
		//HIDE
		for(int i = 0 ; i < Constance.h; i++)
		{
			for(int j = 0 ; j < Constance.w ; j++)
			{
				blocks[i,j].ShowMask(false);
			}
		}
		bgMask.SetActive(false);
		

		
		// Enemy hold marks are cleared for the move; OPERAT_PRE recomputes them next turn.
		for(int i = 0 ; i < enemys.Count ; i++)
		{
			Enemy e = enemys[i] as Enemy;
			e.SetHoldBlocks(new ArrayList());
		}
		
	}
	
	
	/// <summary>
	/// Brings the arrows and number markers in line with selectedList by at most one step per
	/// frame: n selected tiles call for n-1 arrows.
	/// </summary>
	void ShowArrow()
	{
		// Growth: the arrow sits on the previous tile and points to the new one, and the number
		// marker sits on the new tile.
		if(arrowList.Count < selectedList.Count -1)
		{
			//add
			Vector3 v1 = (selectedList[selectedList.Count - 1] as Block).transform.localPosition;
			Vector3 v2 = (selectedList[selectedList.Count - 2] as Block).transform.localPosition;
			GameObject go = null;
			// A step longer than 1 unit uses the first arrow prefab, a shorter one the second.
			if(Vector3.Distance(v1,v2) > 1)
			{
				go = (GameObject)GameObject.Instantiate(arrow_pres[0]);
			}
			else
			{
				go = (GameObject)GameObject.Instantiate(arrow_pres[1]);
			}
			
			go.transform.parent = (selectedList[selectedList.Count - 1] as Block).transform;
			go.transform.position = v2;
			arrowList.Add(go);
			
			// The angle comes from the x/z difference between the two tiles and sets the arrow's
			// yaw.
			float deg = Mathf.Atan2 (v2.z - v1.z, v2.x - v1.x) * 180 / Mathf.PI;
			go.transform.eulerAngles = new Vector3(90,-deg - 0,180);
			
			go = (GameObject)GameObject.Instantiate(addtionNum_pre);
			go.transform.parent = (selectedList[selectedList.Count - 1] as Block).transform;
			go.transform.position = v1;
			addtionNumList.Add(go);
			// The marker shows 10 plus the number of steps: with 3 tiles, 12.
			go.GetComponent<AdditionNum>().SetValue(10 + selectedList.Count - 1);
			
			
			cursor.SetActive(true);
			cursor.transform.position = (selectedList[selectedList.Count - 1] as Block).transform.position;
			
			range.ShowGamerAttrange(selectedList[selectedList.Count - 1] as Block,selectedList.Count,hero,baobaos);
		}
		else if(arrowList.Count > 0  && arrowList.Count > selectedList.Count -1)
		{
			// Shrinking removes the newest arrow and marker together and moves the cursor and
			// range preview back to the new last tile.
			GameObject obj = arrowList[arrowList.Count - 1] as GameObject;
			arrowList.Remove(obj);
			GameObject.Destroy(obj);
			obj = addtionNumList[addtionNumList.Count - 1] as GameObject;
			addtionNumList.Remove(obj);
			GameObject.Destroy(obj);
			
			if( selectedList.Count > 0)
			{
		
				cursor.transform.position = (selectedList[selectedList.Count - 1] as Block).transform.position;
				
				range.ShowGamerAttrange(selectedList[selectedList.Count - 1] as Block,selectedList.Count,hero,baobaos);
			}
			
		}
		if(selectedList.Count == 0)
		{
			cursor.SetActive(false);
		}
	}
	
	/// <summary>
	/// Maps the mouse to a tile, or returns null when it is off the grid or too near a cell edge.
	/// </summary>
	Block GetBlockUnderMouse()
	{
		Vector3 v =  Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Shifts the world point by 0.45 so the modulo below measures the position inside the
		// cell; only offsets between 0.15 and 0.75 are accepted.
		v = new Vector3(v.x +0.45f,0,v.z - 0.45f);
		
		//Check in valid
		if(v.x % Constance.block_w < 0.15f || v.x % Constance.block_w > 0.75f)
		{
			return null;
		}
		if(-v.z % Constance.block_w < 0.15f || -v.z % Constance.block_w > 0.75f)
		{
			return null;
		}
		// Rows run toward negative z, which is why y is negated.
		int x = (int)(v.x/Constance.block_w);
		int y = -(int)(v.z/Constance.block_w);
		
		if(x < 0 || x >= blocks.GetLength(1))
		{
			return null;
		}
		if(y < 0 || y >= blocks.GetLength(0))
		{
			return null;
		}
		
		Block block = blocks[y,x];
		// From the third tile on, a cursor over a tile of another colour snaps to a tile of the
		// last tile's colour next to the last tile, if one lies within a block width of the
		// cursor.
		if(selectedList.Count <= 2) //Block in hero's volume
		{
		}
		else
		{
			Block lastBlock = selectedList[selectedList.Count - 1] as Block;
			Property prop = lastBlock.property;
			if(block.property == prop)
			{
			}
			else
			{
				// Neighbour indices off the grid are skipped before they index blocks.
				for(var i = -1 ; i < 2 ; i++)
				{
					if(lastBlock.x + i < 0 || lastBlock.x + i >= blocks.GetLength(1))
					{
						continue;
					}
					for(var j = -1 ; j < 2 ; j++)
					{
						if(lastBlock.y + j < 0 || lastBlock.y + j >= blocks.GetLength(0))
						{
							continue;
						}
						Block b1 = blocks[lastBlock.y + j,lastBlock.x + i];
						
						if(b1.property == prop 
						    && Vector3.Distance(b1.transform.position,new Vector3(v.x - 0.45f,0,v.z + 0.45f)) < Constance.block_w
							)
						{
							return b1;
						}
					}
				}
			}
		}
		return block;
	}
	
	/// <summary>
	/// Runs a breadth-first flood fill from the second path tile over 8-way neighbours of the same
	/// colour that are not held and have no rock. It then masks the whole board and unmasks what it
	/// reached plus the hero's tile.
	/// </summary>
	void ShowSelectable()
	{
		Block block = selectedList[1] as Block;
		selectedProperty = block.property;
		
		ArrayList waitList = new ArrayList();
		waitList.Add(block);
		int index = 0;
		// waitList doubles as queue and visited set; index walks it while new tiles are appended.
		while(index < waitList.Count)
		{
			block = waitList[index] as Block;
			index++;
			int x = block.x;
			int y = block.y;
			for (int i = -1; i <= 1; i++)
			{
				for(int j = -1; j<=1 ; j++)
				{
					{
						if(y+i >= Constance.h || y+i < 0 || x + j >=Constance.w || x + j < 0)
						{
							continue;
						}
						if(blocks[y+i,x + j].property == selectedProperty &&
						   blocks[y+i,x + j].hold == false && 
						    blocks[y+i,x + j].HasRock() == false &&
						   waitList.Contains(blocks[y+i,x+j]) == false)
						{
							waitList.Add(blocks[y+i,x+j]);
						}
					}
					
				}
			}
		}
		// The hero's tile is white, so the fill never reaches it and it is added by hand.
		waitList.Add(heroBlock);
		
		for(int i = 0 ; i < Constance.h; i++)
		{
			for(int j = 0 ; j < Constance.w ; j++)
			{
				blocks[i,j].ShowMask(true);
			}
		}
		
		for(int i = 0 ; i < waitList.Count ; i++)
		{
			(waitList[i] as Block).ShowMask(false);
		}
	}
	
	/// <summary>
	/// Only the first role on the tile is read, and it is cast to Enemy; an empty tile does
	/// nothing.
	/// </summary>
	void ShowEnemyRange(Block block)
	{
		ArrayList  list = GetGameObjectsByPosition(block.x,block.y);
		if(list.Count == 0)
		{
			return;
		}
		
		Enemy e = list[0] as Enemy;
		Attribute at = e.GetAttribute();
		range.Show(e.currentPoint.x,e.currentPoint.y,at);
	}
	
	void HideEnemyRange()
	{
		range.Hide();
	}
	
	/// <summary>
	/// Fills gaps in the grid: per column, each empty cell pulls down the nearest movable tile
	/// above it, and whatever is still empty gets a new tile. It also resets selectedList.
	/// </summary>
	void BlockDrop()
	{ 
		// With no hero tile, a new one is made at the hero's cell and bound to the hero; its
		// colour is random until SetHeroBlock makes it white.
		if(heroBlock == null)
		{
			heroBlock = CreateBlock(Property.white);   
			heroBlock.transform.localPosition = hero.currentPoint.ToVector3();
			blocks[hero.currentPoint.y,hero.currentPoint.x] = heroBlock;
			heroBlock.x = hero.currentPoint.x;
			heroBlock.y = hero.currentPoint.y; 
			hero.SetHoldBlock(heroBlock);
		}   
		
		//drop
		for(var i = 0 ; i < Constance.w ; i++)
		{
			// Scans rows 8 down to 0, so lower holes are filled first and tiles fall toward higher
			// row numbers.
			for(var j = 8 ; j >= 0 ; j--)
			{
				Block b = blocks[j,i];
				if(b == null)
				{
					for(int z = j-1; z >= 0 ; z--)
					{
						Block drop = blocks[z,i];
						if(drop == null)
						{
							
							continue;
						}
						// The hero's tile, tiles holding a rock and terrain-0 tiles stay put; the
						// search passes over them to the next tile above.
						if(drop == heroBlock)
						{
							continue;
						}
						
						if(drop.HasRock())
						{
							continue;
						}
						if(drop.GetTerrain() == 0)
						{
							continue;
						}
						blocks[j,i] = drop;
						drop.x = i;
						drop.y = j;
						blocks[z,i] = null;
						drop.ToPostion();
						
						break;
					}
						
				}
			}
		}
		
		//creat
		for(var i = 0 ; i < Constance.w ; i++)
		{
			int count = 0;
			// count numbers the new tiles in each column, so the nth starts n block widths above
			// row 0, which sits at z 0, and then moves to its cell.
			for(var j = 8 ; j >= 0 ; j--)
			{
				Block b = blocks[j,i];
				if(b == null)
				{
					count ++;
					if(guidDefind != null)
					{
						b = CreateBlock(guidDefind.PopDrop());
					}
					else
					{
						b = CreateBlock(Property.white);
					}
					// On guided floors new colours come from guidDefind.PopDrop, so the refill
					// follows a set sequence.
					b.transform.localPosition = new Vector3(i*Constance.block_w,0,count*Constance.block_w);
					blocks[j,i] = b;
					b.x = i;
					b.y = j;
					b.ToPostion();
				}
			}
			
		}    
		selectedList = new ArrayList();
	}
	
	/// <summary>
	/// Forces the hero's cell to white so it passes every colour check in path drawing.
	/// </summary>
	void SetHeroBlock(int x,int y)
	{
		heroBlock = blocks[y,x];
		heroBlock.property = Property.white;
	}
	
	/// <summary>
	/// Instantiates a tile under this transform; the caller sets its position and grid coordinates.
	/// </summary>
	Block CreateBlock(Property prop = Property.white)
	{
		GameObject go = (GameObject)GameObject.Instantiate(block_pre);
		go.transform.parent = transform;
		
		Block b = go.GetComponent<Block>();
		if(prop == Property.white)
		{
			// White means random: picks one of the first colorCount colours, values 1 to
			// colorCount, as the board never spawns white tiles.
			b.property = (Property)(Random.Range(1,colorCount+1));
		}
		else
		{
			b.property = prop;
		}
		
		return b;
	}
	/// <summary>
	/// Keeps drawing random cells until one has no item key and no role, then puts the rock on that
	/// cell's tile. The loop has no exit other than finding a free cell.
	/// </summary>
	public static void AddRock(bool hasBottle)
	{
		GameObject go = (GameObject)GameObject.Instantiate(game.rock_pre);
		Rock rock = go.GetComponent<Rock>();
		rock.hasHpBottle = hasBottle;
		Point p = new Point(Random.Range(0,Constance.w),Random.Range(0,Constance.h));
		// The item test and the role test together keep rocks off enemies, the hero and other
		// items.
		while(objects.ContainsKey(p.ToVector3()) 
			|| GetGameObjectsByPosition(p.x,p.y).Count > 0)
		{
			p.x = Random.Range(0,Constance.w);
			p.y = Random.Range(0,Constance.h);
		}
		rock.currentPoint = p;
		Block b = GetBlock(p.x,p.y);
		b.SetRock(rock);
		objects.Add(p.ToVector3(),go);
	}
	/// <summary>
	/// Same placement search as AddRock, but the trap is only recorded in objects and not attached
	/// to a tile.
	/// </summary>
	public static void AddTrap()
	{
		GameObject go = (GameObject)GameObject.Instantiate(game.trap_pre);
		Trap trap = go.GetComponent<Trap>();
		int x = Random.Range(0,Constance.w);
		int y = Random.Range(0,Constance.h);
		
		Point p = new Point(x,y);
		while(objects.ContainsKey(p.ToVector3())
			|| GetGameObjectsByPosition(p.x,p.y).Count > 0)
		{
			p.x = Random.Range(0,Constance.w);
			p.y = Random.Range(0,Constance.h);
		}
		trap.currentPoint = p;
		objects.Add(p.ToVector3(),go);
	
	}
	/// <summary>
	/// Picks a free cell as AddRock does and places the bottle through AddHPBottle(Point).
	/// </summary>
	public static void AddHPBottle()
	{
		int x = Random.Range(0,Constance.w);
		int y = Random.Range(0,Constance.h);
		Point p = new Point(x,y);
		while(objects.ContainsKey(p.ToVector3()) 
			|| GetGameObjectsByPosition(p.x,p.y).Count > 0)
		{
			p.x = Random.Range(0,Constance.w);
			p.y = Random.Range(0,Constance.h);
		}
		AddHPBottle(p);
	}
	
	public static void AddHPBottle(Point point)
	{
		GameObject go = (GameObject)GameObject.Instantiate(game.hpBottle_pre);
		HPBottle h = go.GetComponent<HPBottle>();
		h.currentPoint = point ;
		// Remove before Add so a fixed guide point may replace an object already there rather than
		// throw on a duplicate key. An earlier bottle there goes; a breaking rock removes itself.
		GameObject old;
		if(objects.TryGetValue(point.ToVector3(),out old) && old.GetComponent<HPBottle>() != null)
		{
			Destroy(old);
		}
		objects.Remove(point.ToVector3());
		objects.Add(point.ToVector3(),go);
	}
	
	/// <summary>
	/// Takes (x, y) and returns null outside the grid instead of throwing.
	/// </summary>
	public static Block GetBlock(int x,int y)
	{
		if(x < 0 || x >= game.blocks.GetLength(1))
		{
			return null;
		}
		if(y < 0 || y >= game.blocks.GetLength(0))
		{
			return null;
		}
		return game.blocks[y,x];
	}
	
	/// <summary>
	/// Builds an enemy from its config at level 1, overwriting the stats with the map's values. It
	/// uses the given point, or else a random free square, and registers its whole footprint.
	/// </summary>
	public static void AddEnemy(MapEnemyInfo enemyInfo )
	{
		Attribute attribute = Config.GetInstance().GetCharacterConfig(enemyInfo.id,1);
		GameObject go = (GameObject)GameObject.Instantiate(game.enemy_pre);
		
		int x = 0;
		int y = 0;
		// A preset point is used as is, without an occupancy check.
		if(enemyInfo.point != null)
		{
			x = enemyInfo.point.x;
			y = enemyInfo.point.y;
		}
		else
		{
			while(true)
			{
				// Range's upper bound is exclusive, so x runs 0 to w-volume and y 0 to 7-volume;
				// volume 2 gives y from 0 to 5.
				x = UnityEngine.Random.Range(0,Constance.w - attribute.volume + 1);
				y = UnityEngine.Random.Range(0,7 - attribute.volume + 1);
			
				bool exist = false;
				for(int i = 0 ; i < attribute.volume ; i++)
				{
					for(int j = 0 ; j < attribute.volume ; j++)
					{
						if(GetGameObjectsByPosition(x+i,y+j).Count > 0)
						{
							exist = true;
							break;
						}
					}
					if(exist)
					{
						break;
					}
				}
				if(!exist)
				{
					break;
				}
			}
		}
		go.transform.position = BattleUtils.ToVector3(x,y);
		
		Enemy component = go.GetComponent<Enemy>();
		// The map entry's hp sets both current and max HP.
		attribute.isMonster = true;
		attribute.maxHp = enemyInfo.hp;
		attribute.hp = enemyInfo.hp;
		attribute.atk = enemyInfo.atk;
		attribute.crit = enemyInfo.crit;
		attribute.def = enemyInfo.def;
		attribute.skill = enemyInfo.skill;
		
		component.SetDrop(enemyInfo.drop);
		
		// Boss and big boss both count as bosses for the entrance in BOSS_ENTER.
		component.SetBoss(enemyInfo.boss || enemyInfo.bigBoss);
		component.SetSkill(enemyInfo.skill,enemyInfo.skillCondition);
		
		component.SetAttribute(attribute);
		component.currentPoint = new Point(x,y);
		component.SetModelID(attribute.mod,1);
		enemys.Add(component);
		UpdatePosition(component,x,y,attribute.volume);
	}
	
	/// <summary>
	/// Team members always take one cell, whatever the config says.
	/// </summary>
	public static BaoBao CreateBaoBao(int index, int charId,int level)
	{
		Attribute attribute = Config.GetInstance().GetCharacterConfig(charId,level);
		attribute.volume = 1;
		
		GameObject go = (GameObject)GameObject.Instantiate(game.baobao_pre);
		
		BaoBao component = go.GetComponent<BaoBao>();
		component.index  = index;
		component.SetAttribute(attribute);
		component.property = attribute.property;
		component.SetModelID(attribute.mod,1);//bao
		return component;
	}
	
	
	/// <summary>
	/// Drops the role from the enemy list and frees its cells, so an empty list ends the floor in
	/// ENEMY_ACTION_END.
	/// </summary>
	public static void RmoveEnemy(Role role)
	{
		enemys.Remove(role);
		RemovePosition(role);
	}
	
	/// <summary>
	/// Re-registers a role on the volume-by-volume square whose corner is (x, y); the earlier cells
	/// are removed first so nothing is left stale.
	/// </summary>
	public static void UpdatePosition(Role role,int x,int y,int volume = 1)
	{
		RemovePosition(role);
		ArrayList poses = new ArrayList();
		for(int i = 0 ; i < volume ; i++)
		{
			for(int j = 0 ; j < volume ; j++)
			{
				Vector2 pos = new Vector2(x+i,y+j);
				poses.Add(pos);
			}
		}
		// Dictionary.Add would throw on a role still present, which the RemovePosition call above
		// prevents.
		objectPositionTable.Add(role,poses);
		
		for(int i = 0 ; i < poses.Count ; i++)
		{
			Vector2 position = (Vector2)poses[i];
			ArrayList v = null;
			// Cells may already list other roles; the role is appended to the shared list.
			positionObjectTable.TryGetValue(position,out v);
			if(v == null)
			{
				v = new ArrayList();
				positionObjectTable.Add(position,v);
			}
			v.Add(role);
		}
	}
	
	/// <summary>
	/// Unregisters a role from both tables; a role that was never registered is a no-op.
	/// </summary>
	public static void RemovePosition(Role role)
	{
		ArrayList arr = null;
		objectPositionTable.TryGetValue(role,out arr);
		if(arr != null)
		{
			for(int i = 0 ; i < arr.Count ; i++)
			{
				Vector2 v = (Vector2)arr[i];
				// Direct indexing works because UpdatePosition created an entry for each cell it
				// recorded.
				positionObjectTable[v].Remove(role);
			}
		}
		if(objectPositionTable.ContainsKey(role))
		{
			objectPositionTable.Remove(role);
		}
	}
	
	/// <summary>
	/// Never returns null: a missing cell gets a new empty list stored in the table, so appending
	/// to the result also affects later lookups.
	/// </summary>
	public static ArrayList GetGameObjectsByPosition(int x,int y)
	{
		ArrayList v;
		Vector2 p = new Vector2(x,y);
		positionObjectTable.TryGetValue(p,out v);
		if(v == null)
		{
			v = new ArrayList();
			positionObjectTable[p] = v;
		}
		return v;
	}
	
	public static ArrayList GetEnemys()
	{
		return enemys;
	}
	
	/// <summary>
	/// crit is in 1/10000 units: 2500 passes for random values 0 to 2499, a 25% chance.
	/// </summary>
	public static bool Crit(int crit)
	{
		if(crit > Random.Range(0,10000))
		{
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Returns integer damage of at least 1 and applies life steal to the attacker's hp. The
	/// monster and hero formulas differ, and the result is then scaled by attack_addtion/10000 and
	/// reduced by damageDown.
	/// </summary>
	public static int Attack(Attribute active,Attribute unactive,bool crit = false)
	{
		float atk = 0;
		if(active.isMonster)	//怪物用自己的属性与英雄偷一个对比
		{
			float prop;
			if(Gamer.armor == null)
			{
				prop = 1.0f;
			}
			else
			{
				prop = GetPropertyDefRelation(active.property,Gamer.armor.property);
			}
			// Monster example: atk 100, weak against the armour's colour (0.8), def 20 gives 80 -
			// 10 = 70.
			atk = active.atk * prop  - 0.5f*unactive.def;
		}
		else
		{
			float prop = GetPropertyAttRelation(active.property,unactive.property);
			// Hero example: atk 100, addition 1, hit 3 (+0.2), advantage 1, def 20 gives
			// 0.5*100*2.2 - 20 = 90.
			atk = 0.5f*active.atk*(active.addition + Mathf.Max(0,0.1f *(hit -1))  + prop)  - unactive.def;
			if(atk <= 0)
			{
				atk = 1;
			}
		}
		if(game.guidDefind == null)
		{
			// Only unguided battles add a random 0–5% so guided fights stay repeatable.
			atk += Random.Range(0,6)*0.01f*atk;
		}
		if(crit)
		{
			atk *= 1.5f;
		}
		
		// The scale replaces atk: an attack_addtion of 10000 keeps it, and 5000 halves it.
		atk = active.attack_addtion/10000f*atk;
		atk -= unactive.damageDown;
		if(atk < 1)
		{
			atk = 1;
		}
		
		// The healing is a fraction of the damage in 1/10000 units: with 2000, 90 damage heals 18.
		if(active.life_steal > 0)
		{
			active.hp += atk*active.life_steal/10000;
		}
		
		return (int)atk;
	}
	
	
	/// <summary>
	/// Colour cycle: red beats green, blue beats red, yellow beats blue, green beats yellow; the
	/// winner gets +1 and the loser -0.5, and every other pair gets 0.
	/// </summary>
	private static float GetPropertyAttRelation(Property p1,Property p2)
	{
		if(p1 == Property.green && p2 == Property.red)
		{
			return -0.5f;
		}
		if(p1 == Property.red && p2 == Property.blue)
		{
			return -0.5f;
		}
		if(p1 == Property.blue && p2 == Property.yellow)
		{
			return -0.5f;
		}
		if(p1 == Property.yellow && p2 == Property.green)
		{
			return -0.5f;
		}
		
		if(p2 == Property.green && p1 == Property.red)
		{
			return 1;
		}
		if(p2 == Property.red && p1 == Property.blue)
		{
			return 1;
		}
		if(p2 == Property.blue && p1 == Property.yellow)
		{
			return 1;
		}
		if(p2 == Property.yellow && p1 == Property.green)
		{
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Scales monster damage to 0.8 when the monster's colour loses to the armour's under the same
	/// cycle; otherwise 1.
	/// </summary>
	private static float GetPropertyDefRelation(Property p1,Property p2)
	{
		if(p1 == Property.green && p2 == Property.red)
		{
			return 0.8f;
		}
		if(p1 == Property.red && p2 == Property.blue)
		{
			return 0.8f;
		}
		if(p1 == Property.blue && p2 == Property.yellow)
		{
			return 0.8f;
		}
		if(p1 == Property.yellow && p2 == Property.green)
		{
			return 0.8f;
		}
		return 1;
	}
	
	/// <summary>
	/// Revives the hero, restarts the round count at 0 and returns to the start of the player
	/// phase.
	/// </summary>
	public static void HeroResurgence()
	{
		game.hero.Resurgence();
		
		game.round = 0;
		EventDispather.DispatchEvent(new GameEvent(EventName.ROUND_CHANGE,new object[]{game.round,game.mapInfo.round}));
		state = GameState.STATE_GAMER_OPERAT_PRE;
	}
	
	/***********************************define*****************/
	private void BuildBlock()
	{
		// Guided floors take each tile colour from the guide's map, and an entry equal to white
		// still gets a random colour. Other floors are random, with terrain-config cells fixed by
		// SetTerrain(0), which BlockDrop leaves in place.
		blocks = new Block[Constance.h,Constance.w];
		if(guidDefind != null)
		{
			
			for (int i = 0; i < Constance.h; i++)
			{
				
				for(var j = 0 ; j < Constance.w ; j++)
				{
					Block b = CreateBlock((Property)guidDefind.map[i,j]);
					b.transform.localScale = Vector3.zero;
					b.transform.localPosition = new Vector3(j*Constance.block_w,0,-i*Constance.block_w);
					blocks[i,j] = b;
					b.x = j;
					b.y = i;
				}
				
			}
		}
		else
		{
			for (int i = 0; i < Constance.h; i++)
			{
				
				for(var j = 0 ; j < Constance.w ; j++)
				{
					Block b = CreateBlock();
					b.transform.localScale = Vector3.zero;
					b.transform.localPosition = new Vector3(j*Constance.block_w,0,-i*Constance.block_w);
					blocks[i,j] = b;
					b.x = j;
					b.y = i;
				}
				
			}
			if(mapTerrainConfig != null)
			{
				ArrayList arr = mapTerrainConfig.unmovable;
				for(int i = 0 ; i < arr.Count ; i++)
				{
					Point p = arr[i] as Point;
					Block b = GetBlock(p.x,p.y);
					b.SetTerrain(0);
				}
			}
		}
        
	}
	
	private void CreateEnemy()
	{
		// A big boss is never spawned here; it is stored in bigBossInfo until the last floor is
		// cleared.
		if(guidDefind != null)
		{
			for(int i = 0 ; i < mapInfo.enemys.Count ;i++)
			{
				MapEnemyInfo enemy = mapInfo.enemys[i] as MapEnemyInfo;
				if(enemy.bigBoss)
				{
					bigBossInfo = enemy;
				}
				else
				{
					// Guide enemy points are matched by the same index as the map's enemy list.
					enemy.point = guidDefind.enemy[i] as Point;
					AddEnemy(enemy);
				}
			}
		}
		else
		{
			for(int i = 0 ; i < mapInfo.enemys.Count ;i++)
			{
				MapEnemyInfo enemy = mapInfo.enemys[i] as MapEnemyInfo;
				if(enemy.bigBoss)
				{
					bigBossInfo = enemy;
				}
				else
				{
					// The terrain config's enemy points apply where one exists for that index; the
					// rest of the enemies are placed randomly.
					if(mapTerrainConfig != null && mapTerrainConfig.enemyPoints.Count > i)
					{
						enemy.point = mapTerrainConfig.enemyPoints[i] as Point;
					}
					AddEnemy(enemy);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Draws the guide path's arrows the same way ShowArrow does, tile by tile.
	/// </summary>
	private void ShowGuidDefindPath()
	{
		Block prev = null;
		foreach(Point p in guidPath)
		{
			Block b = GetBlock(p.x,p.y);
			if(prev != null)
			{
				Vector3 v1 = b.transform.localPosition;
				Vector3 v2 = prev.transform.localPosition;
				GameObject go = null;
				if(Vector3.Distance(v1,v2) > 1)
				{
					go = (GameObject)GameObject.Instantiate(arrow_pres[0]);
				}
				else
				{
					go = (GameObject)GameObject.Instantiate(arrow_pres[1]);
				}
				
				go.transform.parent = b.transform;
				go.transform.position = v2;
				float deg = Mathf.Atan2 (v2.z - v1.z, v2.x - v1.x) * 180 / Mathf.PI;
				go.transform.eulerAngles = new Vector3(90,-deg - 0,180);
			}
			prev = b;
		}
	}
	
	/// <summary>
	/// The guide hand animates along the same points as the arrows.
	/// </summary>
	private void ShowGuidPathHand()
	{
		guidHand.points = guidPath;
		guidHand.Play();
	}
	
	private void HideGuidPathHand()
	{
		guidHand.Stop();
		// Frees the tiles FixGuidBlock locked off the guide's path, so rounds without a path play freely.
		foreach(Block b in blocks)
			if(!selectedList.Contains(b))
				b.selected = false;
	}
	
	/// <summary>
	/// Locks every tile by marking it selected, then frees only the guide path's tiles; since path
	/// drawing refuses selected tiles, the player can only follow the guide.
	/// </summary>
	private void FixGuidBlock()
	{
		for(int i = 0; i < Constance.h; i++)
		{
			for(int j = 0 ; j < Constance.w ; j++)
			{
				Block block = GetBlock(j,i);
				block.selected = true;
			}
		}
		
		foreach(Point p in guidPath)
		{
			Block block = GetBlock(p.x,p.y);
			block.selected = false;
		}
	}
}
