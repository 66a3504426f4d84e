// Stand-in for the LeanTween plug-in: the eases and the descriptor of one tween (LTDescr), with its chained settings
// and its step through time (delay, ease or curve, ping-pong and clamp loops).
using System;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeInSine,
	easeInOutSine,
	easeInOutCubic,
	easeInBack,
	easeOutBack,
	easeInBounce
}

public class LTDescr
{
	// Slack for the sum of frame steps, so that a tween of n frames' length ends on its n-th frame.
	const float Slack = 0.0001f;

	static int lastId;

	// Used as the ease when set (a curve over the ratio 0..1, as the inspector draws it).
	public AnimationCurve animationCurve;

	internal readonly GameObject target;
	internal readonly float time;
	internal float delay;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool pingPong;
	internal int legs = 1; // runs left (one way each), negative when endless
	internal bool paused;
	internal bool done;
	internal Action onComplete;
	bool onCompleteOnRepeat;
	readonly Func<Action<float>> begin;
	Action<float> apply;
	bool started;
	bool backward;
	float elapsed;

	// begin reads the start value when the tween starts and gives what sets the value for an eased ratio.
	internal LTDescr(GameObject target, float time, Func<Action<float>> begin)
	{
		id = ++lastId;
		this.target = target;
		this.time = time;
		this.begin = begin;
	}

	public int id { get; }

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType ease)
	{
		this.ease = ease;
		animationCurve = null;
		return this;
	}

	public LTDescr setEase(AnimationCurve curve)
	{
		animationCurve = curve;
		return this;
	}

	// There and back, endlessly.
	public LTDescr setLoopPingPong()
	{
		return setLoopPingPong(-1);
	}

	// There and back, that many times (endlessly when less than one).
	public LTDescr setLoopPingPong(int loops)
	{
		pingPong = true;
		legs = loops < 1 ? -1 : loops * 2;
		return this;
	}

	// From the start value again, endlessly.
	public LTDescr setLoopClamp()
	{
		pingPong = false;
		legs = -1;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	// The onComplete fires at the end of each run of a loop too.
	public LTDescr setOnCompleteOnRepeat(bool isOn)
	{
		onCompleteOnRepeat = isOn;
		return this;
	}

	// Advances the tween by dt seconds; true when it has ended (an endless loop never ends).
	internal bool Step(float dt)
	{
		elapsed += dt;
		if (!started)
		{
			if (elapsed < delay - Slack)
				return false;
			started = true;
			elapsed = Math.Max(0f, elapsed - delay);
			apply = begin();
		}
		if (time <= 0f)
		{
			Set(1f);
			return true;
		}
		while (elapsed >= time - Slack)
		{
			if (legs == 1)
			{
				Set(backward ? 0f : 1f);
				return true;
			}
			elapsed = Math.Max(0f, elapsed - time);
			if (onCompleteOnRepeat && onComplete != null)
				onComplete();
			if (legs > 1)
				legs--;
			if (pingPong)
				backward = !backward;
		}
		float ratio = elapsed / time;
		Set(backward ? 1f - ratio : ratio);
		return false;
	}

	void Set(float ratio)
	{
		apply(animationCurve != null ? animationCurve.Evaluate(ratio) : Ease(ease, ratio));
	}

	// The usual easing formulas over the ratio 0..1.
	static float Ease(LeanTweenType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeInSine:
				return 1f - (float)Math.Cos(t * Math.PI / 2);
			case LeanTweenType.easeInOutSine:
				return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
			case LeanTweenType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
			case LeanTweenType.easeInBack:
				return t * t * ((back + 1f) * t - back);
			case LeanTweenType.easeOutBack:
				return 1f - Ease(LeanTweenType.easeInBack, 1f - t);
			case LeanTweenType.easeInBounce:
				return 1f - OutBounce(1f - t);
			default:
				return t;
		}
	}

	static float OutBounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d)
			return n * t * t;
		float bump = t < 2f / d ? 1.5f : t < 2.5f / d ? 2.25f : 2.625f;
		float floor = t < 2f / d ? 0.75f : t < 2.5f / d ? 0.9375f : 0.984375f;
		t -= bump / d;
		return n * t * t + floor;
	}
}
