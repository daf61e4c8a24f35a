/*
 * A healing pickup that stands on a grid cell and is listed in the shared static bottles list,
 * which MainRole scans. Pick records the role, then either waits briefly or tweens the bottle onto
 * the role. OnPositionComplete then heals that role, removes the bottle from the list and destroys
 * it.
 */
using UnityEngine;
using System.Collections;
public class HPBottle : MonoBehaviour {
	
	public Point currentPoint;
	public SpriteRenderer spriteRenderer;
	
	public static ArrayList bottles= new ArrayList();
	
	private Role pickedOne;
	
	void Start () {
		transform.position = currentPoint.ToVector3();
		bottles.Add(this);
		tp = GetComponent<TweenPosition>();
		ts = GetComponent<TweenScale>();
		ts.onFinished.Add(new EventDelegate(ToPick));
		tp.onFinished.Add(new EventDelegate(OnPositionComplete));
	}

	void Update () {
	
	}
	
	TweenPosition tp ;
	TweenScale ts ;

	public void Pick(Role role ,bool fly = false){
		
		pickedOne = role;
		if(!fly)
		{
			// Without fly the bottle heals after 0.1 s in place; with fly it first flies onto the
			// role, and ToPick's tween ends in OnPositionComplete.
			Invoke("OnPositionComplete",0.1f);
		}
		else{
			spriteRenderer.sortingLayerName = "Info";
			spriteRenderer.sortingOrder=500;
			ToPick();
		}
		
		
	}


	void ToBigger(){
		ts.PlayForward();
		
		
	}
	
	void ToPick(){
		transform.parent = pickedOne.transform;
		tp.from = transform.localPosition;
		tp.to = new Vector3(0,0.5f,0);
		// The bottle moves at 6 units per second, so a 3-unit trip takes 0.5 s.
		tp.duration = Vector3.Distance(tp.from,tp.to)/6;
		tp.PlayForward();
	}
	
	void OnPositionComplete(){

			// A negative amount heals through ChangeHP: maxHp 100 gives -25, a quarter of maxHp.
			pickedOne.ChangeHP(-(int)(pickedOne.GetAttribute().maxHp/4),false,Property.white);
			pickedOne.PlayEffect(CharactorEffectType.HEAL);

		bottles.Remove(this);
		Destroy(gameObject);
	}
}
