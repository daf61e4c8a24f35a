/*
 * Show activates the overlay at once but turns on its mask only after two seconds; Hide cancels
 * that pending call, so a short wait never shows the mask.
 */
using UnityEngine;

public class UIWaiting : MonoBehaviour
{
    public GameObject mask;
	
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnEnable()
    {
    }

    void OnClick()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Invoke("_show", 2);
    }

    void _show()
    {
        mask.SetActive(true);
    }

    public void Hide()
    {
        CancelInvoke();
        mask.SetActive(false);
        gameObject.SetActive(false);
    }
}
