/*
 * Animates orgGuang and five subGuang objects from their blocks and gates the tap that leaves the
 * screen. Play moves each object onto its block and sets its TweenPosition start point in this
 * object's local space. It then shows or hides the five subGuang objects to match their blocks.
 * Update counts time alive. OnClick ignores taps in the first three seconds and afterwards
 * switches MainUI to the upgrade list, without calling the guide.
 */
using UnityEngine;

public class EquipUpgradeEffect : MonoBehaviour
{
    public GameObject orgGuang;
    public GameObject subGuang1;
    public GameObject subGuang2;
    public GameObject subGuang3;
    public GameObject subGuang4;
    public GameObject subGuang5;
    public UIItemBlock resultBlock;

    /// <summary>
    /// Seconds since the component started updating, used only by the OnClick gate.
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
        // Placing the objects in world space first puts them at the block's screen spot before any
        // tween runs.
        orgGuang.transform.position = orgBlock.transform.position;
        subGuang1.transform.position = subBlock1.transform.position;
        subGuang2.transform.position = subBlock2.transform.position;
        subGuang3.transform.position = subBlock3.transform.position;
        subGuang4.transform.position = subBlock4.transform.position;
        subGuang5.transform.position = subBlock5.transform.position;

        // The original block's position is mapped from its parent's space into world space and
        // then into this object's local space, which is the space TweenPosition.from expects.
        orgGuang.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(orgBlock.transform.parent.transform.TransformPoint(orgBlock.transform.localPosition));
        subGuang1.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock1.transform.localPosition));
        subGuang2.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock2.transform.localPosition)); ;
        subGuang3.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock3.transform.localPosition));
        subGuang4.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock4.transform.localPosition));
        subGuang5.GetComponent<TweenPosition>().from = transform.InverseTransformPoint(subBlock1.transform.parent.transform.TransformPoint(subBlock5.transform.localPosition));

        // Only the five sub objects copy their block's activeSelf, and orgGuang keeps whatever
        // active state it already has.
        subGuang1.SetActive(subBlock1.gameObject.activeSelf);
        subGuang2.SetActive(subBlock2.gameObject.activeSelf);
        subGuang3.SetActive(subBlock3.gameObject.activeSelf);
        subGuang4.SetActive(subBlock4.gameObject.activeSelf);
        subGuang5.SetActive(subBlock5.gameObject.activeSelf);
    }

    private void OnClick()
    {
        // Example: a tap at aliveTime 1.2 is ignored, and one at 3.4 leaves the screen.
        if (aliveTime < 3f)
        {
            return;
        }
        MainUI.mainUI.ToUpgradeList();
    }
}
