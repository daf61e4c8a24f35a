/*
 * Draws board overlays from two grids of Constance.w by Constance.h sprites, one per cell, built
 * hidden in Start, so Start must run before the other methods. rangeSignObjects carries the move,
 * attack and unusable marks from Show and ShowSkillRange; each lights its cells and then marks
 * every still-hidden cell unusable. attSignObjects carries combo previews: ShowGamerAttrange
 * builds a list of ranges and RollShowAttRange shows them in turn every 2 s. Hide clears both
 * grids and stops that cycle.
 */
using System.Collections;
using UnityEngine;

public class BattleRange : MonoBehaviour {

    public GameObject rangeSprite_pre;

    /// <summary>
    /// 攻击区域
    /// </summary>
    public SpriteRenderer[,] rangeSignObjects;

    /// <summary>
    /// Separate grid for combo previews, so they can be shown alongside the move marks.
    /// </summary>
    public SpriteRenderer[,] attSignObjects;

    public Sprite moveRangeSprite;
    public Sprite attRangeSprite;
    public Sprite unableSprite;

    /// <summary>
    /// Entries are object[] { ArrayList of Points, property }, built by ShowGamerAttrange and shown
    /// in turn by RollShowAttRange.
    /// </summary>
    ArrayList ranges = new ArrayList();

    /// <summary>
    /// Next entry of ranges to show; wraps back to 0.
    /// </summary>
    int index;
    
