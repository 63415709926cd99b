// Stand-in for the NGUI tweens (UITweener, TweenPosition, TweenScale, TweenAlpha) and EventDelegate.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback m_callback;

	public EventDelegate(Callback p_callback)
	{
		m_callback = p_callback;
	}

	public void Execute()
	{
		m_callback();
	}
}

/// <summary>
/// Plays once while enabled: after `delay`, goes from `from` to `to` over `duration` of game time,
/// then disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float m_time;

	public void PlayForward()
	{
		enabled = true;
	}

	public void ResetToBeginning()
	{
		m_time = 0f;
		Sample(0f);
	}

	protected void Update()
	{
		m_time += Time.deltaTime;
		if (m_time < delay)
			return;
		float l_factor = duration > 0f ? Mathf.Min(1f, (m_time - delay) / duration) : 1f;
		Sample(l_factor);
		if (l_factor < 1f)
			return;
		enabled = false;
		foreach (EventDelegate l_delegate in new List<EventDelegate>(onFinished))
			l_delegate.Execute();
	}

	protected abstract void Sample(float p_factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float p_factor)
	{
		transform.localPosition = from + (to - from) * p_factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float p_factor)
	{
		transform.localScale = from + (to - from) * p_factor;
	}
}

/// <summary>Sets the alpha of the UIWidget on its object, if any; `value` keeps it either way.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float value = 1f;

	protected override void Sample(float p_factor)
	{
		value = from + (to - from) * p_factor;
		UIWidget l_widget = GetComponent<UIWidget>();
		if (l_widget != null)
			l_widget.alpha = value;
	}
}
