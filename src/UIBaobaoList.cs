/*
 * Shows every owned pet: pets with teamIndex 0 to 3 fill four team slots, and the rest fill a grid
 * of pooled blocks. Clicking any of them opens that pet's detail view through MainUI. The sort
 * callbacks inherited from UI point to SortUp and SortDown, which set the grid's custom comparer
 * and reposition it.
 */
using UnityEngine;
using System.Collections;
using BRANOVIA;
using System.Linq;


public class UIBaobaoList : UI
{
    
    public UIGrid grid;
    public GameObject baobaoBlock_pre;
    public UIBaobaoBlock teamMember1;
    public UIBaobaoBlock teamMember2;
    public UIBaobaoBlock teamMember3;
    public UIBaobaoBlock teamMember4;
    /// <summary>
    /// Pooled grid blocks, indexed like Gamer.baobaos and made on demand; a block whose pet is in
    /// the team stays hidden.
    /// </summary>
    public ArrayList baobaoBlocks = new ArrayList();

    // Use this for initialization
    void Start() 
    {
        // The inherited sort callbacks are hooked once, in Start.
        onSortDownClick = SortDown;
        onSortUpClick = SortUp;

        UIEventListener.Get(teamMember1.gameObject).onClick += OnItemClick;
        UIEventListener.Get(teamMember2.gameObject).onClick += OnItemClick;
        UIEventListener.Get(teamMember3.gameObject).onClick += OnItemClick;
        UIEventListener.Get(teamMember4.gameObject).onClick += OnItemClick;

    }

    /// <summary>
    /// Team slots and grid blocks start hidden and are shown only if a pet claims them, so an empty
    /// slot or a block left from an earlier open stays invisible.
    /// </summary>
    void OnEnable()
    {
        teamMember1.gameObject.SetActive(false);
        teamMember2.gameObject.SetActive(false);
        teamMember3.gameObject.SetActive(false);
        teamMember4.gameObject.SetActive(false);
        foreach (UIBaobaoBlock block in baobaoBlocks)
        {
            block.gameObject.SetActive(false);
        }

        // A teamIndex outside 0 to 3, including 4, puts the pet in the grid. New blocks are added
        // to the grid hidden and are shown only in the default case.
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
                UIEventListener.Get(go).onClick += OnItemClick;
            }
            else
            {
                block = baobaoBlocks[i] as UIBaobaoBlock;
            }

            switch (baobaoInfo.teamIndex)
            {
                case 0: 
                    teamMember1.baobaoInfo = baobaoInfo; 
                    teamMember1.gameObject.SetActive(true); 
                    break;
                case 1: 
                    teamMember2.baobaoInfo = baobaoInfo; 
                    teamMember2.gameObject.SetActive(true); 
                    break;
                case 2: 
                    teamMember3.baobaoInfo = baobaoInfo;  
                    teamMember3.gameObject.SetActive(true); 
                    break;
                case 3: 
                    teamMember4.baobaoInfo = baobaoInfo; 
                    teamMember4.gameObject.SetActive(true); 
                    break;
                default: 
                    block.baobaoInfo = baobaoInfo; 
                    block.gameObject.SetActive(true); 
                    break;
            }

        }
        grid.Reposition();

    }

    /// <summary>
    /// Opens the detail view for the pet in the clicked slot.
    /// </summary>
    void OnItemClick(GameObject go)
    {
        BaoBaoInfo baobaoInfo = go.GetComponent<UIBaobaoBlock>().baobaoInfo;
        MainUI.mainUI.ShowBaobaoViewUi(baobaoInfo);
    }


    // Update is called once per frame
    void Update() 
    {

    }   

    /// <summary>
    /// Switches the grid's comparer and lays the grid out again at once; the order comes from
    /// Utils.SortUp or Utils.SortDown applied to each block's pet.
    /// </summary>
    public void SortUp()
    {
        grid.onCustomSort = ItemCompareUP;
        grid.Reposition();
    }

    public void SortDown()
    {
        grid.onCustomSort = ItemCompareDown;
        grid.Reposition();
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
