/*
 * A cell in a baobao sell list that wraps a UIBaobaoBlock and adds a sell mark and a team mark. A
 * click toggles selection, which is refused for an empty cell or a baobao with a teamIndex of zero
 * or more. Holding the press for over half a second opens a detail view from a prefab.
 */
using UnityEngine;

public class UIbaobaoSellBlock : MonoBehaviour
{
    public UISprite sellSign;
    public UIBaobaoBlock block;
    public GameObject baobaoDital_pre;

    public BaoBaoInfo baobaoInfo
    {
        set
        {
            // When value is not null the sell mark is left as it is; only the team mark follows
            // the new info.
            block.baobaoInfo = value;
            if (value == null)
            {
                teamSign.gameObject.SetActive(false);
                sellSign.gameObject.SetActive(false);
            }
            else if (value.teamIndex >= 0)
            {
                teamSign.gameObject.SetActive(true);
            }
            else
            {
                teamSign.gameObject.SetActive(false);
            }

        }
        get
        {
            return block.baobaoInfo;
        }
    }

    bool _select = false;

    public bool select
    {
        set
        {
            _select = value;
            // Empty cells and baobao in a team (teamIndex 0 or more) always end up unselected,
            // whatever value was asked for.
            if (block.baobaoInfo == null)
            {
                _select = false;
            }
            else if (block.baobaoInfo.teamIndex >= 0)
            {
                _select = false;
            }
            if (_select)
            {
                sellSign.gameObject.SetActive(true);
            }
            else
            {
                sellSign.gameObject.SetActive(false);
            }
        }
        get
        {
            return _select;
        }
    }

    public UILabel teamSign;

	// Use this for initialization
	void Start ()
    {
	}

    void OnClick()
    {
        select = !select;
    }

    // Update is called once per frame
    void Update()
    {
        // A press counts as a long press after 0.5 s if the pointer has stayed within 50 pixels of
        // where it started; startTime is set to 0 so the detail opens once per press.
        if (startTime > 0 && baobaoInfo !=null && Time.time - startTime > 0.5f && baobaoDital_pre != null
            && Vector3.Distance(Input.mousePosition, startMouse) < 50)
        {
            startTime = 0;
            ShowDitail();
        }
    }

    void OnPress(bool pressed) 
    {
        if (pressed)
        {
            startTime = Time.time;
            startMouse = Input.mousePosition;
        }
        else 
        {
            startTime = 0;
        }
    }

    public void ShowDitail() 
    {
        GameObject go = (GameObject)Instantiate(baobaoDital_pre);
        go.GetComponent<UIBaobaoDetail>().Show(baobaoInfo, gameObject);
        // Turns off this cell's own collider after passing the cell to the detail view.
        gameObject.collider.enabled = false;
    }

    Vector3 startMouse;
    float startTime;
}
