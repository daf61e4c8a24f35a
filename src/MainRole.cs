/*
 * Drives the player hero on the grid and heads a linked chain of BaoBao followers. Start builds
 * the hero's attributes and its three skills, and SetMovePath stores a path of Points and hands
 * copies to the first follower. Action then cycles Move, MoveEnd, TryAttack and onAttackFinish
 * through tween timing and skill callbacks, one cell per pass, until the path is empty or a trap
 * stops it. ComboSkill chooses a combo tier from the steps taken, and ActionEnd passes the turn to
 * the next follower.
 */
using UnityEngine;
using System.Collections;

public class MainRole : Role {
	//血条
	public HPBar hpBar;
	/// <summary>
	/// Queue of Points still to walk; Move consumes it from the front.
	/// </summary>
	private ArrayList movePath;
	
	public BaoBao nextBaoBao;
	
	public bool isMoving;
	public bool isAttacking;
	public bool isBreak;
	private float speed = 4f;
	
	public SkillConfig normalAttackSkill;
	
	public SkillConfig comboSkill;
	
	public SkillConfig specSkill;
	
	public GameObject[] moveDirections ;
	
	public AudioSource audio1;
	
	void Start () {	
		tp = GetComponent<TweenPosition>();	
		SetModelID(100,2);
		
		Attribute attribute = new Attribute();
		attribute.level = Gamer.levelConfig.level;
		HeroAttributeConfig ac = Config.GetInstance().GetHeroAttributeConfig(Gamer.levelConfig.level);
		attribute.maxHp = ac.hp;
		attribute.atk = ac.atk;
		attribute.def = ac.def;
		
		foreach(BaoBaoInfo info in BattleInfo.baobaoInfos){
			if(info == null) continue;
			Attribute baobao = Config.GetInstance().GetCharacterConfig(info.charId,info.level);
			// Each follower's maxHp at its level is added into hp_other, while maxHp itself keeps
			// the hero's level value.
			attribute.hp_other += (int)baobao.maxHp;
		}
		attribute.hp= attribute.maxHp;
		SetAttribute(attribute);
		SetWeapon(Gamer.weapon);
		if(Gamer.armor != null)
			SetDefense(Gamer.armor);
		hpBar.SetProperty(attribute.property);
		
		// GetSkillConfig hands out a copy, so the flags are set on every Start.
		normalAttackSkill = Config.GetInstance().GetSkillConfig(1001);
		normalAttackSkill.IsDestoryRock =false;
		normalAttackSkill.playInTarget =true;
		normalAttackSkill.isSkill =false;
		
		comboSkill =  Config.GetInstance().GetSkillConfig(attribute.combo_skill);
		comboSkill.IsDestoryRock =true;
		comboSkill.playInTarget =true;
		
		specSkill =  Config.GetInstance().GetSkillConfig(attribute.skill);
		specSkill.range = attribute.skill_range;
		specSkill.IsDestoryRock =true;
		specSkill.playInTarget =false;
		specSkill.spec =true;
		
		HideMoveableDirection();
	}
	
	void Update () {
		SortY();
	}
	
	void SortY(){
		model.renderer.sortingOrder=-(int)(transform.localPosition.z*10);
	}
	
	
	
	public override void SetMovePath(ArrayList movePath){
		this.movePath = movePath;
		if(nextBaoBao != null){
			// The follower gets its own copy of the point and of the list, so RemoveAt on the
			// hero's movePath leaves the follower's path intact.
			nextBaoBao.SetPoint(currentPoint.Clone());
			nextBaoBao.SetMovePath(movePath.Clone() as ArrayList);
		}
		
		
	}
	
	public override void Action(){
		isMoving= true;
		isBreak = false;
		step=0;
		Move();
		
	}
	
	TweenPosition tp ;
	Point nextPoint;
	
