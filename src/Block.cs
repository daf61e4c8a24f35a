/*
 * A board tile component that shows one colour sprite per Property, a mask marking it unavailable,
 * an optional rock and a terrain code. IsSelectable combines the rock, mask and terrain into the
 * single test BattleUtils uses to treat tiles as blocked. hold pins the mask on, and ShowMask is
 * ignored while the tile is held. A static field tracks the one tile currently shown enlarged, so
 * ShowBigger on one tile shrinks the previous one. ToPostion tweens the tile to its grid cell, and
 * PlayDestory announces the tile's removal before destroying it.
 */
using UnityEngine;

public class Block : MonoBehaviour {
    /// <summary>
    /// The tile currently enlarged by ShowBigger, or null; this field is shared by all tiles.
    /// </summary>
    static Block biggerOne;

    public SpriteRenderer renderer;
    public GameObject bomb_pre;

    /// <summary>
    /// Grid column and row. ToPostion uses them to find the tile's target position.
    /// </summary>
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;

    private Property _property;
    private bool _selected;
    private bool _hold;
    private TweenPosition tp;
    public GameObject maskGo;
    private Animator animator;

    public bool selected
    {
        set
        {
            _selected = value;
        }
        get
        {
            return _selected;
        }
    }
    /// <summary>
    /// 1 is the only terrain IsSelectable accepts; SetTerrain(0) also turns the tile white.
    /// </summary>
    private int terrain = 1;


    public Property property
    {
        get
        {
            return _property;
        }
        // Besides storing the value, the setter swaps the sprite to match. White uses the blank
        // sprite, and any other value leaves the sprite as it was.
        set
        {
            _property = value;
            switch (value)
            {
                case Property.red:
                    renderer.sprite = Constance.red;
                    break;
                case Property.blue:
                    renderer.sprite = Constance.blue;
                    break;
                case Property.green:
                    renderer.sprite = Constance.green;
                    break;
                case Property.yellow:
                    renderer.sprite = Constance.yellow;
                    break;
                case Property.white:
                    renderer.sprite = Constance.blank;
                    break;
            }
        }
    }
    public bool hold
    {
        get
        {
            return _hold;
        }
        // A held tile keeps its mask on, which makes IsSelectable false, and ShowMask calls are
        // ignored until hold is cleared.
        set
        {
            _hold = value;
            if (value == true)
            {
                maskGo.SetActive(true);
            }
            else
            {
                maskGo.SetActive(false);
            }
            
        }
    }

	// Use this for initialization
	void Start () {
        // Hides the mask at start unless hold was already set.
        ShowMask(false);
        animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void PlayDestory()
    {
        // Dispatches BLOCK_DESTORIED first, so listeners get the tile while it still exists. It
        // then spawns the bomb effect at the tile's position, and Unity destroys the GameObject at
        // the end of the frame.
        EventDispather.DispatchEvent(new GameEvent(EventName.BLOCK_DESTORIED, this));

        GameObject go = (GameObject)GameObject.Instantiate(bomb_pre);
        go.transform.position = transform.position;
        GameObject.Destroy(gameObject);
    }

    public void ToPostion()
    {
        if (tp == null)
        {
            tp = GetComponent<TweenPosition>();
        }
        tp.from = transform.localPosition;
        // Same target as BattleUtils.ToVector3(x, y).
        tp.to = new Vector3(Constance.block_w * x, 0, -Constance.block_w * y);
        // The duration keeps the speed at 6 units per second. The delay grows with the starting z,
        // so a tile starting at z 10 waits 0.5 seconds.
        tp.duration = Vector3.Distance(tp.from, tp.to)/6f;
        tp.delay = tp.from.z / 20f;
        tp.ResetToBeginning();
        tp.PlayForward();
    }

    public void Show()
    {
        // Tiles under a rock skip the scale-in.
        if (HasRock())
        {
            return;
        }
        TweenScale ts = GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.PlayForward();
    }

    public void ShowMask(bool b)
    {
        if (_hold)
        {
            return;
        }
        if (b == true)
        {
            maskGo.SetActive(true);
        }
        else
        {
            maskGo.SetActive(false);
        }
    }

    public void StopAnimator()
    {
    }

    public bool IsSelectable()
    {
        if (HasRock())
        {
            return false;
        }
        // An active mask, whether set by hold or by ShowMask, makes the tile unselectable.
        if(maskGo.activeSelf)
        {
            return false;
        }
        if (terrain != 1)
        {
            return false;
        }
        return true;
    }

    public void ShowBigger(bool b)
    {
        // Calling with true on the tile that is already enlarged does nothing, so its sound is not
        // replayed.
        if (b == true && biggerOne == this)
        {
            return;
        }
        if (biggerOne != null)
        {
            biggerOne.renderer.GetComponent<TweenScale>().PlayReverse();
            biggerOne.renderer.sortingOrder = 0;
        }
        if (b == true)
        {
            biggerOne = this;

            // Plays the attached AudioSource at the shared sound volume, then raises sortingOrder
            // to 3 so the enlarged sprite draws over neighbours at 0.
            biggerOne.audio.volume = BMGPlayer.soundVolue;
            biggerOne.audio.Play();

            biggerOne.renderer.GetComponent<TweenScale>().PlayForward();
            biggerOne.renderer.sortingOrder = 3;
        }
        else
        {
            // Passing false on any tile clears whichever tile was enlarged, not only this one.
            biggerOne = null;
        }
    }

    private Rock rock;

    public void SetRock(Rock rock)
    {
        this.rock = rock;
    }

    public bool HasRock()
    {
        return rock != null;
    }

    public void DestoryRock()
    {
        if (rock == null)
        {
            return;
        }
        // Destroys the tile together with its rock; a tile without a rock is left alone.
        PlayDestory();
        rock.PlayDestory();
    }

    public void SetTerrain(int type)
    {
        terrain = type;
        if (type == 0)
        {
            property = Property.white;
        }
    }

    public int GetTerrain()
    {
        return terrain;
    }
}
