/*
 * A rock on a grid cell that stays in the shared rocks list while it stands. PlayDestory asks Game
 * for a bottle when hasHpBottle is set, doubles the rock's scale, enables its sprite animation and
 * removes it from the list.
 */
using UnityEngine;
using System.Collections;

public class Rock : MonoBehaviour {
	public Point currentPoint;
	public bool hasHpBottle;
	
	public static ArrayList rocks = new ArrayList();
	
	void Start () {
		destoryAnimation = GetComponent<SpriteAnimation>();
		transform.position = currentPoint.ToVector3();
		rocks.Add(this);
		renderer.sortingOrder = -(int)(transform.position.z*10);
	}
	
	void Update () {
	
	}
	
	private SpriteAnimation destoryAnimation;

	public void PlayDestory(){
		if(hasHpBottle){
			Game.AddHPBottle(currentPoint);
		}
		transform.localScale = new Vector3 (2,2,2);
		destoryAnimation.enabled =true;
		rocks.Remove(this);
	}
}