	private void Move(){
		if(movePath.Count == 0){
			isMoving = false;
			model.Idle();
			return;
		}
		if(nextBaoBao != null)
			nextBaoBao.MaxStep(step,false);
		
		// The bonus uses step before it is incremented: the first cell gives 1.0 and the fourth
		// gives 1.3.
		attribute.addition = 1+step/10f;
		
		step++;
		nextPoint = movePath[0] as Point;
		movePath.RemoveAt(0);
		
		tp.from = transform.localPosition;
		tp.to = new Vector3(nextPoint.x*Constance.block_w,0,-nextPoint.y*Constance.block_w);
		
		tp.duration = Vector3.Distance(tp.from,tp.to)/speed;
		
		// Arrival is driven by the Invoke below rather than by tween callbacks, so callbacks left
		// by an earlier tween are dropped. MoveEnd fires 0.02 s before the tween ends and snaps
		// the position; at 4 units per second, one unit takes 0.25 s.
		tp.onFinished.Clear();
		Invoke("MoveEnd",tp.duration-0.02f);
		tp.ResetToBeginning();
		tp.PlayForward();
		
		model.Move();
		
		if(tp.to.x != tp.from.x){
			if(tp.to.x > tp.from.x){
				model.direction = MoveDirection.RIGHT;
			}else{
				model.direction = MoveDirection.LEFT;
			}
		}else if(tp.to.z != tp.from.z){
			if(tp.to.z > tp.from.z){
				model.direction = MoveDirection.UP;
			}else{
				model.direction = MoveDirection.DOWN;
			}
		}	
	}
	
	private void MoveEnd(){
		currentPoint.x = nextPoint.x;
		currentPoint.y= nextPoint.y;
		
		transform.localPosition = BattleUtils.ToVector3(
			currentPoint.x,
			currentPoint.y);
		
		
		
		Block block = Game.GetBlock( nextPoint.x , nextPoint.y );
		block.PlayDestory();
		
		
		// Move has already incremented step, so the first cell plays combo0, the ninth plays
		// combo8, and the tenth onward plays combo9.
		audio1.volume=BMGPlayer.soundVolue;
        //移动音效，随步数变化而变化，超过9的时候保持在9
		if (step < 10)
        {
            audio1.clip = Resources.Load<AudioClip>("Audio/audioscale/combo" + (step - 1));
        }
        else
        {
            audio1.clip = Resources.Load<AudioClip>("Audio/audioscale/combo" + 9);
        }
		audio1.Play();
		
		Game.UpdatePosition (this, currentPoint.x, currentPoint.y, 1);
		
		
		TryPick();
		
		
		TryAttack();
		
		
	}
	
	void TryPick(){
		foreach(HPBottle b in HPBottle.bottles){
			if(b.currentPoint.x == currentPoint.x && b.currentPoint.y == currentPoint.y){
				// Pick removes the bottle from the list only later, and break stops the scan after
				// the first match.
				b.Pick(this);
				break;
			}
		}
	}
	
	public bool IsOnTrap(){
		foreach(Trap t in Trap.traps ){
			if(t.currentPoint.x == currentPoint.x && t.currentPoint.y == currentPoint.y){
				t.PlayDestroy();
				// Trap damage is 5% of maxHp with a minimum of 1: maxHp 100 loses 5, and maxHp 10
				// loses 1.
				ChangeHP(Mathf.Max(1,attribute.maxHp*0.05f),false,Property.white);
				return true;
			}
		}
		return false;
	}
	
	
	
	
	
	private void TryAttack(){
		
		ArrayList targets = new ArrayList();
		
		ArrayList range = AttRange.GetRangeByAttType(AttRangeType.Cross,1,1,currentPoint,MoveDirection.UP);
		for(int i =0;i< range.Count;i++){
			Point p = range[i] as Point;
			targets.AddRange( Game.GetGameObjectsByPosition(p.x , p.y));
		}
		
		if(targets.Count > 0 ){
			if(nextBaoBao != null ){
				nextBaoBao.MaxStep(step-1,true);
			}
		}
			
		// A trap takes priority over an attack: the remaining path cells are deselected and the
		// hero and its follower stop. onAttackFinish is not called, so Move does not run again.
		if(IsOnTrap()){
			foreach(Point p in movePath){
				Block block = Game.GetBlock( p.x , p.y );
				block.selected=false;
			}
			PlayIdle();
			isMoving=false;
			isAttacking=false;
			isBreak =true;
			if(nextBaoBao != null ){
				nextBaoBao.StopHere();
			}
		}
		else if(targets.Count > 0 ){
			PlayNormalAttack();
		}
		else{
			onAttackFinish();
		}
		
	}
	
