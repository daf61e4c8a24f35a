/*
 * Menu panel whose five buttons each open a pet screen through MainUI: list, level up, upgrade
 * list, team change and sell. Its transitions fade the panel and slide the buttons, and leaving
 * deactivates the panel after one second.
 */
using UnityEngine;

public class UIBaobaoMain : UI 
{
    public GameObject btn1;
    public GameObject btn2;
    public GameObject btn3;
    public GameObject btn4;
    public GameObject btn5;




    // Use this for initialization
    void Start()
    {
        // The handlers are bound to MainUI.mainUI when Start runs, so that instance must exist by
        // then.
        btn1.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ShowBaobaoListUi));
        btn2.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ShowBaoBaoLevelUpUi));
        btn3.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ShowBaoBaoUpgadeList));
        btn4.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ToChangeItem));
        btn5.GetComponent<UIButton>().onClick.Add(new EventDelegate(MainUI.mainUI.ShowBaoBaoSellUi));
    }

    #region implemented abstract members of UI

    public override void EnterTransition()
    {
        GetComponent<TweenAlpha>().PlayForward();
        btn1.GetComponent<TweenPosition>().PlayForward();
        btn2.GetComponent<TweenPosition>().PlayForward();
        btn3.GetComponent<TweenPosition>().PlayForward();
        btn4.GetComponent<TweenPosition>().PlayForward();
        btn5.GetComponent<TweenPosition>().PlayForward();
    }

    public override void ExitTransition()
    {
        GetComponent<TweenAlpha>().PlayReverse();
        btn1.GetComponent<TweenPosition>().PlayReverse();
        btn2.GetComponent<TweenPosition>().PlayReverse();
        btn3.GetComponent<TweenPosition>().PlayReverse();
        btn4.GetComponent<TweenPosition>().PlayReverse();
        btn5.GetComponent<TweenPosition>().PlayReverse();

        // Hide is called by name once the reverse tweens have had one second; renaming it would
        // leave the panel active.
        Invoke("Hide", 1.0f);
    }
    #endregion

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
