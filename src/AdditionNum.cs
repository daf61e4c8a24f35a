/*
 * Shows an ally bonus number as sprite digits loaded from Resources, or as a single MAX sprite.
 */
using UnityEngine;

/// <summary>
/// 显示盟友助战加成的数字
/// </summary>
public class AdditionNum : MonoBehaviour {
    public SpriteRenderer sp1;
    public SpriteRenderer sp2;
    public SpriteRenderer x;
    public SpriteRenderer point;

	public void Start () {
	    
	}
	
	public void Update () {
       
	}

    /// <summary>
    /// 设置加成的数字
    /// </summary>
    /// <param name="additon"></param>
    public void SetValue(int additon)
    {
        // From 25 up, only sp1 stays visible, showing the MAX sprite; the other three renderers
        // are hidden.
        if(additon >= 25)
        {
            additon = 25;
            //设为MAX
            sp1.sprite = Resources.Load<Sprite>("Image/AdditionNum/MAX");
            sp2.gameObject.SetActive(false);
            point.gameObject.SetActive(false);
            x.gameObject.SetActive(false);
        }
        else
        {
            // The decimal text is split by character: 13 loads sprite "1" into sp1 and "3" into
            // sp2, so this branch needs text of at least two characters.
            sp1.sprite = Resources.Load<Sprite>("Image/AdditionNum/"+additon.ToString()[0]);
            sp2.sprite = Resources.Load<Sprite>("Image/AdditionNum/" + additon.ToString()[1]);
            sp2.gameObject.SetActive(true);
            point.gameObject.SetActive(true);
            x.gameObject.SetActive(true);
        }
    }
}
