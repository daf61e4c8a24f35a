/*
 * Listens for drop-item events while this component exists and plays a loot-box animation for each
 * one. The box is created at the enemy's position on screen, hops upward and flies toward a point
 * near the top while scaling. Its sprite and landing spot depend on the item's star rating. A
 * coroutine then destroys the box and refreshes the box count shown by UITop.
 */
using UnityEngine;
using System.Collections;

public class UIEffect : MonoBehaviour {
	public UIAtlas atlas;
	public GameObject bottle_pre;
	public GameObject box_pre;
	// Use this for initialization
	void Start () {
		// Subscribed here and removed in OnDestroy, so the dispatcher stops calling this handler
		// once the component is destroyed.
		EventDispather.AddEventListener(EventName.DROP_ITEM, OnDropItem);
	}

	void OnDestroy() {
		EventDispather.RemoveEventListener(EventName.DROP_ITEM, OnDropItem);
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void OnGetBottle(GameEvent e) {
	}

	public void OnDropItem(GameEvent e) {
		// Event data must be an object array holding the Enemy first and the boxed int item id
		// second. Any other shape throws here.
		object[] data = e.data as object[];
		Enemy enemy = data[0] as Enemy;
		int id = (int)data[1];
		ItemConfig itemConfig = Config.GetInstance().GetItemConfig(id, 1);
		GameObject go = GameObject.Instantiate(box_pre) as GameObject;
		go.transform.parent = transform;
		go.transform.position = BattleUtils.WorldToUIPoint(enemy.transform.position);
		go.transform.localScale = Vector3.one;

		// Relies on the prefab having at least two TweenPosition components in this order: the
		// first is the hop, the second is the flight.
		TweenPosition[] tps = go.GetComponents<TweenPosition>();
		TweenPosition hopTween = tps[0];
		hopTween.from = go.transform.localPosition;
		hopTween.to = hopTween.from + new Vector3(0, 50, 0);

		TweenPosition flyTween = tps[1];
		flyTween.from = go.transform.localPosition;
		flyTween.to = new Vector3(0, 563, 0);
		// Speed is 6000 units per second, so a 1200-unit flight takes 0.2 s. The duration uses the
		// target before the ±80 star offset below is added.
		flyTween.duration = Vector3.Distance(flyTween.from, flyTween.to) / 6000;

		TweenScale ts = go.GetComponent<TweenScale>();
		ts.duration = flyTween.duration;

		UISprite sprite = go.GetComponent<UISprite>();
		// A star of 5 or more uses B3 and lands 80 right. A star of 3–4 uses B2 and lands centred.
		// Anything lower uses B1 and lands 80 left.
		if(itemConfig.star>=5) {
			sprite.spriteName = "B3";
			flyTween.to += new Vector3(80, 0, 0);
		} else if(itemConfig.star>=3){
			sprite.spriteName = "B2";
		} else {
			sprite.spriteName = "B1";
			flyTween.to += new Vector3(-80, 0, 0);
		}
		hopTween.ResetToBeginning();
		hopTween.PlayForward();
		flyTween.ResetToBeginning();
		flyTween.PlayForward();
		ts.ResetToBeginning();
		ts.PlayForward();

		// Started by name with the hop tween, so the wait is timed from the hop's duration, not
		// the flight's.
		StartCoroutine("OnBoxCompleted", hopTween);
	}

	public IEnumerator OnBoxCompleted(TweenPosition tp) {
		//宝箱滑动到顶端数量+1
		yield return new WaitForSeconds(tp.duration + 0.7f);
		Destroy(tp.gameObject);
		// Looks up the object named "Top" each time and throws if it is missing or has no UITop.
		GameObject.Find("Top").GetComponent<UITop>().RefreshBoxNum();
	}


}
