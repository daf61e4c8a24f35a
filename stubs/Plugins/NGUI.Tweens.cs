// Stand-in for NGUI animation: UITweener, TweenPosition, TweenAlpha, TweenScale, TypewriterEffect, UISpriteAnimation.
using System.Collections.Generic;
using UnityEngine;

// Runs from Update while enabled: waits delay, moves the factor over duration, then samples the end,
// disables itself and runs onFinished (the delegates stay for the next play, as in NGUI).
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	bool mForward = true;
	float mStartTime;
	float mLast;
	float mFactor;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Start() { Update(); }

	void OnDisable() { mStarted = false; }

	void Update()
	{
		float time = Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = mLast = time + delay;
		}
		if (time < mStartTime) return;
		float sign = mForward ? 1f : -1f;
		mFactor += duration > 0f ? (time - mLast) / duration * sign : sign;
		mLast = time;
		if (mForward ? mFactor < 1f : mFactor > 0f)
		{
			Sample(mFactor, false);
			return;
		}
		mFactor = mForward ? 1f : 0f;
		Sample(mFactor, true);
		enabled = false;
		List<EventDelegate> temp = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(temp);
		foreach (EventDelegate d in temp)
			if (d != null && !onFinished.Contains(d)) onFinished.Add(d);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play() { Play(true); }

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
		Update();
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f, bool isFinished) { transform.localScale = from * (1f - f) + to * f; }
}

// Fades the UIRect (widget or panel) on its object, else the SpriteRenderer's colour.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float mAlpha = 1f;

	public float value
	{
		get
		{
			UIRect r = GetComponent<UIRect>();
			if (r != null) return r.alpha;
			SpriteRenderer s = GetComponent<SpriteRenderer>();
			return s != null ? s.color.a : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIRect r = GetComponent<UIRect>();
			SpriteRenderer s = GetComponent<SpriteRenderer>();
			if (r != null) r.alpha = value;
			else if (s != null)
			{
				Color c = s.color;
				c.a = value;
				s.color = c;
			}
		}
	}

	protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
}

// Types the text of the UILabel on its object, charsPerSecond at a time; it reads the text when
// (re)started, so ResetToBeginning followed by setting the text types the new text.
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	string mFullText = "";
	int mOffset;
	float mNextChar;
	bool mReset = true;
	bool mActive;

	public bool isActive { get { return mActive; } }

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	void Update()
	{
		if (!mActive) return;
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (mReset)
		{
			mReset = false;
			mOffset = 0;
			mNextChar = Time.time;
			mFullText = label.text;
			label.text = "";
		}
		while (mOffset < mFullText.Length && mNextChar <= Time.time)
		{
			mOffset++;
			mNextChar += 1f / Mathf.Max(1, charsPerSecond);
			label.text = mFullText.Substring(0, mOffset);
		}
		if (mOffset >= mFullText.Length) mActive = false;
	}

	// Shows the whole text at once.
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (mReset) return;
		mOffset = mFullText.Length;
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = mFullText;
	}

	public void ResetToBeginning()
	{
		Finish();
		mReset = true;
		mActive = true;
	}
}

// Cycles the UISprite on its object through the atlas sprites whose names start with namePrefix
// (sorted), framesPerSecond; delay (a local addition) holds the first frame that long after Reset.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	public float delay;

	readonly List<string> mNames = new List<string>();
	float mDelta;
	float mWait;
	int mIndex;
	bool mActive = true;
	bool mArmed;

	void Start()
	{
		Rebuild();
		if (!mArmed) mWait = delay;
	}

	void Update()
	{
		if (mWait > 0f)
		{
			mWait -= Time.deltaTime;
			return;
		}
		if (!mActive || mNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		mDelta -= rate;
		if (++mIndex >= mNames.Count)
		{
			mIndex = 0;
			mActive = loop;
		}
		if (mActive) GetComponent<UISprite>().spriteName = mNames[mIndex];
	}

	void Rebuild()
	{
		mNames.Clear();
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null || sprite.atlas == null) return;
		foreach (string n in sprite.atlas.spriteList)
			if (n.StartsWith(namePrefix, System.StringComparison.Ordinal)) mNames.Add(n);
		mNames.Sort(string.CompareOrdinal);
	}

	public void Reset()
	{
		Rebuild();
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		mWait = delay;
		mArmed = true;
		if (mNames.Count > 0) GetComponent<UISprite>().spriteName = mNames[0];
	}
}
