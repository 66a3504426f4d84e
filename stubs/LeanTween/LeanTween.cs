// Stand-in for the LeanTween plug-in: the static calls that start, cancel, pause and resume tweens. As the plug-in
// does, a hidden object kept across scene loads runs every tween in its Update, by Time.deltaTime.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;

	// Positions: a RectTransform's anchoredPosition, a GameObject's position (move) or localPosition (moveLocal).
	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		return Add(go, time, () =>
		{
			Vector3 from = go.transform.position;
			return k => go.transform.position = from + (to - from) * k;
		});
	}

	public static LTDescr move(RectTransform rect, Vector3 to, float time)
	{
		return Add(rect.gameObject, time, () =>
		{
			Vector2 from = rect.anchoredPosition;
			Vector2 change = (Vector2)to - from;
			return k => rect.anchoredPosition = from + change * k;
		});
	}

	public static LTDescr moveX(RectTransform rect, float to, float time)
	{
		return Add(rect.gameObject, time, () =>
		{
			float from = rect.anchoredPosition.x;
			return k => rect.anchoredPosition = new Vector2(Mathf.LerpUnclamped(from, to, k), rect.anchoredPosition.y);
		});
	}

	public static LTDescr moveY(RectTransform rect, float to, float time)
	{
		return Add(rect.gameObject, time, () =>
		{
			float from = rect.anchoredPosition.y;
			return k => rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, Mathf.LerpUnclamped(from, to, k));
		});
	}

	public static LTDescr moveLocalX(GameObject go, float to, float time)
	{
		return Add(go, time, () =>
		{
			float from = go.transform.localPosition.x;
			return k =>
			{
				Vector3 position = go.transform.localPosition;
				position.x = Mathf.LerpUnclamped(from, to, k);
				go.transform.localPosition = position;
			};
		});
	}

	public static LTDescr moveLocalY(GameObject go, float to, float time)
	{
		return Add(go, time, () =>
		{
			float from = go.transform.localPosition.y;
			return k =>
			{
				Vector3 position = go.transform.localPosition;
				position.y = Mathf.LerpUnclamped(from, to, k);
				go.transform.localPosition = position;
			};
		});
	}

	// Scale and rotation: localScale, and the z angle of localRotation (taken the short way round).
	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		return Add(go, time, () =>
		{
			Vector3 from = go.transform.localScale;
			return k => go.transform.localScale = from + (to - from) * k;
		});
	}

	public static LTDescr scale(RectTransform rect, Vector3 to, float time)
	{
		return scale(rect.gameObject, to, time);
	}

	public static LTDescr rotateZ(GameObject go, float to, float time)
	{
		return Add(go, time, () =>
		{
			Vector3 angles = go.transform.localRotation.eulerAngles;
			float from = angles.z - 360f * (float)Math.Round((angles.z - to) / 360f);
			return k => go.transform.localRotation = Quaternion.Euler(angles.x, angles.y, Mathf.LerpUnclamped(from, to, k));
		});
	}

	// Colours: a SpriteRenderer's alpha, a UI Graphic's (Image's) alpha or colour, a Text's alpha or colour.
	public static LTDescr alpha(GameObject go, float to, float time)
	{
		return Tint<SpriteRenderer>(go, time, s => s.color, (s, c) => s.color = c, null, to);
	}

	public static LTDescr alpha(RectTransform rect, float to, float time)
	{
		return Tint<Graphic>(rect.gameObject, time, g => g.color, (g, c) => g.color = c, null, to);
	}

	public static LTDescr textAlpha(RectTransform rect, float to, float time)
	{
		return Tint<Text>(rect.gameObject, time, t => t.color, (t, c) => t.color = c, null, to);
	}

	public static LTDescr alphaText(RectTransform rect, float to, float time)
	{
		return textAlpha(rect, to, time);
	}

	public static LTDescr color(RectTransform rect, Color to, float time)
	{
		return Tint<Graphic>(rect.gameObject, time, g => g.color, (g, c) => g.color = c, to, 0f);
	}

	public static LTDescr colorText(RectTransform rect, Color to, float time)
	{
		return Tint<Text>(rect.gameObject, time, t => t.color, (t, c) => t.color = c, to, 0f);
	}

	// A number from one value to another, handed to the callback on every step.
	public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
	{
		return Add(go, time, () => k => callback(Mathf.LerpUnclamped(from, to, k)));
	}

	// A tween of that length that changes nothing: the callback is its onComplete.
	public static LTDescr delayedCall(float delay, Action callback)
	{
		return delayedCall(Runner().gameObject, delay, callback);
	}

	public static LTDescr delayedCall(GameObject go, float delay, Action callback)
	{
		return Add(go, delay, () => k => { }).setOnComplete(callback);
	}

	// Cancelling drops the tweens; only cancel(id, true) and cancelAll(true) call their onComplete.
	public static void cancel(GameObject go)
	{
		foreach (LTDescr tween in Live().Where(t => ReferenceEquals(t.target, go)).ToList())
			Drop(tween);
	}

	public static void cancel(int id)
	{
		cancel(id, false);
	}

	public static void cancel(int id, bool callOnComplete)
	{
		LTDescr tween = Live().FirstOrDefault(t => t.id == id);
		if (tween == null)
			return;
		Drop(tween);
		if (callOnComplete && tween.onComplete != null)
			tween.onComplete();
	}

	public static void cancelAll(bool callComplete)
	{
		List<LTDescr> all = Live().ToList();
		all.ForEach(Drop);
		if (callComplete)
			foreach (LTDescr tween in all.Where(t => t.onComplete != null))
				tween.onComplete();
	}

	public static void pause(GameObject go)
	{
		foreach (LTDescr tween in Live().Where(t => ReferenceEquals(t.target, go)))
			tween.paused = true;
	}

	public static void resume(GameObject go)
	{
		foreach (LTDescr tween in Live().Where(t => ReferenceEquals(t.target, go)))
			tween.paused = false;
	}

	// One step of every tween that was running when the frame's step began. A tween whose object was destroyed is
	// dropped; an exception in a tween's callbacks is logged and drops that tween alone.
	internal static void Update()
	{
		float dt = Time.deltaTime;
		foreach (LTDescr tween in Live().ToList())
		{
			if (tween.done)
				continue;
			if (!tween.target)
				Drop(tween);
			else if (!tween.paused)
				Advance(tween, dt);
		}
	}

	static void Advance(LTDescr tween, float dt)
	{
		try
		{
			if (!tween.Step(dt) || tween.done)
				return;
			Drop(tween);
			if (tween.onComplete != null)
				tween.onComplete();
		}
		catch (Exception e)
		{
			Drop(tween);
			Engine.Report(e);
		}
	}

	static LTDescr Tint<T>(GameObject go, float time, Func<T, Color> get, Action<T, Color> set, Color? to, float alpha) where T : Component
	{
		return Add(go, time, () =>
		{
			T part = go.GetComponent<T>();
			if (part == null)
				return k => { };
			Color from = get(part);
			if (to.HasValue)
				return k => set(part, from + (to.Value - from) * k);
			return k =>
			{
				Color c = get(part);
				c.a = Mathf.LerpUnclamped(from.a, alpha, k);
				set(part, c);
			};
		});
	}

	static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
	{
		Runner();
		var tween = new LTDescr(target, time, begin);
		// There is no cap on live tweens in this stub, unlike LeanTween, which keeps a fixed pool
		// (400 by default) and logs an error when it runs out.
		tweens.Add(tween);
		return tween;
	}

	static void Drop(LTDescr tween)
	{
		tween.done = true;
		tweens.Remove(tween);
	}

	// The tweens, forgotten when the hidden object is gone (all objects destroyed, as at a fresh start).
	static List<LTDescr> Live()
	{
		if (!runner)
			tweens.Clear();
		return tweens;
	}

	static LeanTweenRunner Runner()
	{
		if (!runner)
		{
			tweens.Clear();
			var go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		return runner;
	}
}

// The hidden object's behaviour: advances the tweens once a frame.
sealed class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Update();
	}
}
