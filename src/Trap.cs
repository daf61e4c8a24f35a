using UnityEngine;
using System.Collections;

public class Trap : MonoBehaviour {
	public Point currentPoint;
	public int buffId;								//踩中时的BUFF
	public BuffConfig buffConfig;

	public static ArrayList traps = new ArrayList();

	void Start () {
		transform.position = currentPoint.ToVector3();
		// A buff id missing from the table gives a buff that changes nothing and runs out next round.
		buffConfig = Config.GetInstance().GetBuffConfig(buffId);
		if (buffConfig == null)
			buffConfig = new BuffConfig();
		traps.Add(this);
		if (renderer != null)
			renderer.sortingOrder = -(int)(transform.position.z*10);
	}

	/// <summary>
	/// A trap works once: it leaves the list at once and is gone at the end of the frame.
	/// </summary>
	public void PlayDestroy(){
		traps.Remove(this);
		Destroy(gameObject);
	}
}
