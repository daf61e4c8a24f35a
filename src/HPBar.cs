/*
 * Shows a unit's health bar: SetHP scales the fill horizontally by a fraction and re-shows the
 * bar, SetProperty swaps the background sprite, and Update depth-sorts both sprites from the z
 * position every frame.
 */
using UnityEngine;

public class HPBar : MonoBehaviour {

	//自动隐藏
	public bool autoHide;
	public GameObject hpBar;
	public SpriteRenderer hpSprite;
	public SpriteRenderer hpBg;
	public SpriteRenderer boss;
	
	void Start () {
	
	}
	
	float hideDelayTime;
	
	void Update () {
		// A more negative z gives a higher order: z = -3.25 gives 32 for the background and 33 for
		// the fill, so the fill always draws above it.
		hpBg.renderer.sortingOrder=-(int)(transform.localPosition.z*10);
		hpSprite.renderer.sortingOrder= hpBg.renderer.sortingOrder+1;
		if(!autoHide)return;
		if(hideDelayTime <=0 )return;
		hideDelayTime-=Time.deltaTime;
		if(hideDelayTime <=0 ){
		}
	}
	
	
	public void SetHP(float v){
		if(hpBar==null)return;
		if(v <0)v=0;
		hpBar.transform.localScale=new Vector2(v,1);
		gameObject.SetActive(true);
		if(autoHide) hideDelayTime = 2;
	}
	

	
	public void SetProperty(Property p){
		
		hpBg.sprite = Resources.Load<Sprite>("Image/HPBar/"+(int)p);
	}
	
	public void ShowBoss(bool b){
		
		boss.gameObject.SetActive(b);
	
	}
}