	void PlayNormalAttack(){
		
		isAttacking = true;
		Skill skill = SkillManager.PlaySkill(this,normalAttackSkill, null );
		skill.SetOnFinishListener(onAttackFinish);
	}
	
	void onAttackFinish(){
		isAttacking = false;
		
		// The first cell starts the follower with Action; each later cell calls DoNextAction on it
		// instead.
		if(nextBaoBao != null){	
			if(step ==1) 
				nextBaoBao.Action();
			else
				if(step > 1) nextBaoBao.DoNextAction();
		}
		
		Move();
	}
	
	public override void ComboSkill(){
		// Every follower down the chain is readied before the hero's combo.
		for(BaoBao b = nextBaoBao ; b!= null ; b = b.nextBaoBao ){
			b.Ready();
		}
		// A last threshold of 0 turns the combo off and hands straight to ActionEnd.
		if(attribute.combo_skill_condition[ attribute.combo_skill_condition.Length -1] ==0){
			ActionEnd();
			return;
		}
		// Thresholds are scanned from the last entry down, so the highest index whose value is at
		// most step-1 wins: with {3,6,9} and step 8, step-1 = 7 picks index 1 and its range.
		for(int i = attribute.combo_skill_condition.Length -1 ;i>=0 ; i-- )
			if(step-1 >= attribute.combo_skill_condition[i]){
				comboSkill.range = attribute.combo_skill_range[i];
				
				PlayComboSkill();
				// Only the hero stays visible while the combo plays; ActionEnd shows the team
				// again.
				HideTeamWithout(gameObject);
				return;
			}
		ActionEnd();
	}
	
	void PlayComboSkill(){
		isAttacking =true;
		Skill skill = SkillManager.PlaySkill(this,comboSkill, null );
		skill.SetOnFinishListener(ActionEnd);
	}
	
	private void ActionEnd(){
		isAttacking =false;
		PlayIdle();
		ShowTeam();
		if(nextBaoBao != null){
			// The hero's part of the turn ends here, and the next follower's ComboSkill runs 0.2 s
			// later.
			nextBaoBao.Invoke("ComboSkill",0.2f);
		}
		
	}
	
	public override void PlaySpecSkill(){
		isAttacking=true;
		// The special skill ignores the movement bonus built up in Move.
		attribute.addition = 1;
		Skill skill = SkillManager.PlaySkill(this,specSkill, null );
		skill.SetOnFinishListener(onSpecSkillFinish);
	}
	
	void onSpecSkillFinish(){
		isAttacking=false;
		PlayIdle();
	}
	
	
	
