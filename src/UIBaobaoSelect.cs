/*
 * Lets the player choose a pet for a team position. ShowBaobaoList shows the owned pets that are
 * not in a team, and clicking one, or the blank block, asks the server to move it to
 * selectBaobaoIndex. On success control returns to the team-change screen. The grid sorts
 * ascending on each enable, and the inherited sort buttons switch its order.
 */
using UnityEngine;
using System.Collections;
using BRANOVIA;
using System.Linq;

public class UIBaobaoSelect : UI 
{
    public UIGrid baobaoGrid;
    public GameObject baobaoBlock_pre;
    /// <summary>
    /// Clicking this block sends index -1, since it holds no pet.
    /// </summary>
    public UIBaobaoBlock blankBlock;

    /// <summary>
    /// The team position the chosen pet goes to; the caller sets it before the list is used.
    /// </summary>
    [HideInInspector]
    public int selectBaobaoIndex;

    private ArrayList baobaoBlocks = new ArrayList();
    // Use this for initialization
    void Start() 
    {
        onSortUpClick = SortUp;
        onSortDownClick = SortDown;
        // Looks up MainUI on the object named UI Root, so an object with that name must exist in
        // the scene.
        onBackClick = GameObject.Find("UI Root").GetComponent<MainUI>().ToChangeItem;

        UIEventListener.Get(blankBlock.gameObject).onClick += OnBaoBaoClick;
    }

    // Update is called once per frame
    void Update() 
    {
    }

    void OnEnable()
    {
        baobaoGrid.onCustomSort = ItemCompareUP;
        baobaoGrid.Reposition();
    }

    public void ShowBaobaoList()
    {
        MainUI.mainUI.ShowUI(this);
        foreach (UIBaobaoBlock block in baobaoBlocks)
        {
            block.gameObject.SetActive(false);
        }
        // Pets with teamIndex 0 or above are skipped. Blocks follow the Gamer.baobaos index, so
        // the block at a skipped pet's index stays hidden.
        for (int i = 0; i < Gamer.baobaos.Count; ++i)
        {
            BaoBaoInfo baobaoInfo = Gamer.baobaos[i] as BaoBaoInfo;
            if (baobaoInfo.teamIndex >= 0)
            {
                continue;
            }

            UIBaobaoBlock block = null;
            if (i >= baobaoBlocks.Count)
            {
                GameObject go = (GameObject)GameObject.Instantiate(baobaoBlock_pre);
                go.transform.parent = baobaoGrid.transform;
                go.transform.localScale = Vector3.one;
                block = go.GetComponent<UIBaobaoBlock>();
                // Assignment replaces any earlier click handler on the new block.
                UIEventListener.Get(go).onClick = OnBaoBaoClick;
                baobaoBlocks.Add(block);
            }
            else
            {
                block = baobaoBlocks[i] as UIBaobaoBlock;
            }
            block.baobaoInfo = baobaoInfo;
            block.gameObject.SetActive(true);
            // Renames the block after the pet's charId.
            block.name = "baobaoBlock" + baobaoInfo.charId;
        }
        baobaoGrid.Reposition();
    }

    /// <summary>
    /// Sends the clicked pet's bagIndex, or -1 for a block without a pet, together with the target
    /// position.
    /// </summary>
    void OnBaoBaoClick(GameObject go)
    {
        UIBaobaoBlock block = go.GetComponent<UIBaobaoBlock>();
        WWWForm form = new WWWForm();
        if (block.baobaoInfo == null)
        {
            form.AddField("index", -1);
        }
        else
        {
            form.AddField("index", block.baobaoInfo.bagIndex);
        }
        form.AddField("toIndex", selectBaobaoIndex);
        Net.Send("ChangeTeamIndex", form, OnTeamResponse);
    }

    void OnTeamResponse(object data, int code)
    {
        if (code == 0)
        {
            MainUI.mainUI.ToChangeItem();
        }
    }

    public void SortUp()
    {
        baobaoGrid.onCustomSort = ItemCompareUP;
        baobaoGrid.Reposition();
    }

    public void SortDown()
    {
        baobaoGrid.onCustomSort = ItemCompareDown;
        baobaoGrid.Reposition();
    }

    int ItemCompareUP(Transform left, Transform right)
    {
        BaoBaoInfo l = left.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
        BaoBaoInfo r = right.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
        return Utils.SortUp(l, r);
    }

    int ItemCompareDown(Transform left, Transform right)
    {
        BaoBaoInfo l = left.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
        BaoBaoInfo r = right.gameObject.GetComponent<UIBaobaoBlock>().baobaoInfo;
        return Utils.SortDown(l, r);
    }



    #region implemented abstract members of UI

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
