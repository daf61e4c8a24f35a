/*
 * Draws a skill's reach on a small grid of cells. Start builds Constance.w by Constance.h sprites
 * under parent, all transparent. ShowUIRanges clears the cells, tints the listed points and marks
 * the center cell. A range passed before Start runs is kept in range and drawn once the cells
 * exist.
 */
using System.Collections;
using UnityEngine;

public class UISkillRangeBlock : MonoBehaviour
{
    private UISprite[,] blocks;
    public UIAtlas atlas;
    public Color centerColor;
    public Color blockColor;
    public UIWidget parent;
    /// <summary>
    /// The last range shown, kept so that a call made before Start takes effect after the cells are
    /// built.
    /// </summary>
    private ArrayList range;
    [HideInInspector]
    public bool isSwitch;
    void Start()
    {
        blocks = new UISprite[Constance.w, Constance.h];
        Create();
        if (range != null)
        {
            ShowUIRanges(range);
        }
    }

    [ContextMenu("Execute")]
    public void Create()
    {
        for (int j = 0; j < Constance.w; j++)
        {
            for (int i = 0; i < Constance.h; i++)
            {
                GameObject go = new GameObject();
                go.transform.parent = this.parent.transform;
                UISprite sprite = go.AddComponent<UISprite>();
                sprite.atlas = atlas;
                sprite.spriteName = "格子白";
                // Set one above this widget's depth so the cells draw over it.
                sprite.depth = this.GetComponent<UIWidget>().depth + 1;
                sprite.color = new Color(0, 0, 0, 0);
                sprite.width = 20;
                sprite.height = 20;
                go.transform.localScale = Vector3.one;
                // Cells are 20 units wide with a 21-unit step, offset by 10 to place each center:
                // column 2, row 1 lands at (52, 31).
                go.transform.localPosition = new Vector3(j * 21 + 10, i * 21 + 10, 0);
                blocks[j, i] = sprite;
            }
        }
    }
    [ContextMenu("Clean")]
    public void Clean()
    {
        foreach (Transform child in transform)
        {
            UnityEngine.GameObject.Destroy(child.gameObject);
        }
    }

    void Update()
    {
    }

    public void ShowUIRanges(ArrayList range)
    {
        this.range = range;
        // Before Start there are no cells yet; the range saved above is drawn from Start.
        if (blocks == null)
        {
            return;
        }
        for (int j = 0; j < Constance.w; j++)
        {
            for (int i = 0; i < Constance.h; i++)
            {
                // Every cell is cleared first, so cells from the previous range do not stay lit.
                blocks[j, i].color = new Color(0, 0, 0, 0);
            }
        }
        foreach (Point p in range)
        {
            UISprite sprite = blocks[p.x, p.y];
            sprite.color = blockColor;
        }
        // Applied last, so the cell at column 3, row 4 shows centerColor even if the range also
        // lists it.
        blocks[3, 4].color = centerColor;
        if (isSwitch)
        {
            parent.GetComponent<TweenAlpha>().ResetToBeginning();
            parent.GetComponent<TweenAlpha>().PlayForward();
        }
        else
        {
            parent.color = Color.white;
        }
    }
}