    // Use this for initialization
    void Start() {
        rangeSignObjects = new SpriteRenderer[Constance.w, Constance.h];
        for (int i = 0; i < Constance.w; i++) {
            for (int j = 0; j < Constance.h; j++) {
                // Cells are positioned once with BattleUtils.ToVector3; later methods only toggle
                // and re-sprite them.
                rangeSignObjects[i, j] = (Instantiate(rangeSprite_pre) as GameObject).GetComponent<SpriteRenderer>();
                rangeSignObjects[i, j].transform.parent = transform;
                rangeSignObjects[i, j].transform.position = BattleUtils.ToVector3(i, j);
                rangeSignObjects[i, j].gameObject.SetActive(false);
            }
        }

        attSignObjects = new SpriteRenderer[Constance.w, Constance.h];
        for (int i = 0; i < Constance.w; i++) {
            for (int j = 0; j < Constance.h; j++) {
                attSignObjects[i, j] = (Instantiate(rangeSprite_pre) as GameObject).GetComponent<SpriteRenderer>();
                attSignObjects[i, j].sprite = attRangeSprite;
                attSignObjects[i, j].transform.parent = transform;
                attSignObjects[i, j].transform.position = BattleUtils.ToVector3(i, j);
                attSignObjects[i, j].gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 显示宠物技能范围
    /// </summary>
    /// <param name="skill">技能</param>
    /// <param name="zeroPoint">中心点</param>
    public void ShowSkillRange(SkillConfig skill, Point zeroPoint)
    {
        // The range is laid out facing UP from zeroPoint.
        ArrayList points = AttRange.GetRangeByAttType(skill.attack_type, skill.range, 1, zeroPoint, MoveDirection.UP);

        foreach (Point attPoint in points)
        {
            SpriteRenderer attSprite = rangeSignObjects[attPoint.x, attPoint.y];
            attSprite.sprite = attRangeSprite;
            attSprite.gameObject.SetActive(true);
        }

        // Must run after the range cells are lit, since any cell still hidden is marked unusable;
        // cells left active from an earlier call keep their old sprite, so call Hide first.
        for (int i = 0; i < Constance.w; i++)
        {
            for (int j = 0; j < Constance.h; j++)
            {
                SpriteRenderer rangeSprite = rangeSignObjects[i, j];
                if (!rangeSprite.gameObject.activeSelf)
                {
                    rangeSprite.gameObject.SetActive(true);
                    rangeSprite.sprite = unableSprite;
                }
            }
        }
    }

    /// <summary>
    /// 显示移动战术范围
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="attribute"></param>
    public void Show(int x, int y, Attribute attribute) {
        //移动范围
        ArrayList points = BattleUtils.GetMoveRange(x, y, attribute.volume, attribute.speed);

        ArrayList attPoints;

        SkillConfig skill = Config.GetInstance().GetSkillConfig(attribute.normalSkill);

        // Straight-line skills reach along rows and columns and are blocked by rocks; all others
        // hit the orthogonal neighbours of the move range.
        if (skill.attack_type == AttRangeType.Col || skill.attack_type == AttRangeType.Row || skill.attack_type == AttRangeType.FlyObject)
        {
            //攻击范围,查找根挨着的岩石
            attPoints = GetAttackLineRange(points, skill.range);
        } else
        {
            //攻击范围
            attPoints = GetAttackRange(points);
        }

        // Attack cells are lit before move cells; both helpers leave out move-range cells, and the
        // move pass sets its own sprite regardless.
        foreach (Point attPoint in attPoints) {
            SpriteRenderer attSprite = rangeSignObjects[attPoint.x, attPoint.y];
            attSprite.sprite = attRangeSprite;
            attSprite.gameObject.SetActive(true);
        }

        foreach (Point movePoint in points)
        {
            SpriteRenderer moveSprite = rangeSignObjects[movePoint.x, movePoint.y];
            moveSprite.sprite = moveRangeSprite;
            moveSprite.gameObject.SetActive(true);
        }

        for (int i = 0; i < Constance.w; i++) {
            for (int j = 0; j < Constance.h; j++) {
                SpriteRenderer rangeSprite = rangeSignObjects[i, j];
                if(!rangeSprite.gameObject.activeSelf){
                    rangeSprite.gameObject.SetActive(true);
                    rangeSprite.sprite = unableSprite;
                }
            }
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide() {
        for (int i = 0; i < Constance.w; i++) {
            for (int j = 0; j < Constance.h; j++) {
                rangeSignObjects[i, j].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < Constance.w; i++) {
            for (int j = 0; j < Constance.h; j++) {
                attSignObjects[i, j].gameObject.SetActive(false);
            }
        }
        // Also stops the RollShowAttRange cycle.
        CancelInvoke();
    }
    /// <summary>
    /// 猫宝宝攻击范围
    /// </summary>
    /// <param name="moveRange"></param>
    /// <returns></returns>
    private ArrayList GetAttackRange(ArrayList moveRange) {
        ArrayList attackRange = new ArrayList();

        foreach (Point origin in moveRange) {
            // Only the four orthogonal neighbours pass, since |j| == |k| drops the centre and
            // diagonals. E.g. origin (0,3) yields (1,3), (0,2) and (0,4); x = -1 is off the board.
            for (int j = -1; j <= 1; j++) {
                if (origin.x + j < 0 || origin.x + j >= Constance.w)
                    continue;
                for (int k = -1; k <= 1; k++) {
                    if (origin.y + k < 0 || origin.y + k >= Constance.h)
                        continue;
                    if (Mathf.Abs(j) == Mathf.Abs(k)) {
                        continue;
                    }
                    Point attackPoint = new Point(origin.x + j, origin.y + k);
                    // Cells already in the move range or already collected are skipped.
                    if (!moveRange.Contains(attackPoint) && !attackRange.Contains(attackPoint))
                        attackRange.Add(attackPoint);
                }
            }
        }
        return attackRange;
    }

    private ArrayList GetAttackLineRange(ArrayList moveRange, int distance)
    {
        ArrayList rockPoints = new ArrayList();

        // Rock cells stop each ray and are not marked themselves.
        foreach (Rock rock in Rock.rocks)
        {
            rockPoints.Add(rock.currentPoint);
        }
        ArrayList attackRange = new ArrayList();

        foreach (Point origin in moveRange)
        {
            int step = 0;
            for (int j = origin.x; j < Constance.w; j++)
            {
                // step counts cells from the origin inclusive, so each ray covers distance cells
                // beyond it: distance 2 from x = 1 tests x 1, 2, 3 and breaks at 4. The origin is
                // in moveRange and so never added; a rock on it ends the ray at once.
                if (step++ > distance)
                {
                    break;
                }
                Point attackPoint = new Point(j, origin.y);
                if (rockPoints.Contains(attackPoint))
                    break;
                if (!moveRange.Contains(attackPoint) && !attackRange.Contains(attackPoint))
                    attackRange.Add(attackPoint);
            }
            step = 0;
            for (int j = origin.x; j >= 0; j--)
            {
                if (step++ > distance)
                {
                    break;
                }
                Point attackPoint = new Point(j, origin.y);
                if (rockPoints.Contains(attackPoint))
                    break;
                if (!moveRange.Contains(attackPoint) && !attackRange.Contains(attackPoint))
                    attackRange.Add(attackPoint);
            }
            step = 0;
            for (int k = origin.y; k < Constance.h; k++)
            {
                if (step++ > distance)
                {
                    break;
                }
                Point attackPoint = new Point(origin.x, k);
                if (rockPoints.Contains(attackPoint))
                    break;
                if (!moveRange.Contains(attackPoint) && !attackRange.Contains(attackPoint))
                    attackRange.Add(attackPoint);
            }
            step = 0;
            for (int k = origin.y; k >= 0; k--)
            {
                if (step++ > distance)
                {
                    break;
                }
                Point attackPoint = new Point(origin.x, k);
                if (rockPoints.Contains(attackPoint))
                    break;
                if (!moveRange.Contains(attackPoint) && !attackRange.Contains(attackPoint))
                    attackRange.Add(attackPoint);
            }
        }

        return attackRange;
    }

    public void ShowGamerAttrange(Block block, int step, Role hero, ArrayList baobaos)
    {
        for (int i = 0; i < Constance.w; i++)
        {
            for (int j = 0; j < Constance.h; j++)
            {
                // Stops running pulses before hiding, so a preview from an earlier call does not
                // keep animating.
                iTween.Stop(attSignObjects[i, j].gameObject);
                attSignObjects[i, j].gameObject.SetActive(false);
            }
        }

        ranges = new ArrayList();
        Attribute attribute = hero.GetAttribute();
        // Hero first; a last condition of 0 means no combo. Tiers are checked highest first
        // against step - 1: with conditions {3, 6} and step 7, tier 1 matches and its range is
        // drawn from the block in the hero's facing.
        if (attribute.combo_skill_condition[attribute.combo_skill_condition.Length - 1] > 0)
        {
            for (int i = attribute.combo_skill_condition.Length - 1; i >= 0; i--)
            {
                if (step - 1 >= attribute.combo_skill_condition[i])
                {

                    int range = attribute.combo_skill_range[i];

                    SkillConfig skill = Config.GetInstance().GetSkillConfig(attribute.combo_skill);

                    ArrayList points = AttRange.GetRangeByAttType(skill.attack_type, range, 1, new Point(block.x, block.y), hero.GetDirection());
                    ranges.Add(new object[] { points, attribute.property });

                    break;
                }
            }
        }

        foreach (BaoBao baobao in baobaos)
        {
            // Only followers whose property equals the block's add a preview, each with its own
            // tier and facing.
            if (baobao.property == block.property)
            {
                Attribute attribute2 = baobao.GetAttribute();
                if (attribute2.combo_skill_condition[attribute2.combo_skill_condition.Length - 1] > 0)
                {
                    for (int i = attribute2.combo_skill_condition.Length - 1; i >= 0; i--)
                    {
                        if (step - 1 >= attribute2.combo_skill_condition[i])
                        {

                            int range = attribute2.combo_skill_range[i];

                            SkillConfig skill = Config.GetInstance().GetSkillConfig(attribute2.combo_skill);

                            ArrayList points = AttRange.GetRangeByAttType(skill.attack_type, range, 1, new Point(block.x, block.y), baobao.GetDirection());
                            ranges.Add(new object[] { points, attribute2.property });

                            break;
                        }
                    }
                }
            }
        }
        index = 0;
        // Cancels any earlier cycle before starting a new one; with no entries nothing is shown.
        CancelInvoke();
        if (ranges.Count > 0)
        {
            // First frame after 0.3 s, then every 2 s.
            InvokeRepeating("RollShowAttRange", 0.3f, 2);
        }
    }
    void RollShowAttRange()
    {
        for (int i = 0; i < Constance.w; i++)
        {
            for (int j = 0; j < Constance.h; j++)
            {
                attSignObjects[i, j].gameObject.SetActive(false);
            }
        }
        // The index advances and wraps after reading, so three entries show 0, 1, 2, 0 and so on.
        object[] objs = ranges[index++] as object[];
        ArrayList points = objs[0] as ArrayList;
        Property property = (Property)(int)objs[1];
        if (index >= ranges.Count)
        {
            index = 0;
        }
        foreach (Point attPoint in points)
        {
            SpriteRenderer attSprite = attSignObjects[attPoint.x, attPoint.y];
            attSprite.sprite = attRangeSprite;
            attSprite.gameObject.SetActive(true);
            // The tint is set with alpha 0 and ColorTo ramps alpha to 1 in ping-pong, so marks
            // pulse in the property's colour; any other property keeps the material's previous
            // colour.
            switch (property)
            {
                case Property.blue:
                    attSprite.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 1, 0f));
                    break;
                case Property.red:
                    attSprite.renderer.material.SetColor("_Color", new Color(1, 0.5f, 0.5f, 0f));
                    break;
                case Property.yellow:
                    attSprite.renderer.material.SetColor("_Color", new Color(1, 1, 0.5f, 0f));
                    break;
                case Property.green:
                    attSprite.renderer.material.SetColor("_Color", new Color(0.5f, 1, 0.5f, 0f));
                    break;
            }
            iTween.ColorTo(attSprite.gameObject, iTween.Hash(
         "a",1,
         "looptype", iTween.LoopType.pingPong
        ));
        }
    }
}
