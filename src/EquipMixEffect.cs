/*
 * Animates five subGuang objects from five given blocks and gates the tap that leaves the screen.
 * Play places each subGuang on its block, sets its TweenPosition start in this object's local
 * space, and hides any subGuang whose block is inactive. Update counts the seconds since the
 * component began updating. OnClick ignores taps for the first three seconds, then asks the guide
 * to replay its current UI step and switches MainUI to the mix list.
 */
using UnityEngine;

public class EquipMixEffect : MonoBehaviour
{
    public GameObject orgGuang;
    public GameObject subGuang1;
    public GameObject subGuang2;
    public GameObject subGuang3;
    public GameObject subGuang4;
    public GameObject subGuang5;
    public UIItemBlock resultBlock;

    /// <summary>
    /// Seconds accumulated by Update. OnClick reads it, and nothing resets it.
    /// </summary>
    private float aliveTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        aliveTime += Time.deltaTime;
	}

    public void Play(GameObject orgBlock, GameObject subBlock1, GameObject subBlock2, GameObject subBlock3, GameObject subBlock4, GameObject subBlock5)
    {
        subGuang1.transform.position = subBlock1.transform.position;
        subGuang2.transform.position = subBlock2.transform.position;
        subGuang3.transform.position = subBlock3.transform.position;
        subGuang4.transform.position = subBlock4.transform.position;
        subGuang5.transform.position = subBlock5.transform.position;

        // The block's local position goes through its parent's TransformPoint into world space,
        // then through InverseTransformPoint into this object's local space, which is the space
        // TweenPosition.from uses.
        subGuang1.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock1.transform.localPosition));
        subGuang2.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock2.transform.localPosition)); ;
        subGuang3.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock3.transform.localPosition));
        subGuang4.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock4.transform.localPosition));
        subGuang5.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock5.transform.localPosition));

        // Each subGuang follows its block's activeSelf, so an inactive block gets no moving
        // object.
        subGuang1.SetActive(subBlock1.gameObject.activeSelf);
        subGuang2.SetActive(subBlock2.gameObject.activeSelf);
        subGuang3.SetActive(subBlock3.gameObject.activeSelf);
        subGuang4.SetActive(subBlock4.gameObject.activeSelf);
        subGuang5.SetActive(subBlock5.gameObject.activeSelf);
    }

    private void OnClick()
    {
        // Example: a tap at 2.5 s returns here, and a tap at 3.0 s or later goes on. Because
        // aliveTime only grows, the gate applies just once per component.
        if (aliveTime < 3f)
        {
            return;
        }
        // With the default type 0, PlayCurrent replays the guide step only when the current step's
        // type is 0, and does nothing otherwise.
        Guid.PlayCurrent();
        MainUI.mainUI.ToMixList();
    }
}
