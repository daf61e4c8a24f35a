/*
 * Plays an egg-opening effect with three sprites. Play resets the egg tween, shows the closed egg,
 * and hides the flash and the halo. shan starts the flash animation, swaps the egg to its open
 * sprite, shows the halo, and hides the egg 0.7 seconds later. A click counts only once the egg is
 * hidden; it then calls Guid.PlayCurrent(0) and deactivates the whole effect.
 */
using UnityEngine;

public class NiuDanEffect : MonoBehaviour
{
    public UISprite dan;
    public UISprite flash;
    public UISprite halo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Play()
    {
        dan.spriteName = "扭蛋";
        dan.gameObject.SetActive(true);
        dan.GetComponent<TweenPosition>().ResetToBeginning();
        dan.GetComponent<TweenPosition>().PlayForward();
        halo.gameObject.SetActive(false);
        flash.gameObject.SetActive(false);
    }

    public void shan()
    {
        flash.gameObject.SetActive(true);
        flash.GetComponent<UISpriteAnimation>().enabled = true;
        flash.GetComponent<UISpriteAnimation>().delay = 0.1f;
        // The animation is enabled and its delay set before Reset, so it restarts from its first
        // frame at 0.1 seconds per step.
        flash.GetComponent<UISpriteAnimation>().Reset();
        dan.spriteName = "扭蛋开";
        halo.gameObject.SetActive(true);
        // HideDan is invoked by name, and hiding the egg is what lets OnClick take effect.
        Invoke("HideDan", 0.7f);
    }

    void HideDan()
    {
        dan.gameObject.SetActive(false);
    }

    void OnClick()
    {
        // Clicks that arrive while the egg is still visible are ignored.
        if (dan.gameObject.activeInHierarchy == false)
        {
            Guid.PlayCurrent(0);
            gameObject.SetActive(false);
        }
    }
}
