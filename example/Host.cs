// The start's host: does the editor's and the engine's part headless. It builds each scene's root objects,
// wires their fields as the editor would, runs frames and feeds the player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public class Host
{
	// What the builder cannot guess. Key: "Type.field", "field" (trailing digits read as #), or a component
	// type (extra components and flags whenever that type is built). Tokens: component types; off = starts
	// inactive; #N = array size (default 6); /N:T+T = N children with those components; ^ = each element
	// under its own holder object; @f = under the object of field f; pre = a prefab (as *_pre fields are);
	// x=v sets field x; - = leave null; =Name = the scene object of that name (= alone: this object).
	static readonly Dictionary<string, string> Table = new Dictionary<string, string>
	{
		// scene roots and singletons
		{"erroPrompt_pre", "UILabel TweenPosition TweenAlpha"}, {"waiting_pre", "UIWaiting"},
		{"relogin_pre", "UIRelogin"}, {"UILogin.input", "UIInput off"}, {"idInput", "UIInput"},
		{"newNameInput", "UIInput"}, {"logoAndBtn", "off"}, {"loginBtn", "TweenAlpha @logoAndBtn"},
		{"netErrorPrompt", "off"}, {"UITopBar.bg", "TweenAlpha"}, {"bgBack", "TweenAlpha"}, {"vitalityUI", "off"},
		{"bagUI", "off"}, {"baobaoUI", "off"}, {"exitUI", "off"}, {"settingUI", "off"}, {"NumLabel", "UILabel"},
		{"UISetting", "TweenAlpha"}, {"guildText", "TypewriterEffect off"}, {"Guid.mask", "off"}, {"hand", "off"},
		{"hand2", "off"}, {"propGuid", "off"},
		// MainUI screens
		{"fristUI_pre", "UIFristUI"}, {"chrapterList_pre", "UICharpterList"}, {"copyList_pre", "UICopyList"},
		{"battleFriendList_pre", "UIBattleFriendList"}, {"battleReady_pre", "UIBattleReady"},
		{"eventChrapterList_pre", "UIEventCharpterList"}, {"eventCopyList_pre", "UIEventCopyList"},
		{"mainUi_pre", "UIItemMenu"}, {"sellUi_pre", "UIBag"}, {"equipLevelupUi_pre", "UIEquipLevelup"},
		{"changeitemUi_pre", "UIChangeItem"}, {"equipUpgradeList_pre", "UIEquipUpgradeList"},
		{"equipUpgrade_pre", "UIEquipUpgrade"}, {"mixListUi_pre", "UIMixList SpringPanel"}, {"mixUi_pre", "UIMix"},
		{"baobaoMainUi_pre", "UIBaobaoMain"}, {"baobaoListUi_pre", "UIBaobaoList"},
		{"baobaoViewUi_pre", "UIBaobaoView"}, {"baobaoLevelupUi_pre", "UIBaobaoLevelUp"},
		{"baobaoUpgradeListUi_pre", "UIBaobaoUpgradeList"}, {"baobaoUpgradeUi_pre", "UIBaobaoUpgrade"},
		{"baobaoSellUi_pre", "UIBaobaoBag"}, {"mailUi_pre", "UIMail"}, {"friend_pre", "UIFriend"},
		{"signUi_pre", "UISign"}, {"shop_pre", "UIShop"}, {"rmbShop_pre", "UIRMBShop"}, {"niuDan_pre", "UINiuDan"},
		{"activity_pre", "UIActivity"},
		// screen parts, list items and popups
		{"mailCountLabel", "off"}, {"friendCountLabel", "off"}, {"chrapterListItem_pre", "ChrapterListItem"},
		{"copyListItem_pre", "UICopyListItem"}, {"ChrapterListItem", "UISprite TweenPosition"},
		{"UICopyListItem", "UISprite TweenPosition"}, {"UIItemFromItem", "UISprite TweenPosition"},
		{"UIBattleFriendList.friendItem_pre", "BattleFriendSelectItem"}, {"btn#", "UIButton TweenPosition"},
		{"weaponBtn", "UIButton"}, {"armBtn", "UIButton"}, {"itemBtn", "UIButton"}, {"equipBtn", "UIButton"},
		{"itemBlock_pre", "UIItemBlock TweenPosition"}, {"UIBag.itemBlock_pre", "UIItemSellBlock"},
		{"itemblock_pre", "UIItemBlock"}, {"baobaoBlock_pre", "UIBaobaoBlock"},
		{"UIBaobaoBag.baobaoBlock_pre", "UIbaobaoSellBlock UIBaobaoBlock"}, {"UIbaobaoSellBlock.block", "="}, {"UIItemBlock", "UISprite"},
		{"UISkillRangeBlock", "UIWidget"}, {"UIBaobaoBlock", "UISprite"}, {"star", "/6:UISprite"},
		{"openLockUI", "off"}, {"itemDital_pre", "UIItemDetail"}, {"baobaoDital_pre", "UIBaobaoDetail"},
		{"sellSign", "spriteName=sell"}, {"targetGameObject", "-"},
		{"itemFromUi_pre", "UIItemFrom"}, {"UIItemFrom.item_pre", "UIItemFromItem"}, {"mixItem_pre", "UIMixItem"},
		{"UIMixItem_pre", "UIMixItem"}, {"UIMail.item_pre", "UIMailItem"}, {"UIMailItem", "TweenAlpha"},
		{"prompt_pre", "UILabel TweenPosition TweenAlpha"},
		{"UIFriend.friendItem_pre", "BattleFriendSelectItem FriendItem"},
		{"friendApplyItem_pre", "BattleFriendSelectItem FriendApplyItem"}, {"signGridItem_pre", "UISignGridItem"},
		{"signSprite", "TweenAlpha TweenScale"}, {"UIShop.shopItem_pre", "ShopItem"},
		{"UIRMBShop.shopItem_pre", "RMBShopItem"}, {"soldOutSprite", "UISprite spriteName=soldOut"},
		{"limitSign", "spriteName=limit"}, {"monthBtnLabel", "^"}, {"comboConditions#", "#3 ^ UILabel"},
		{"comboConditions", "#3 ^ UILabel"}, {"UISkillRangeBlock.parent", "TweenAlpha"},
		{"subGuang#", "TweenPosition"}, {"orgGuang", "TweenPosition"}, {"mixEffect", "off"}, {"upgradeEffect", "off"},
		{"levelUpEffect", "TweenPosition off"}, {"UIMix.prompt", "off"}, {"giftUI", "UIGift off"},
		{"UIChangeItem.equipUI", "UIEquipSelect"}, {"numLabels", "#4"}, {"blocks", "#4"},
		{"reward", "TweenAlpha TweenScale off"}, {"subUI", "TweenPosition TweenPosition"}, {"UINiuDan.effect", "off"},
		{"rewardPanel", "TweenAlpha"}, {"baobaoBlocks", "#10"}, {"dan", "TweenPosition"},
		{"flash", "UISpriteAnimation"}, {"atlas", "-"}, {"UICharpterList.grid", "@scrollView"}, {"atkLabel", "^"},
		{"UIItemDetail.levelLabel", "^"}, {"defLabel", "^"}, {"critLabel", "^"}, {"skillLabel", "^"},
		{"attackLabel", "^"}, {"atkLabel#", "^"}, {"defLabel#", "^"}, {"critLabel#", "^"}, {"UIInput", "UILabel"},
		{"UIItemDetail.skillRange", "@skillBox"}, {"UIItemDetail.comboSkillRange", "@comboSkillBox"},
		{"UIMix.skillRange", "@skillBox"}, {"UIMix.skillDescLabel", "@skillBox"}, {"UIMix.comboSkillRange", "@comboSkillBox"},
		{"UIMix.comboSkillDescLabel", "@comboSkillBox"}, {"UIMix.comboConditions", "#3 ^ UILabel @comboSkillBox"},
		{"UIMix.critLabel", "@atkLabel"}, {"buyItemNeenRmbLabel", "@prompt"}, {"heroWeaponBlock", "@grid"},
		{"heroAromrBlock", "@grid"}, {"UIEquipUpgradeList.weaponBlock", "@grid"}, {"UIEquipUpgradeList.armorBlock", "@grid"},
		{"blankBlock", "@baobaoGrid"}, {"UIChangeItem.ui", "-"},
		// battle (scene 2)
		{"Game.hero", "=Hero"}, {"block_pre", "Block"}, {"Block", "TweenPosition TweenScale AudioSource Animator"},
		{"Block.renderer", "TweenScale"}, {"bomb_pre", "SpriteAnimation destroyOnFinished=true"},
		{"arrow_pres", "#2 SpriteRenderer"}, {"enemy_pre", "Enemy"}, {"baobao_pre", "BaoBao"},
		{"MainRole", "TweenPosition AudioSource"}, {"Enemy", "TweenPosition AudioSource"},
		{"BaoBao", "TweenPosition AudioSource"}, {"model", "SpriteRenderer TweenPosition TweenPosition"},
		{"moveDirections", "#8 SpriteRenderer"}, {"addtionNum_pre", "AdditionNum"}, {"rock_pre", "Rock"},
		{"Rock", "SpriteAnimation"}, {"hpBottle_pre", "HPBottle"}, {"HPBottle", "TweenPosition TweenScale"},
		{"trap_pre", "Trap"}, {"skillAttackEffect_pre", "SpriteAnimation destroyOnFinished=true"},
		{"exitEffect_pre", "SpriteAnimation destroyOnFinished=true"},
		{"deadEffect", "pre SpriteAnimation destroyOnFinished=true"},
		{"enterExitEffect", "pre SpriteAnimation destroyOnFinished=true"}, {"rangeSprite_pre", "SpriteRenderer"},
		{"animationMask", "TweenPosition"}, {"powBar", "/1:UISprite"}, {"bar", "/1:UISprite"}, {"baobaoIcons", "#5"},
		{"UIBaoBaoIcon", "TweenPosition"}, {"UIBossEnter.bg", "TweenAlpha"}, {"UIBossEnter.boss", "TweenPosition"},
		{"box1Sign", "/1:UILabel"}, {"box2Sign", "/1:UILabel"}, {"box3Sign", "/1:UILabel"}, {"roundSprite", "#2 TweenAlpha"},
		{"box_pre", "UISprite TweenPosition TweenPosition TweenScale"}, {"copyNameLabel", "TweenPosition"},
		{"UIWin", "TweenScale off"}, {"UIHeroDead", "off"}, {"UIBigBoss", "off"}, {"SkillObject", "AudioSource"},
		{"SpriteAnimation", "SpriteRenderer"}, {"Trap", "SpriteRenderer"},
		// rewards (scene 4)
		{"UIBattleReward.baobaoGrid", "/10:UIRewardBlock"}, {"itemGrid", "/10:UIRewardBlock"},
		{"UIBattleReward.items", "off"}, {"baobaos", "off"}, {"title", "off"}, {"levelUpUI", "off"},
		{"addFriend", "off"}, {"UIBattleReward.rmbLabel", "off"},
	};

	// Root objects per scene: "name:components" (the table applies to them too).
	static readonly Dictionary<int, string[]> Scenes = new Dictionary<int, string[]>
	{
		{0, new[] {"Net:Net", "BMGPlayer:AudioSource BMGPlayer", "GameTimer:GameTimer", "UILogin:UILogin", "Loader:Loader"}},
		{2, new[] {"Hero:MainRole", "Game:Game", "UIBattleHeroInfo:UIBattleHeroInfo", "UIBaobaoBar:UIBaobaoBar",
			"UISpecSkill:UISpecSkill", "UIBossEnter:UIBossEnter", "Top:UITop", "UIEffect:UIEffect", "Round:UISprite"}},
		{3, new[] {"UI Root:MainUI", "UITopBar:UITopBar", "UIBottomBar:UIBottomBar", "Guid:Guid"}},
		{4, new[] {"UIBattleReward:UIBattleReward UI", "UITopBar:UITopBar"}},
	};

	/// <summary>
	/// The game's own assembly: only behaviours defined in it are wired, and Spec and Wire climb
	/// base types only while they stay inside it.
	/// </summary>
	static readonly Assembly GameAsm = typeof(Game).Assembly;
	/// <summary>
	/// Prefab objects keyed "OwnerType.fieldName" (array elements carry their index), so the same
	/// field on every instance of that type shares one prefab. It is static and so shared by all
	/// hosts, which is why the constructor clears it.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// TypeOf's cache, which also keeps null for identifier-like flags such as off or pre. It is
	/// not cleared between hosts.
	/// </summary>
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	public readonly string serverUrl;
	/// <summary>
	/// Seconds per simulated step. Frames turns a duration into a count of these: 1 s gives 30
	/// steps, 0.6 s gives 18.
	/// </summary>
	public float frame = 1 / 30f;

	public Host(string serverUrl, string sid = "player-1")
	{
		this.serverUrl = serverUrl;
		Engine.Reset();
		// Prefabs from an earlier host belong to a reset engine, so a new host must build its own.
		prefabs.Clear();
		// As in a fresh process, no singleton or selection left by an earlier run (game-typed statics of the behaviours).
		foreach (FieldInfo f in GameAsm.GetTypes().Where(typeof(MonoBehaviour).IsAssignableFrom)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
			if (!f.IsInitOnly && f.FieldType.Assembly == GameAsm && f.FieldType.IsClass && !f.FieldType.IsArray) f.SetValue(null, null);
		// The session id is in place before scene 0 is loaded at the end of the constructor.
		UCGameSdk.sid = sid;
		// Each lambda captures its own n, because a foreach variable is fresh per iteration. Only
		// the scene numbers listed in Scenes get a builder.
		foreach (int n in Scenes.Keys) Engine.RegisterScene(n, () => BuildScene(n));
		// A prefab keyed "skill" carrying SkillObject, which the table extends with an
		// AudioSource. The empty spec means the only other table lookups are the per-type ones.
		Resources.Register("Prefabs/SkillEffect", Make("SkillEffect", null, new[] {TypeOf("SkillObject")}, "", "skill", 0));
		// Skills keep that prefab (loaded once a process) and the running skills in statics of their own.
		typeof(Skill).GetField("SkillObject_pre", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Resources.Load("Prefabs/SkillEffect"));
		// A fresh list, so no skill left running by an earlier host is stepped.
		SkillManager.runningSkill = new System.Collections.ArrayList();
		// Loaded last, once every scene builder, the sid and the skill prefab are registered.
		Engine.LoadLevelNow(0);
	}

	/// <summary>
	/// Every scene gets a UI camera first, then scene 2 a main camera, then the roots from Scenes
	/// in listed order. Order matters: a "=Name" field finds only roots built before it.
	/// </summary>
	void BuildScene(int n)
	{
		GameObject ui = Build("UI Camera", typeof(Camera), typeof(UICamera));
		// The orthographic half-height is one world unit.
		ui.GetComponent<Camera>().orthographicSize = 1;
		if (n == 2)
		{
			// The board lies in the x-z plane (Point.ToVector3: x*0.9, 0, -y*0.9); the camera looks straight down on its centre.
			GameObject main = Build("Main Camera", typeof(Camera));
			main.tag = "MainCamera";
			main.GetComponent<Camera>().orthographicSize = 5;
			// The centre of the board. Columns 0..6 give x 0..5.4, centre 2.7; rows 0..8 give z
			// 0..-7.2, centre -3.6. The camera sits 10 units above it.
			main.transform.position = new Vector3(2.7f, 10, -3.6f);
			// A pitch of 90 degrees points the camera along -y, straight down onto the x-z plane.
			main.transform.eulerAngles = new Vector3(90, 0, 0);
		}
		foreach (string root in Scenes[n])
		{
			// "UIBattleReward:UIBattleReward UI" gives the name "UIBattleReward" and the spec
			// "UIBattleReward UI".
			string[] p = root.Split(':');
			// No component list is passed: the spec after the colon supplies all of them, each
			// through the table too.
			GameObject go = Make(p[0], null, new Type[0], p[1], null, 0);
			// The server address is set after Make returns, that is, once the object has been
			// wired and activated.
			if (go.GetComponent<Net>() != null) go.GetComponent<Net>().host = serverUrl;
		}
	}

	// The generic builder: an object with these components, its fields wired the way the editor would.
	public static GameObject Build(string name, params Type[] components) => Make(name, null, components, "", null, 0);

	/// <summary>
	/// The object stays inactive while components are gathered (spec, requested types, then each
	/// type's table entry, chained), added, given x=v values, given children and wired. It is
	/// activated only at the end unless flagged off. Depth counts nesting of wired fields and
	/// children.
	/// </summary>
	static GameObject Make(string name, Transform parent, IEnumerable<Type> comps, string spec, string prefabKey, int depth)
	{
		GameObject go = prefabKey != null ? Engine.CreatePrefab(name) : new GameObject(name);
		// A prefab is registered before its fields are wired, so a field leading back to the same
		// key finds it in prefabs instead of building again without end.
		if (prefabKey != null) prefabs[prefabKey] = go;
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		List<Type> list = new List<Type>();
		List<string> flags = new List<string>();
		// Spec tokens keep duplicates, so "TweenPosition TweenPosition" adds two tweens.
		Take(spec, list, flags, true);
		// A requested type is skipped when a listed type already derives from it. For example,
		// spec "UIbaobaoSellBlock UIBaobaoBlock" with UIBaobaoBlock requested adds it once.
		foreach (Type t in comps) if (!list.Any(t.IsAssignableFrom)) list.Add(t);
		// The list grows while it is walked, so entries chain: UIInput adds UILabel, and a type
		// added here has its own entry read later. No duplicates are added at this stage, so the
		// walk ends.
		for (int i = 0; i < list.Count; i++) Take(Spec(null, list[i].Name), list, flags, false);
		// Every object carrying a UI screen also gets a TweenAlpha.
		if (list.Any(t => typeof(UI).IsAssignableFrom(t)) && !list.Contains(typeof(TweenAlpha))) list.Add(typeof(TweenAlpha));
		foreach (Type t in list)
		{
			Component c = go.AddComponent(t);
			// Tweens start disabled, so none plays until game code starts it.
			if (c is UITweener tw) tw.enabled = false;
		}
		// "x=v" sets public field x on every component that has one, converted with the invariant
		// culture: "destroyOnFinished=true" becomes the bool true. These values are set before
		// wiring, so a wired field they fill is left as is.
		foreach (Match m in flags.Select(f => Regex.Match(f, @"^(\w+)=(.+)$")).Where(m => m.Success))
			foreach (Component c in go.GetComponents<Component>())
				if (c.GetType().GetField(m.Groups[1].Value) is FieldInfo fi)
					fi.SetValue(c, Convert.ChangeType(m.Groups[2].Value, fi.FieldType, CultureInfo.InvariantCulture));
		// Every built object gets a collider unless it has one. Click, Hold and Dump read its
		// enabled flag.
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		// "/6:UISprite" makes six children named "0" to "5", each with a UISprite. With no ":"
		// part, the children get only the collider.
		foreach (string f in flags.Where(f => f.StartsWith("/")))
		{
			string[] p = f.Substring(1).Split(':');
			Type[] kids = p.Length > 1 ? p[1].Split('+').Select(TypeOf).ToArray() : new Type[0];
			for (int i = 0; i < int.Parse(p[0]); i++) Make(i.ToString(), go.transform, kids, "", null, depth + 1);
		}
		// Past depth 12, fields stay unwired, which ends chains of objects that build further
		// objects. "^" holders are made at depth 99, so they are never wired.
		if (depth < 12)
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (mb.GetType().Assembly == GameAsm) Wire(mb, depth);
		go.SetActive(!flags.Contains("off"));
		return go;
	}

	/// <summary>
	/// A token naming a component type becomes a type; any other token is kept as a flag. With dup
	/// false, a type already in the list is not added again.
	/// </summary>
	static void Take(string spec, List<Type> list, List<string> flags, bool dup)
	{
		foreach (string tok in spec.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			Type t = TypeOf(tok);
			if (t == null) flags.Add(tok);
			else if (dup || !list.Contains(t)) list.Add(t);
		}
	}

	static void Wire(MonoBehaviour mb, int depth)
	{
		// Walks from the concrete type up through its game-assembly bases. DeclaredOnly visits
		// each field once, private fields of base classes included.
		for (Type owner = mb.GetType(); owner != null && owner.Assembly == GameAsm; owner = owner.BaseType)
			foreach (FieldInfo f in owner.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				WireField(mb, f, depth);
	}

	static void WireField(MonoBehaviour mb, FieldInfo f, int depth)
	{
		// Attributes are compared by class name, so "SerializeField" and "NonSerializedAttribute"
		// are the full class names.
		var attrs = f.GetCustomAttributes(true).Select(a => a.GetType().Name).ToList();
		// The editor's rule for shown fields: public or marked SerializeField, and not hidden or
		// non-serialized.
		if (!(f.IsPublic || attrs.Contains("SerializeField")) || attrs.Contains("HideInInspector") || attrs.Contains("NonSerializedAttribute")) return;
		// Only one-dimensional arrays are built.
		if (f.FieldType.IsArray && f.FieldType.GetArrayRank() != 1) return;
		// A sprite asset (e.g. BattleRange's move, attack and unable marks) is named after its field.
		if (f.FieldType == typeof(Sprite) && f.GetValue(mb) == null) f.SetValue(mb, new Sprite { name = f.Name });
		// The element type for arrays, the field type otherwise. Only GameObjects and components
		// other than roles, transforms and cameras are built.
		Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
		if (e != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(e) || typeof(Role).IsAssignableFrom(e)
			|| e == typeof(Transform) || e == typeof(Camera))) return;
		object cur = f.GetValue(mb);
		// A field already holding a live object or a non-empty array is left alone. This covers
		// x=v values and a field already built earlier as an @ parent. The comparison uses Unity's
		// object equality, so a destroyed object counts as empty.
		if (cur is Object o && o != null || cur is Array a && a.Length > 0) return;
		string spec = Spec(mb.GetType(), f.Name);
		if (spec == "-") return;
		if (spec.StartsWith("="))
		{
			// "=" alone means this behaviour's own object. "=Hero" relies on GameObject.Find,
			// which returns active objects only, so Hero is listed before Game among scene 2's
			// roots.
			GameObject found = spec == "=" ? mb.gameObject : GameObject.Find(spec.Substring(1));
			f.SetValue(mb, e == typeof(GameObject) ? (object)found : found.GetComponent(e));
			return;
		}
		Transform parent = mb.transform;
		Match m = Regex.Match(spec, @"@(\w+)");
		if (m.Success)
		{
			// The named field is looked up as public and wired first, so it exists to hold this
			// one. For example, loginBtn is built under logoAndBtn.
			FieldInfo pf = mb.GetType().GetField(m.Groups[1].Value);
			WireField(mb, pf, depth);
			object v = pf.GetValue(mb);
			parent = v is GameObject pg ? pg.transform : ((Component)v).transform;
		}
		m = Regex.Match(spec, @"#(\d+)");
		// Arrays take "#N" or 6; a single field takes 1. For example, moveDirections with "#8
		// SpriteRenderer" gets 8 elements.
		int n = f.FieldType.IsArray ? (m.Success ? int.Parse(m.Groups[1].Value) : 6) : 1;
		// A prefab is made when the name ends in _pre or _pres, or when the spec has the token pre
		// (deadEffect).
		bool pre = Regex.IsMatch(f.Name, "_pres?$") || spec.Split(' ').Contains("pre");
		// A GameObject field gets no base component; a component field asks for its own type,
		// which a listed subtype in the spec replaces.
		Type[] comps = e == typeof(GameObject) ? new Type[0] : new[] {e};
		Array arr = Array.CreateInstance(e, n);
		for (int i = 0; i < n; i++)
		{
			// Array elements get their index appended, so subGuang becomes subGuang0, subGuang1
			// and so on.
			string name = n > 1 ? f.Name + i : f.Name, key = mb.GetType().Name + "." + name;
			GameObject g;
			// "^" puts each element under its own unwired holder, named field+"Box" and carrying a
			// UIWidget. Otherwise elements go under the behaviour, or under the @ target.
			if (!pre) g = Make(name, spec.Contains("^") ? Make(name + "Box", parent, new[] {typeof(UIWidget)}, "", null, 99).transform : parent,
				comps, spec, null, depth + 1);
			else if (!prefabs.TryGetValue(key, out g)) g = Make(Regex.Replace(name, "_pres?", ""), null, comps, spec, key, depth + 1);
			arr.SetValue(e == typeof(GameObject) ? (object)g : g.GetComponent(e), i);
		}
		// A single field takes the only element.
		f.SetValue(mb, f.FieldType.IsArray ? arr : arr.GetValue(0));
	}

	/// <summary>
	/// Lookup order: "Type.field" from the concrete type up its game bases, then the bare field,
	/// then the field with trailing digits as "#" (subGuang3 gives "subGuang#"). Nothing found
	/// gives "". With owner null, as for component type names, only the bare keys apply.
	/// </summary>
	static string Spec(Type owner, string field)
	{
		string s;
		for (Type t = owner; t != null && t.Assembly == GameAsm; t = t.BaseType)
			if (Table.TryGetValue(t.Name + "." + field, out s)) return s;
		// A bare key wins over its "#" form, so "comboConditions" is found before
		// "comboConditions#".
		return Table.TryGetValue(field, out s) || Table.TryGetValue(Regex.Replace(field, @"\d+$", "#"), out s) ? s : "";
	}

	static Type TypeOf(string name)
	{
		// Tokens such as "#6", "@grid", "^" or "x=v" fail the identifier test and return null
		// without being cached.
		if (types.TryGetValue(name, out Type t)) return t;
		if (!Regex.IsMatch(name, @"^[A-Za-z_]\w*$")) return null;
		// A name is tried as given, then under UnityEngine, in each loaded assembly; the first
		// match that is a component is taken. Other namespaces are not searched.
		t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
			.FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
		return types[name] = t;
	}

	// ---- frames and input ----

	public void Frames(float seconds)
	{
		// Always at least one step: 0.01 s rounds to 0 steps, which becomes 1.
		for (int i = 0; i < Mathf.Max(1, (int)Math.Round(seconds / frame)); i++) Engine.Step(frame);
	}

	// The hierarchy path; "#k" marks the k-th of siblings that share a name.
	public static string PathOf(Transform t)
	{
		string name = t.name;
		if (t.parent != null)
		{
			// Only active namesakes are counted, and an index is added only when two or more
			// exist. Three active "item" children give item#0, item#1 and item#2.
			List<Transform> same = t.parent.Cast<Transform>().Where(c => c.name == t.name && c.gameObject.activeInHierarchy).ToList();
			if (same.Count > 1) name += "#" + same.IndexOf(t);
		}
		return t.parent == null ? name : PathOf(t.parent) + "/" + name;
	}

	// Live objects, roots in creation order, each followed by its subtree.
	static IEnumerable<Transform> Tree() => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(Sub);
	static IEnumerable<Transform> Sub(Transform t) =>
		t.gameObject.activeInHierarchy ? new[] {t}.Concat(t.Cast<Transform>().SelectMany(Sub)) : new Transform[0];

	// GameObject.Find, then the live object whose path (as show prints it) is or ends with the given one.
	public GameObject Find(string path)
	{
		// GameObject.Find cannot match "#" indexes, so such paths go straight to the tree search.
		GameObject go = path.Contains("#") ? null : GameObject.Find(path);
		// A tail such as "grid/item#2" matches the first live path that ends with "/grid/item#2".
		Transform hit = go != null ? go.transform : Tree().FirstOrDefault(t => PathOf(t) == path || PathOf(t).EndsWith("/" + path));
		return hit == null ? null : hit.gameObject;
	}

	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Dump(t, sb);
		// Runs of lines alike but for the sibling index collapse into the first one with a count.
		List<string> lines = new List<string>();
		string last = null;
		int run = 0;
		// The appended null flushes the run still open at the end.
		foreach (string line in sb.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Append(null))
		{
			// Indexes are stripped before comparing, so three consecutive item lines alike but for
			// #0, #1 and #2 become the first line plus "  (x3)". Only adjacent lines merge.
			string key = line == null ? null : Regex.Replace(line, @"#\d+", "");
			if (key != null && key == last) { run++; continue; }
			if (run > 0) lines[^1] += "  (x" + (run + 1) + ")";
			run = 0;
			last = key;
			if (line != null) lines.Add(line);
		}
		sb.Clear().AppendLine(string.Join(Environment.NewLine, lines).TrimEnd());
		// The battle board, one letter a cell (w b r g y by colour), H the hero, E a cell an enemy holds, # a hole.
		Block[] blocks = Object.FindObjectsOfType<Block>();
		// Without blocks, as outside battle, only the hierarchy is shown.
		if (blocks.Length == 0) return sb.ToString();
		char[,] board = new char[9, 7];
		for (int y = 0; y < 9; y++) for (int x = 0; x < 7; x++) board[y, x] = '#';
		// The block's property enum indexes "wbrgy". Blocks off the 7 x 9 grid are skipped.
		foreach (Block b in blocks) if (b.x >= 0 && b.x < 7 && b.y >= 0 && b.y < 9) board[b.y, b.x] = "wbrgy"[(int)b.property];
		foreach (KeyValuePair<Vector2, System.Collections.ArrayList> kv in Game.positionObjectTable)
			foreach (Role r in kv.Value)
				if (!(r is BaoBao) && kv.Key.x >= 0 && kv.Key.x < 7 && kv.Key.y >= 0 && kv.Key.y < 9) board[(int)kv.Key.y, (int)kv.Key.x] = r is MainRole ? 'H' : 'E';
		// The state's name comes from the public static GameState field equal to Game.state; First
		// throws if none matches.
		FieldInfo state = typeof(GameState).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => (GameState)f.GetValue(null) == Game.state);
		sb.AppendLine("board (" + state.Name + "), columns 0-6 by rows 0-8:");
		for (int y = 0; y < 9; y++) sb.AppendLine(y + " " + new string(Enumerable.Range(0, 7).Select(x => board[y, x]).ToArray()));
		foreach (Role r in Object.FindObjectsOfType<Role>())
			if (r.GetAttribute() != null)
				sb.AppendLine(r.name + " at " + r.currentPoint.x + "," + r.currentPoint.y + " hp " + (int)r.GetAttribute().hp + "/" + (int)r.GetAttribute().maxHp);
		// Rocks, HP bottles and traps on the board.
		foreach (KeyValuePair<Vector3, GameObject> o in Game.objects)
			if (o.Value != null) sb.AppendLine(o.Value.name + " at " + (int)Math.Round(o.Key.x / 0.9f) + "," + (int)Math.Round(-o.Key.z / 0.9f));
		return sb.ToString();
	}

	// One line per object with a text (label, sprite name, bar value); a list item (a grid's child) on one line.
	static void Dump(Transform t, StringBuilder sb)
	{
		// Inactive objects and their whole subtrees are skipped.
		if (!t.gameObject.activeInHierarchy) return;
		// A grid's child prints the texts of its whole subtree on one line, and its children are
		// not dumped separately.
		bool item = t.parent != null && t.parent.GetComponent<UIGrid>() != null;
		List<string> said = item ? t.GetComponentsInChildren<Transform>().SelectMany(Said).ToList() : Said(t).ToList();
		// Screens and bare leaves (a button's hit area, a popup) show by name alone.
		if (said.Count > 0 || item || t.GetComponent<UI>() != null || t.parent != null && t.childCount == 0
			&& t.GetComponent<Renderer>() == null && t.GetComponent<UIWidget>() == null && t.GetComponent<UIGrid>() == null
			&& t.GetComponentInParent<Role>() == null && t.GetComponentInParent<Block>() == null)
		{
			Collider c = t.GetComponent<Collider>();
			// "(no click)" marks an object whose collider is disabled, which Click and Hold
			// refuse.
			sb.AppendLine(PathOf(t) + (said.Count > 0 ? "  " + string.Join(" ", said) : "") + (c != null && !c.enabled ? "  (no click)" : ""));
		}
		// A grid's items in their laid-out order (top row first), as the player sees them.
		IEnumerable<Transform> kids = t.Cast<Transform>();
		// Higher y comes first, so the top row is listed first, each row left to right.
		if (t.GetComponent<UIGrid>() != null) kids = kids.OrderBy(c => -c.localPosition.y).ThenBy(c => c.localPosition.x);
		if (!item) foreach (Transform c in kids.ToList()) Dump(c, sb);
	}

	static IEnumerable<string> Said(Transform t)
	{
		UILabel l = t.GetComponent<UILabel>();
		if (l != null && !string.IsNullOrEmpty(l.text)) yield return "\"" + l.text.Replace("\n", "\\n") + "\"";
		UISprite s = t.GetComponent<UISprite>();
		if (s != null && !string.IsNullOrEmpty(s.spriteName)) yield return "[" + s.spriteName + "]";
		UIProgressBar p = t.GetComponent<UIProgressBar>();
		// At most two decimals: 0.5 prints as value=0.5.
		if (p != null) yield return "value=" + p.value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The exception becomes an "error:" line in Run.
	/// </summary>
	GameObject Need(string path) => Find(path) ?? throw new ArgumentException("no active object " + path);

	public string Click(string path)
	{
		GameObject go = Need(path);
		Collider c = go.GetComponent<Collider>();
		// Nothing is sent to an object whose collider is off.
		if (c != null && !c.enabled) return "ignored: " + path + " is not clickable (collider disabled)";
		// The path is taken before the messages, since a click may hide or destroy the object.
		string where = PathOf(go.transform);
		// Press down, press up, then click: the order NGUI's camera sends a tap in, to every
		// component on the object.
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
		return "clicked " + where;
	}

	public string Hold(string path)
	{
		GameObject go = Need(path);
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return "ignored: " + path + " is not clickable (collider disabled)";
		go.SendMessage("OnPress", true);
		// The press lasts 0.6 s of frames (18 steps) before the release.
		Frames(0.6f);
		// Unity's null check is true once the object is destroyed, so no release goes to a
		// destroyed object.
		if (go != null) go.SendMessage("OnPress", false);
		return "held " + path;
	}

	// The handler a scene button would call: a method by name on the active component of that type.
	public string Call(string type, string method, string arg = null)
	{
		Type t = TypeOf(type) ?? throw new ArgumentException("no type " + type);
		// An active one first, else one inside a live object (a wired button may call a hidden panel).
		Component c = Object.FindObjectsOfType(t).Cast<Component>().FirstOrDefault()
			?? Object.FindObjectsOfType<Transform>().SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(t.IsInstanceOfType)
			?? throw new ArgumentException("no live " + type);
		MethodInfo mi = null;
		// Base types are searched too. A method matches by name and by parameter count (0 without
		// an argument, 1 with one), or, without an argument, when all its parameters are optional.
		for (Type k = t; mi == null && k != null; k = k.BaseType)
			mi = k.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1)
					|| x.Name == method && arg == null && x.GetParameters().All(p => p.IsOptional));
		if (mi == null) throw new ArgumentException("no method " + type + "." + method);
		// Without an argument each parameter takes its default; with one, it is converted by Arg.
		object[] args = mi.GetParameters().Select(p => arg == null ? p.DefaultValue : Arg(arg, p.ParameterType)).ToArray();
		object r = mi.Invoke(mi.IsStatic ? null : c, args);
		// A non-null return value is appended as text.
		return "called " + type + "." + method + (r != null ? " -> " + r : "");
	}

	// A number, bool or text; for an object parameter, the path of the object.
	object Arg(string arg, Type t) => t == typeof(GameObject) ? Need(arg) : typeof(Component).IsAssignableFrom(t) ? Need(arg).GetComponent(t)
		: Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);

	public string Type(string path, string text)
	{
		GameObject go = Need(path);
		UIInput input = go.GetComponent<UIInput>();
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		// An input field wins over a progress bar, which wins over a label. An object with none
		// throws, and Run turns that into an error line.
		if (input != null) input.value = text;
		else if (bar != null) bar.value = float.Parse(text, CultureInfo.InvariantCulture);
		else go.GetComponent<UILabel>().text = text;
		return "typed \"" + text + "\" into " + path;
	}

	/// <summary>
	/// Uses the main camera, which only scene 2 builds.
	/// </summary>
	public static Vector3 CellToScreen(int col, int row) => Camera.main.WorldToScreenPoint(new Point(col, row).ToVector3());

	// Presses on the first board cell, moves over the others a few frames apart, releases on the last.
	public string Drag(params Point[] cells)
	{
		for (int i = 0; i < cells.Length; i++)
		{
			// Each cell gets three steps under the mouse, and the button goes down only at the
			// first. Three cells take nine steps, plus one after release.
			Input.SetMousePosition(CellToScreen(cells[i].x, cells[i].y));
			if (i == 0) Input.SetMouseButton(0, true);
			for (int k = 0; k < 3; k++) Engine.Step(frame);
		}
		Input.SetMouseButton(0, false);
		Engine.Step(frame);
		return "dragged " + string.Join(" ", cells.Select(p => p.x + "," + p.y));
	}

	public string Swipe(bool left)
	{
		// FireSwipe reports whether any listener heard the swipe.
		bool heard = FingerGestures.FireSwipe(left ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right);
		return "swiped " + (left ? "left" : "right") + (heard ? "" : " (nobody listens)");
	}

	// One command line; the answer to print. Every command but show and wait then runs a simulated second.
	public string Run(string line)
	{
		// The verb, then one argument (either quoted, to allow spaces, or a single token), then
		// the rest. `call UIBag OnClose` gives the argument UIBag and the rest OnClose.
		Match m = Regex.Match(line.Trim(), "^(\\S+)\\s*(\"[^\"]*\"|\\S*)\\s*(.*)$");
		string verb = m.Groups[1].Value, a = m.Groups[2].Value.Trim('"'), rest = m.Groups[3].Value;
		string result;
		try
		{
			switch (verb)
			{
				// A blank line produces no output and no frames.
				case "": return "";
				case "show": return Show();
				// Wait runs only the given time, with no extra second after it.
				case "wait": Frames(float.Parse(a, CultureInfo.InvariantCulture)); return "waited " + a + " s";
				case "click": result = Click(a); break;
				case "hold": result = Hold(a); break;
				case "call":
					// The first word is the method; anything after it is passed as one argument.
					string[] p = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
					result = Call(a, p[0], p.Length > 1 ? p[1] : null);
					break;
				case "type": result = Type(a, rest); break;
				case "drag":
					// `drag 1,2 1,3` joins the argument and the rest and gives cells (1,2) and
					// (1,3).
					result = Drag((a + " " + rest).Split(' ', StringSplitOptions.RemoveEmptyEntries)
						.Select(s => s.Split(',')).Select(c => new Point(int.Parse(c[0]), int.Parse(c[1]))).ToArray());
					break;
				// Any word other than left swipes right.
				case "swipe": result = Swipe(a == "left"); break;
				default: return "unknown command " + verb + " (show, click, hold, call, type, drag, swipe, wait, quit)";
			}
		}
		catch (Exception e)
		{
			// Exceptions thrown inside a reflected call arrive wrapped; unwrapping shows the
			// handler's own error.
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			return "error: " + e.GetType().Name + ": " + e.Message;
		}
		// One simulated second (30 steps) follows each successful command. Errors return before
		// it, so a failed command advances no time.
		Frames(1);
		return result;
	}
}
