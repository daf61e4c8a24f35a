/*
 * Lets the player pick one owned pet as the level-up target and up to five other pets as feed,
 * previews the result, and asks the server to apply it. OnEnable binds Gamer.baobaos to the five
 * team slots and to pooled grid blocks, then ShowAllBaoBao shows the candidates. Each click goes
 * to onItemClick, whose behaviour depends on listType (1 chooses the target, 2 fills feed slots),
 * and every change ends in Refresh, which recomputes cost, experience bars and stat gains. LevelUp
 * posts the target and feed bag indices; on success OnResponse rebinds all slots from
 * Gamer.baobaos, plays the effect and shows the feed list again.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoLevelUp : UI
{
    /// <summary>
    /// Team slots for pets whose teamIndex is 0 to 4. OnEnable fills them, and clicks on them go to
    /// onItemClick just like clicks on grid blocks.
    /// </summary>
    public UIBaobaoBlock teamBaobaoBlock1;
    public UIBaobaoBlock teamBaobaoBlock2;
    public UIBaobaoBlock teamBaobaoBlock3;
    public UIBaobaoBlock teamBaobaoBlock4;
    public UIBaobaoBlock teamBaobaoBlock5;
    /// <summary>
    /// The level-up target. Null means no target is chosen, and both Refresh and LevelUp stop early
    /// in that case.
    /// </summary>
    public UIBaobaoBlock baobaoBlock;
    /// <summary>
    /// Feed slots, filled in order from 1 to 5 by onItemClick; clicking a filled slot empties it.
    /// Each filled slot adds to both the cost and the gained experience.
    /// </summary>
    public UIBaobaoBlock subBaobaoBlock1;
    public UIBaobaoBlock subBaobaoBlock2;
    public UIBaobaoBlock subBaobaoBlock3;
    public UIBaobaoBlock subBaobaoBlock4;
    public UIBaobaoBlock subBaobaoBlock5;


    public UILabel costLabel;
    public UILabel levelLabel;
    public UILabel atkLabel;
    public UILabel hpLabel;
    public UILabel expAddLabel;
    /// <summary>
    /// addBtn belongs to the target slot, and addBtn1 to addBtn5 belong to the matching feed slots;
    /// each button is shown while its slot is empty.
    /// </summary>
    public GameObject addBtn;
    public GameObject addBtn1;
    public GameObject addBtn2;
    public GameObject addBtn3;
    public GameObject addBtn4;
    public GameObject addBtn5;
    /// <summary>
    /// expBar shows progress within the current level and expBar2 shows progress after feeding;
    /// both treat 188 as full width.
    /// </summary>
    public UISprite expBar;
    public UISprite expBar2;




    public UIGrid grid;
    public GameObject baobaoBlock_pre;
    public GameObject levelUpEffect;
    /// <summary>
    /// Pool of grid blocks made from baobaoBlock_pre and indexed like Gamer.baobaos. It only grows,
    /// so blocks from an earlier open are reused.
    /// </summary>
    private ArrayList baobaoBlocks = new ArrayList();

    /// <summary>
    /// Holds 1 while choosing the target and 2 while choosing feed; ShowAllBaoBao and
    /// ShowBaoBaoList set it.
    /// </summary>
    private int listType = 1;


	// Use this for initialization
	void Start () 
    {
        // Listeners are added in Start, which runs once, so they do not stack up each time the
        // panel is enabled.
        UIEventListener.Get(teamBaobaoBlock1.gameObject).onClick += onItemClick;
        UIEventListener.Get(teamBaobaoBlock2.gameObject).onClick += onItemClick;
        UIEventListener.Get(teamBaobaoBlock3.gameObject).onClick += onItemClick;
        UIEventListener.Get(teamBaobaoBlock4.gameObject).onClick += onItemClick;
        UIEventListener.Get(teamBaobaoBlock5.gameObject).onClick += onItemClick;

        UIEventListener.Get(subBaobaoBlock1.gameObject).onClick += OnSubItemBlockClick;
        UIEventListener.Get(subBaobaoBlock2.gameObject).onClick += OnSubItemBlockClick;
        UIEventListener.Get(subBaobaoBlock3.gameObject).onClick += OnSubItemBlockClick;
        UIEventListener.Get(subBaobaoBlock4.gameObject).onClick += OnSubItemBlockClick;
        UIEventListener.Get(subBaobaoBlock5.gameObject).onClick += OnSubItemBlockClick;
	}

    /// <summary>
    /// Empties the clicked feed slot and redraws the feed list so that the pet appears in it again.
    /// </summary>
    void OnSubItemBlockClick(GameObject go)
    {
        go.GetComponent<UIBaobaoBlock>().baobaoInfo = null;
        ShowBaoBaoList();
        Refresh();
    }

    /// <summary>
    /// In mode 1 the clicked pet becomes the target unless it is already at its max level; in mode
    /// 2 it goes into the first empty feed slot. When all five feed slots are full, the click adds
    /// nothing but still redraws.
    /// </summary>
    void onItemClick(GameObject go)
    {
        if (listType == 1)
        {
            BaoBaoInfo baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            // A pet already at maxLevel cannot be a target, so the click is ignored and the mode
            // stays 1.
            ItemConfig itemConfig = Config.GetInstance().GetItemConfigByBoabaoId(baobaoInfo.charId);
            if(baobaoInfo.level == itemConfig.maxLevel)
            {
                return ;
            }

            baobaoBlock.baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            // Switches to feed mode, where the target is left out of the list.
            ShowBaoBaoList();
        }
        else if (listType == 2)
        {
            // The target and a pet already in a feed slot are not taken again, since the team
            // slots stay clickable in this mode.
            BaoBaoInfo baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            if (baobaoInfo == baobaoBlock.baobaoInfo || baobaoInfo == subBaobaoBlock1.baobaoInfo || baobaoInfo == subBaobaoBlock2.baobaoInfo ||
                baobaoInfo == subBaobaoBlock3.baobaoInfo || baobaoInfo == subBaobaoBlock4.baobaoInfo || baobaoInfo == subBaobaoBlock5.baobaoInfo)
            {
                return;
            }
            // Example: with slots 1 and 2 filled and slot 3 empty, the pet lands in slot 3.
            if (subBaobaoBlock1.baobaoInfo == null)
            {
                subBaobaoBlock1.baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            }
            else if (subBaobaoBlock2.baobaoInfo == null)
            {
                subBaobaoBlock2.baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            }
            else if (subBaobaoBlock3.baobaoInfo == null)
            {
                subBaobaoBlock3.baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            }
            else if (subBaobaoBlock4.baobaoInfo == null)
            {
                subBaobaoBlock4.baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            }
            else if (subBaobaoBlock5.baobaoInfo == null)
            {
                subBaobaoBlock5.baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
            }

            ShowBaoBaoList();
        }

        Refresh();
    }

    /// <summary>
    /// Rebuilds the preview from the current slots; it returns early when no target is set (showing
    /// the target's add button) or the target is at max level, leaving the feed add buttons and stat
    /// labels as they were.
    /// </summary>
    void Refresh()
    {

        BaoBaoInfo baobaoinfo = baobaoBlock.baobaoInfo;
        if (baobaoinfo == null)
        {
            addBtn.SetActive(true);
            costLabel.text = string.Empty;
            expBar.width = 0;
            expBar2.width = 0;
            expAddLabel.text = string.Empty;

            return;
        }
        ItemConfig itemConfig = Config.GetInstance().GetItemConfigByBoabaoId(baobaoinfo.charId);
        // Stats at the current level. Its property is compared with each feed pet's property when
        // the gain is computed below.
        Attribute initAttr = Config.GetInstance().GetCharacterConfig(baobaoinfo.charId, baobaoinfo.level);
        hpLabel.text = initAttr.maxHp.ToString();
        atkLabel.text = initAttr.atk.ToString();
        // Hidden here and shown again only when the preview reaches a higher level.
        expAddLabel.gameObject.SetActive(false);

        levelLabel.text = baobaoinfo.level.ToString();
        if (baobaoinfo.level == itemConfig.maxLevel)
        {
            costLabel.text = string.Empty;
            // At max level the bar is drawn full and no gain is previewed.
            expBar.width = 188;
            expBar2.width = 0;
            expAddLabel.text = string.Empty;
            levelLabel.text = baobaoinfo.level.ToString();
            return;
        }


        if (baobaoBlock.baobaoInfo == null)
        {
            addBtn.SetActive(true);
        }
        else
        {
            addBtn.SetActive(false);
        }

        if (subBaobaoBlock1.baobaoInfo == null)
        {
            addBtn1.SetActive(true);
        }
        else
        {
            addBtn1.SetActive(false);
        }
        if (subBaobaoBlock2.baobaoInfo == null)
        {
            addBtn2.SetActive(true);
        }
        else
        {
            addBtn2.SetActive(false);
        }

        if (subBaobaoBlock3.baobaoInfo == null)
        {
            addBtn3.SetActive(true);
        }
        else
        {
            addBtn3.SetActive(false);
        }

        if (subBaobaoBlock4.baobaoInfo == null)
        {
            addBtn4.SetActive(true);
        }
        else
        {
            addBtn4.SetActive(false);
        }

        if (subBaobaoBlock5.baobaoInfo == null)
        {
            addBtn5.SetActive(true);
        }
        else
        {
            addBtn5.SetActive(false);
        }

        // The cost is 100 per target level for each filled feed slot. Example: a level 5 target
        // with 3 feed pets costs 5 * 100 * 3 = 1500.
        int cost  = baobaoinfo.level * 100 * 
                ((subBaobaoBlock1.baobaoInfo == null ? 0 : 1) +
                (subBaobaoBlock2.baobaoInfo == null ? 0 : 1) +
                (subBaobaoBlock3.baobaoInfo == null ? 0 : 1) +
                (subBaobaoBlock4.baobaoInfo == null ? 0 : 1) +
                (subBaobaoBlock5.baobaoInfo == null ? 0 : 1));

        costLabel.text = cost.ToString();

        // Experience thresholds for the current and next level, looked up by the pet's star
        // rating.
        int nextLevelExp = Config.GetInstance().GetItemExp(baobaoinfo.level + 1, itemConfig.star);
        int levelExp = Config.GetInstance().GetItemExp(baobaoinfo.level, itemConfig.star);

        // The fraction of the way from this level to the next, scaled to 188. Example: levelExp
        // 200, nextLevelExp 400 and exp 250 give 50 / 200 * 188 = 47.
        expBar.width = (int)(((float)baobaoinfo.exp - (float)levelExp) / ((float)nextLevelExp - (float)levelExp)  * 188f);

        // Each feed pet gives its configured exp plus half its own exp, times 1.5 when its
        // property matches the target's. Example: config exp 100, own exp 60 and the same property
        // give (100 + 30) * 1.5 = 195.
        float addExp = 0.0f;

        if (subBaobaoBlock1.baobaoInfo != null)
        {
            ItemConfig subItemConfig = Config.GetInstance().GetItemConfigByBoabaoId(subBaobaoBlock1.baobaoInfo.charId);
            addExp += (subItemConfig.exp + subBaobaoBlock1.baobaoInfo.exp / 2) * (subItemConfig.property == initAttr.property ? 1.5f : 1.0f);
        }
        if (subBaobaoBlock2.baobaoInfo != null)
        {
            ItemConfig subItemConfig = Config.GetInstance().GetItemConfigByBoabaoId(subBaobaoBlock2.baobaoInfo.charId);
            addExp += (subItemConfig.exp + subBaobaoBlock2.baobaoInfo.exp / 2) * (subItemConfig.property == initAttr.property ? 1.5f : 1.0f);
        }
        if (subBaobaoBlock3.baobaoInfo != null)
        {
            ItemConfig subItemConfig = Config.GetInstance().GetItemConfigByBoabaoId(subBaobaoBlock3.baobaoInfo.charId);
            addExp += (subItemConfig.exp + subBaobaoBlock3.baobaoInfo.exp / 2) * (subItemConfig.property == initAttr.property ? 1.5f : 1.0f);
        }
        if (subBaobaoBlock4.baobaoInfo != null)
        {
            ItemConfig subItemConfig = Config.GetInstance().GetItemConfigByBoabaoId(subBaobaoBlock4.baobaoInfo.charId);
            addExp += (subItemConfig.exp + subBaobaoBlock4.baobaoInfo.exp / 2) * (subItemConfig.property == initAttr.property ? 1.5f : 1.0f);
        }
        if (subBaobaoBlock5.baobaoInfo != null)
        {
            ItemConfig subItemConfig = Config.GetInstance().GetItemConfigByBoabaoId(subBaobaoBlock5.baobaoInfo.charId);
            addExp += (subItemConfig.exp + subBaobaoBlock5.baobaoInfo.exp / 2) * (subItemConfig.property == initAttr.property ? 1.5f : 1.0f);
        }

        // Uses the same scale as expBar with the gain added, and is clamped to 188 because the
        // gain can pass the next level.
        expBar2.width = (int)((baobaoinfo.exp + addExp - levelExp) / ((float)nextLevelExp - (float)levelExp) * 188f);
        if (expBar2.width > 188)
        {
            expBar2.width = 188;
        }

        // The gain is truncated to int before the new level is looked up, while the label below
        // shows the float value.
        int newLevel = Config.GetInstance().getItemLevelByExp(baobaoinfo.exp + (int)addExp, itemConfig.star);

        Attribute newAttr = Config.GetInstance().GetCharacterConfig(baobaoinfo.charId, newLevel);

        if (newLevel > baobaoinfo.level)
        {
            // Text between [00ff00] and [-] is drawn green by the label's color markup. Example: a
            // level 5 pet reaching 7 shows 5(+2).
            levelLabel.text = baobaoinfo.level.ToString() + "[00ff00](+" + (newLevel - baobaoinfo.level) + ")[-]";

            expAddLabel.gameObject.SetActive(true);
            expAddLabel.text = "[00ff00](+" + addExp + ")[-]";
            hpLabel.text = initAttr.maxHp.ToString() + "[00ff00](+" + (newAttr.maxHp - initAttr.maxHp) + ")[-]";
            atkLabel.text = initAttr.atk.ToString() + "[00ff00](+" + (newAttr.atk - initAttr.atk) + ")[-]";
        }

    }

    /// <summary>
    /// Resets all slots, then binds every owned pet: teamIndex 0 to 4 goes to a team slot, and
    /// anything else goes to the grid block with the same index. New blocks are made only when the
    /// list outgrows the pool, and they start hidden; ShowAllBaoBao decides which ones to show.
    /// </summary>
    void OnEnable()
    {
        baobaoBlock.baobaoInfo = null;
        subBaobaoBlock1.baobaoInfo = null;
        subBaobaoBlock2.baobaoInfo = null;
        subBaobaoBlock3.baobaoInfo = null;
        subBaobaoBlock4.baobaoInfo = null;
        subBaobaoBlock5.baobaoInfo = null;
        // Team slots and reused blocks drop the pets of the last open; those still owned are set again below.
        teamBaobaoBlock1.baobaoInfo = null;
        teamBaobaoBlock2.baobaoInfo = null;
        teamBaobaoBlock3.baobaoInfo = null;
        teamBaobaoBlock4.baobaoInfo = null;
        teamBaobaoBlock5.baobaoInfo = null;
        foreach (UIBaobaoBlock block in baobaoBlocks)
        {
            block.baobaoInfo = null;
        }

        for (int i = 0; i < Gamer.baobaos.Count; ++i)
        {
            BaoBaoInfo baobaoInfo = Gamer.baobaos[i] as BaoBaoInfo;
            UIBaobaoBlock block = null;
            if (i >= baobaoBlocks.Count)
            {
                GameObject go = (GameObject)GameObject.Instantiate(baobaoBlock_pre);
                grid.AddChild(go.transform);
                go.transform.localScale = Vector3.one;
                go.SetActive(false);
                block = go.GetComponent<UIBaobaoBlock>();
                baobaoBlocks.Add(block);
                UIEventListener.Get(go).onClick += onItemClick;
            }
            else
            {
                block = baobaoBlocks[i] as UIBaobaoBlock;
            }

            switch (baobaoInfo.teamIndex)
            {
                case 0: teamBaobaoBlock1.baobaoInfo = baobaoInfo; break;
                case 1: teamBaobaoBlock2.baobaoInfo = baobaoInfo; break;
                case 2: teamBaobaoBlock3.baobaoInfo = baobaoInfo; break;
                case 3: teamBaobaoBlock4.baobaoInfo = baobaoInfo; break;
                case 4: teamBaobaoBlock5.baobaoInfo = baobaoInfo; break;
                // A team pet leaves its grid block null, so the lists skip that block.
                default: block.baobaoInfo = baobaoInfo; break;
            }

        }
        grid.Reposition();
        ShowAllBaoBao();
    }


	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Hides every child of the grid; the Show methods then activate the ones that apply.
    /// </summary>
    void CleanGrid()
    {
        foreach (Transform child in grid.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Feed mode: shows each grid block that holds a pet which is neither the target nor in a feed
    /// slot.
    /// </summary>
    public void ShowBaoBaoList()
    {
        listType = 2;
        CleanGrid();
        foreach (UIBaobaoBlock block in baobaoBlocks)
        {
            if (block.baobaoInfo == baobaoBlock.baobaoInfo)
                continue;
            if (block.baobaoInfo == subBaobaoBlock1.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock2.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock3.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock4.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock5.baobaoInfo)
                continue;

            if (block.baobaoInfo == null)
                continue;
            block.gameObject.SetActive(true);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Target mode: clears the target, then shows the team slots that hold a pet and every grid
    /// block whose pet is not in a feed slot.
    /// </summary>
    public void ShowAllBaoBao()
    {
        listType = 1;
        baobaoBlock.baobaoInfo = null;
        CleanGrid();
        if (teamBaobaoBlock1.baobaoInfo != null)
        {
            teamBaobaoBlock1.gameObject.SetActive(true);
        }
        if (teamBaobaoBlock2.baobaoInfo != null)
        {
            teamBaobaoBlock2.gameObject.SetActive(true);
        }
        if (teamBaobaoBlock3.baobaoInfo != null)
        {
            teamBaobaoBlock3.gameObject.SetActive(true);
        }
        if (teamBaobaoBlock4.baobaoInfo != null)
        {
            teamBaobaoBlock4.gameObject.SetActive(true);
        }
        if (teamBaobaoBlock5.baobaoInfo != null)
        {
            teamBaobaoBlock5.gameObject.SetActive(true);
        }

        foreach (UIBaobaoBlock block in baobaoBlocks)
        {

            // The target was just set to null, so this check only skips blocks without a pet.
            if (block.baobaoInfo == baobaoBlock.baobaoInfo)
                continue;

            if (block.baobaoInfo == subBaobaoBlock1.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock2.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock3.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock4.baobaoInfo ||
                block.baobaoInfo == subBaobaoBlock5.baobaoInfo
                )
                continue;

            if (block.baobaoInfo == null)
                continue;
            block.gameObject.SetActive(true);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Nothing is sent without a target or without at least one feed pet.
    /// </summary>
    public void LevelUp()
    {
        if (baobaoBlock.baobaoInfo == null)
        {
            return;
        }

        if (subBaobaoBlock1.baobaoInfo == null && subBaobaoBlock2.baobaoInfo == null && subBaobaoBlock3.baobaoInfo == null && subBaobaoBlock4.baobaoInfo == null && subBaobaoBlock5.baobaoInfo == null)
        {
            return;
        }

        // Field baobao1 carries the target's bagIndex, and baobao2 to baobao6 carry feed slots 1
        // to 5; empty slots are left out rather than sent.
        WWWForm form = new WWWForm();
        form.AddField("baobao1", baobaoBlock.baobaoInfo.bagIndex);
        if (subBaobaoBlock1.baobaoInfo != null)
        {
            form.AddField("baobao2", subBaobaoBlock1.baobaoInfo.bagIndex);
        }
        if (subBaobaoBlock2.baobaoInfo != null)
        {
            form.AddField("baobao3", subBaobaoBlock2.baobaoInfo.bagIndex);
        }
        if (subBaobaoBlock3.baobaoInfo != null)
        {
            form.AddField("baobao4", subBaobaoBlock3.baobaoInfo.bagIndex);
        }
        if (subBaobaoBlock4.baobaoInfo != null)
        {
            form.AddField("baobao5", subBaobaoBlock4.baobaoInfo.bagIndex);
        }
        if (subBaobaoBlock5.baobaoInfo != null)
        {
            form.AddField("baobao6", subBaobaoBlock5.baobaoInfo.bagIndex);
        }

        // OnResponse runs with the reply, and the slots stay as they are until it reports success.
        Net.Send("BaoBaoLevelUp", form, OnResponse);
    }

    /// <summary>
    /// Code 0 is handled as success. On any other code nothing changes and the selection stays for
    /// another try.
    /// </summary>
    void OnResponse(object data, int code)
    {
        if (code == 0)
        {
            // The feed slots are emptied but the target is kept, so the preview then shows the
            // target's updated state.
            subBaobaoBlock1.baobaoInfo = null;
            subBaobaoBlock2.baobaoInfo = null;
            subBaobaoBlock3.baobaoInfo = null;
            subBaobaoBlock4.baobaoInfo = null;
            subBaobaoBlock5.baobaoInfo = null;
            baobaoBlock.baobaoInfo = baobaoBlock.baobaoInfo;

            // All grid blocks and team slots are cleared first so pets consumed by the feed do not
            // linger as stale entries.
            foreach (UIBaobaoBlock block in baobaoBlocks)
            {
                block.baobaoInfo = null;
            }
            teamBaobaoBlock1.baobaoInfo = null;
            teamBaobaoBlock2.baobaoInfo = null;
            teamBaobaoBlock3.baobaoInfo = null;
            teamBaobaoBlock4.baobaoInfo = null;
            teamBaobaoBlock5.baobaoInfo = null;

            // Rebinding reads Gamer.baobaos by index into baobaoBlocks, using the same layout as
            // OnEnable.
            for (int i = 0; i < Gamer.baobaos.Count; ++i)
            {
                BaoBaoInfo baobaoInfo = Gamer.baobaos[i] as BaoBaoInfo;
                UIBaobaoBlock block = baobaoBlocks[i] as UIBaobaoBlock;
                switch (baobaoInfo.teamIndex)
                {
                    case 0: teamBaobaoBlock1.baobaoInfo = baobaoInfo; break;
                    case 1: teamBaobaoBlock2.baobaoInfo = baobaoInfo; break;
                    case 2: teamBaobaoBlock3.baobaoInfo = baobaoInfo; break;
                    case 3: teamBaobaoBlock4.baobaoInfo = baobaoInfo; break;
                    case 4: teamBaobaoBlock5.baobaoInfo = baobaoInfo; break;
                    default: block.baobaoInfo = baobaoInfo; break;
                }
            }
            grid.Reposition();

            // The list is rebuilt from the new bindings before Refresh computes the preview from
            // the emptied feed slots.
            PlayLevelUpEffect();
            ShowBaoBaoList();
            Refresh();
        }
    }

    /// <summary>
    /// Rewinds the tween before playing it so repeated level-ups start it from the beginning.
    /// HideEffect is called by name after 1.2 seconds, so renaming it would stop the effect from
    /// hiding.
    /// </summary>
    void PlayLevelUpEffect()
    {
        levelUpEffect.gameObject.SetActive(true);
        TweenPosition tween = levelUpEffect.GetComponent<TweenPosition>();
        tween.ResetToBeginning();
        tween.PlayForward();

        Invoke("HideEffect", 1.2f);

    }

    void HideEffect()
    {
        levelUpEffect.gameObject.SetActive(false);
    }

    #region implemented abstract members of UI

    /// <summary>
    /// Fades the panel in with its TweenAlpha; ExitTransition plays the same tween in reverse.
    /// </summary>
    public override void EnterTransition()
    {
        GetComponent<TweenAlpha>().PlayForward();
    }

    public override void ExitTransition()
    {
        GetComponent<TweenAlpha>().PlayReverse();
    }

    #endregion
}
