/*
 * Keeps a role's status overlays, floating damage numbers and hit flash as child sprite objects
 * loaded from Resources by CreateSprite. PlayEffect and RemoveEffect add and destroy at most one
 * overlay per type. PlayNum builds one parent object per number and Update drifts it upward until
 * numTime runs out, then destroys it. PlayHit reuses a single flash sprite that Update hides after
 * 0.2 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Status overlays, damage numbers and the hit flash of a Role, made as child sprites.
/// </summary>
public class CharactorEffect : MonoBehaviour {
	public float numTime = 1f;					//伤害数字显示时间
	public int lastNum;

	/// <summary>
	/// An entry whose object was destroyed elsewhere reads as null, so PlayEffect creates a new
	/// overlay for that type.
	/// </summary>
	private Dictionary<CharactorEffectType, GameObject> effects = new Dictionary<CharactorEffectType, GameObject>();
	private List<GameObject> nums = new List<GameObject>();
	/// <summary>
	/// Kept in step with nums, index for index; both lists are always removed from together.
	/// </summary>
	private List<float> numEndTimes = new List<float>();
	private SpriteRenderer hit;
	private float hitTime;

	void Update () {
		// Walks backwards so RemoveAt does not shift an entry that has not been checked yet.
		for (int i = nums.Count - 1; i >= 0; i--) {
			if (nums[i] == null || Time.time >= numEndTimes[i]) {
				if (nums[i] != null)
					Destroy(nums[i]);
				nums.RemoveAt(i);
				numEndTimes.RemoveAt(i);
			} else {
				// Numbers drift up the screen (+z on the board).
				nums[i].transform.localPosition += new Vector3(0, 0, Time.deltaTime);
			}
		}
		if (hitTime > 0) {
			hitTime -= Time.deltaTime;
			if (hitTime <= 0)
				hit.gameObject.SetActive(false);
		}
	}

	public void PlayEffect(CharactorEffectType type) {
		GameObject go;
		if (effects.TryGetValue(type, out go) && go != null)
			return;
		effects[type] = CreateSprite(transform, type.ToString(), "Image/CharactorEffect/" + type, 50).gameObject;
	}

	public void RemoveEffect(CharactorEffectType type) {
		GameObject go;
		if (effects.TryGetValue(type, out go) && go != null)
			Destroy(go);
		effects.Remove(type);
	}

	/// <summary>
	/// Damage shows as its digits in the attack property's colour ("crit" for crits); a negative
	/// number is a heal and shows as "+n".
	/// </summary>
	public void PlayNum(int num, bool crit, int property) {
		lastNum = num;
		string text = num < 0 ? "+" + (-num) : num.ToString();
		// For example, -35 becomes "+35" drawn with the heal sprites, one sprite per character
		// including the plus sign.
		string kind = num < 0 ? "heal" : (crit ? "crit" : property.ToString());
		GameObject go = new GameObject();
		go.name = text;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, 0.5f);
		for (int i = 0; i < text.Length; i++) {
			SpriteRenderer digit = CreateSprite(go.transform, text[i].ToString(), "Image/Num/" + kind + "/" + text[i], 100);
			// Centres the characters 0.2 apart; three characters sit at -0.2, 0 and 0.2.
			digit.transform.localPosition = new Vector3((i - (text.Length - 1) / 2f) * 0.2f, 0, 0);
		}
		nums.Add(go);
		numEndTimes.Add(Time.time + numTime);
	}

	public void PlayHit(int sortingOrder) {
		// Created once on the first hit, then only re-enabled and given the new sorting order.
		if (hit == null)
			hit = CreateSprite(transform, "hit", "Image/Effect/hit", sortingOrder);
		hit.sortingOrder = sortingOrder;
		hit.gameObject.SetActive(true);
		hitTime = 0.2f;
	}

	private SpriteRenderer CreateSprite(Transform parent, string name, string sprite, int sortingOrder) {
		GameObject go = new GameObject();
		go.name = name;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = Resources.Load<Sprite>(sprite);
		sr.sortingOrder = sortingOrder;
		return sr;
	}
}
