using UnityEngine;

public class UIWin : MonoBehaviour
{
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
        // The scale tween restarts each time the object is enabled, so it plays on every
        // appearance.
        TweenScale tween = gameObject.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    void OnClick()
    {
        Application.LoadLevel(SenceID.BATTLE_REWARD);
    }
}
