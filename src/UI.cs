/*
 * Base for screens. It holds the back and sort callbacks that other code assigns, such as MainUI
 * and UIBag. Close runs the exit transition and destroys the object two seconds later. Subclasses
 * override the transitions with tweens.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
    public string name;
    public delegate void BackCallBack();
    public delegate void SortCallBack();

    public BackCallBack onBackClick;
    public SortCallBack onSortUpClick;
    public SortCallBack onSortDownClick;
    public bool showTitle = true;
    public string bgId = "0"; 

    public void Close()
    {
        ExitTransition();
        // Invoke takes the method name as a string, so the name "Destory" must match the method
        // below.
        Invoke("Destory", 2);
    }

    public void Destory()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Base versions only toggle active state. UIActivity and UIBag replace them with TweenAlpha
    /// fades.
    /// </summary>
    public virtual void EnterTransition()
    {
        gameObject.SetActive(true);
    }

    public virtual void ExitTransition()
    {
        gameObject.SetActive(false);
    }

    public void InActive()
    {
        gameObject.SetActive(false);
    }
}
