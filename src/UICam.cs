using UnityEngine;

public class UICam : MonoBehaviour {

	private TweenPosition tp;
	// Use this for initialization
	void Start () {
		tp = GetComponent<TweenPosition>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void MoveTo(Vector3 pos) {
		print(pos);
		tp.from = transform.localPosition;

		// Keeps the camera's own z so only x and y move.
		tp.to = new Vector3(pos.x, pos.y, transform.localPosition.z);
		tp.ResetToBeginning();
		tp.PlayForward();
	}
}