	/// <summary>
	/// Pushes the hero up to step cells straight away from the attacker, along the axis on which
	/// the hero lies within the attacker's span of volume cells. For example, an attacker at (2,3)
	/// with volume 2 spans x 2..3; a hero at (3,5) has a larger y, so dest becomes (3,5+step),
	/// clamped to the last row.
	/// </summary>
	public override void HitBack(GameObject activeObject,int step){
		
		Role role = activeObject.GetComponent<Role>();
		if(role == null)return;
		Point dest = new Point(0,0);
		//根据相对位置，确定击飞方向
		if(currentPoint.x>= role.currentPoint.x && currentPoint.x <= role.currentPoint.x +role.GetAttribute().volume-1){ //左右
			if(role.currentPoint.y <currentPoint.y) {
				dest.x = currentPoint.x;
				dest.y = currentPoint.y +step;
				if(dest.y >= Constance.h) dest.y = Constance.h - 1;
				SetDirection(MoveDirection.UP);
			}
			else {
				dest.x = currentPoint.x;
				dest.y = currentPoint.y -step;
				if(dest.y <0) dest.y = 0;
				SetDirection(MoveDirection.DOWN);
			}
		}
		else if(currentPoint.y >= role.currentPoint.y && currentPoint.y <= role.currentPoint.y +role.GetAttribute().volume-1){	//上下
			if(role.currentPoint.x >currentPoint.x) {
				dest.y = currentPoint.y;
				dest.x = currentPoint.x - step;
				if(dest.x<0) dest.x=0;
				SetDirection(MoveDirection.RIGHT);
			}
			else {
				dest.y = currentPoint.y;
				dest.x = currentPoint.x + step;
				if(dest.x >= Constance.w) dest.x = Constance.w - 1;
				SetDirection(MoveDirection.LEFT);
			}
		}
		else return;	//什么方向都不是，就不是rangetype的原因，直接返回
		
		int x= currentPoint.x;
		int y = currentPoint.y;
		
		// The walk moves one cell at a time. It stops on the last free cell before an occupied or
		// rocky cell, or on a trap cell, after the trap fires.
		Point lastBlock = new Point(currentPoint.x,currentPoint.y);
		
		while(x != dest.x || y != dest.y){
			x += compare( dest.x,currentPoint.x);
			y += compare( dest.y,currentPoint.y);
			Point p = new Point(x,y);
			if(Game.GetGameObjectsByPosition( p.x , p.y).Count >0){
				dest = lastBlock;
				break;
			}
			Block block = Game.GetBlock(p.x,p.y);
			if(block.HasRock()){
				dest = lastBlock;
				break;
			}
			foreach(Trap t in Trap.traps ){
				if(t.currentPoint.x == p.x && t.currentPoint.y == p.y){
					t.PlayDestroy();
					AddBuff(t.buffConfig);
					ChangeHP(Mathf.Max(1,attribute.maxHp*0.05f),false,Property.white);
					// Setting dest to the trap cell ends the while loop after this pass, because x
					// and y then equal dest; any bottle on that cell is still picked.
					dest = p;
					break;
				}
			}
			foreach(HPBottle b in HPBottle.bottles){
				if(b.currentPoint.x == p.x && b.currentPoint.y == p.y){
					b.Pick(this,false);
					break;
				}
			}
			
			
			
			lastBlock = p;
		}
		tp.from = transform.position;
		tp.to = lastBlock.ToVector3();
		tp.duration = Vector3.Distance(tp.from,tp.to)/10;
		tp.onFinished.Clear();
		tp.ResetToBeginning();
		tp.PlayForward();
		
		currentPoint.x = lastBlock.x;
		currentPoint.y = lastBlock.y;
		Game.UpdatePosition(this,currentPoint.x,currentPoint.y,1);
		SetHoldBlock(Game.GetBlock(currentPoint.x,currentPoint.y));
	}
	
	/// <summary>
	/// Returns the sign of a - b as 1, -1 or 0, which serves as the unit step toward dest.
	/// </summary>
	int compare(int a,int b){
		if(a>b){
			return 1;
		}else if(a<b)
		{
			return -1;
		}
		return 0;
	}
	
	public void SetHoldBlock(Block block){
		if(holdBlock != null){
			// The released block gets a random property; Random.Range with int arguments excludes
			// the maximum, so the result is 1 to 4.
			holdBlock.property = (Property)Random.Range(1,5);
		}
		holdBlock = block;
		holdBlock.property = Property.white;
	}
	
	private Block holdBlock;
	
	/// <summary>
	/// Counts the cells entered during the current Action; it drives the damage bonus, the sound
	/// clip and the combo tier.
	/// </summary>
	private int step;

	/// <summary>
	/// Positive hp is damage and negative hp is healing. Damage is taken from the shield first: a
	/// shield of 30 absorbs a hit of 20 and keeps 10, with no bar update or number shown, while a
	/// hit of 50 clears the shield and 20 reaches hp.
	/// </summary>
	public override void ChangeHP(float hp,bool crit, Property prop){
		if(this.isDead)return;
		//先吃护盾
		if(hp >0){
			if(attribute.sheild>= hp){
				attribute.sheild-= (int)hp;
				return;
			}else{
				RemoveEffect(CharactorEffectType.SHIELD);
				hp -= attribute.sheild;
				attribute.sheild = 0;
			}
		}
		attribute.hp -=hp;
		if(attribute.hp<=0){
			Dead();
		}
		// The bar takes a fraction: hp 30 of maxHp 120 gives 0.25.
		hpBar.SetHP(attribute.hp/attribute.maxHp);
		effectObject.PlayNum((int)hp,crit,(int)prop);
	}
	
