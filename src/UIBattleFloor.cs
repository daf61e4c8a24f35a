/*
 * Shows the battle floor banner with the copy name and a "map count-floor" label, and replays the
 * name's tween from its start on each call.
 */
using UnityEngine;

public class UIBattleFloor : MonoBehaviour {
    public UILabel copyNameLabel;
	public UILabel floorLabel;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowFloor(int floor) {
        transform.localPosition = Vector3.zero;
        copyNameLabel.text = BattleInfo.copyInfo.name;
		// floor is zero-based: with 5 maps and floor 0 the label reads 5-1.
		floorLabel.text = BattleInfo.mapInfos.Count + "-" + (floor + 1);
		TweenPosition tp = copyNameLabel.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();
    }
}