	//英雄死亡
	private bool isDead;
	public override void PlayDead(){
		if(isDead)return;
		isDead =true;
		if(model==null)
		{
			return;
		}
		hpBar.gameObject.SetActive(false);
		model.PlayDead();
	}
	
	public void Resurgence(){
		dead=false;
		model.Idle();
		model.Play();
		attribute.hp= attribute.maxHp;
		isDead =false;
		hpBar.gameObject.SetActive(true);
		hpBar.SetHP(attribute.hp/attribute.maxHp);
	}
	
	/// <summary>
	/// True while the hero moves or attacks, or while any follower in the chain reports IsAction.
	/// </summary>
	public override bool IsAction(){
		if(isMoving || isAttacking )return true;
		for(BaoBao p = nextBaoBao ; p!= null ; p= p.nextBaoBao){
			if(p.IsAction())return true;
		}
		return false;
	}
	
	public override int GetType(){
		return TYPE_HERO;
	}
	
	public override void MoveTo(Vector3 pos){
		tp.from = transform.position;
		tp.to = pos;
		tp.onFinished.Clear();
		tp.ResetToBeginning();
		tp.PlayForward();
		tp.duration = Vector3.Distance(tp.from,tp.to)/3;
	}
	
	public void SetBaoBaos(ArrayList baobaos){
		if(baobaos.Count ==0){
			nextBaoBao =null;
			return;
		}
		nextBaoBao = baobaos[0] as BaoBao;
		BaoBao p = nextBaoBao;
		for(int i = 1 ; i < baobaos.Count ; i++){
			p.nextBaoBao = baobaos[i] as BaoBao;
			p= p.nextBaoBao;
		}
		
	}
	
	/// <summary>
	/// Each of the eight markers shows whether its neighbouring cell exists, is not held and has no
	/// rock. Index 0 is (x-1,y), 1 is (x-1,y+1), and so on around the cell to 7, which is
	/// (x-1,y-1).
	/// </summary>
	public void ShowMoveableDirection(){
		Block b ;
		
		b = Game.GetBlock(currentPoint.x-1,currentPoint.y);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[0].renderer.enabled=true;
		}else{
			moveDirections[0].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x-1,currentPoint.y+1);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[1].renderer.enabled=true;
		}else{
			moveDirections[1].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x,currentPoint.y+1);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[2].renderer.enabled=true;
		}else{
			moveDirections[2].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x+1,currentPoint.y+1);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[3].renderer.enabled=true;
		}else{
			moveDirections[3].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x+1,currentPoint.y);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[4].renderer.enabled=true;
		}else{
			moveDirections[4].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x+1,currentPoint.y-1);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[5].renderer.enabled=true;
		}else{
			moveDirections[5].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x,currentPoint.y-1);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[6].renderer.enabled=true;
		}else{
			moveDirections[6].renderer.enabled=false;
		}
		
		b = Game.GetBlock(currentPoint.x-1,currentPoint.y-1);
		if(b!=null && !b.hold && !b.HasRock()){
			moveDirections[7].renderer.enabled=true;
		}else{
			moveDirections[7].renderer.enabled=false;
		}
	}
	
	public void HideMoveableDirection(){
		
		moveDirections[0].renderer.enabled=false;
		moveDirections[1].renderer.enabled=false;
		moveDirections[2].renderer.enabled=false;
		moveDirections[3].renderer.enabled=false;
		moveDirections[4].renderer.enabled=false;
		moveDirections[5].renderer.enabled=false;
		moveDirections[6].renderer.enabled=false;
		moveDirections[7].renderer.enabled=false;
		
	}
	
	/// <summary>
	/// Hides the hero and every follower except the one whose object is go.
	/// </summary>
	public void HideTeamWithout(GameObject go){
		if(go!= gameObject) Hide();
		for(BaoBao p = nextBaoBao ;p!= null ; p= p.nextBaoBao ){
			if(p.gameObject != go) p.Hide();
		}
		
	}
	
	public void ShowTeam(){
		Show();
		for(BaoBao p = nextBaoBao ;p!= null ; p= p.nextBaoBao ){
			p.Show();
		}
	}
}
