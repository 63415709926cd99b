/*
 * Base behaviour for popup panels. ShowUp scales the panel from zero to full size and adds it to
 * the panel manager's queue. Hide scales it back down, and EndHideAnim removes it from the queue,
 * runs the hide callbacks and deactivates it. IsShowing and IsHiding block a new show or hide
 * while either animation runs. Subclasses that override Update call base.Update so the stuck-tween
 * check and the back key keep working.
 */
using UnityEngine;

public class MyUIPanelScript : MonoBehaviour {

	#region Fields
	/// <summary>
	/// Shared by all panels and loaded from Resources on first use. If the clip is missing no sound
	/// plays, and the load is tried again on the next call.
	/// </summary>
	private static AudioClip ShowUpSound = null;
	private static AudioClip CloseSound = null;

	public bool IsHiding;
	public bool IsShowing;

	public System.Action CallAfterHide;
	public System.Action CallBeforeHide;

	private readonly float HideShowTweenDuration = 0.3f;
	private float m_hideShowTimer = 0;
	private float m_showUpDelay = 0;
	
	public bool DisableBackKey;
	
	/// <summary>
	/// One-shot callback set by HideAndCall. EndHideAnim runs and clears it before CallAfterHide.
	/// </summary>
	private EventDelegate m_ballback;
	
	#endregion
	
	/// <summary>
	/// Clears the flags and callbacks, so a panel deactivated mid-animation can be shown again and
	/// keeps no old callbacks.
	/// </summary>
	void OnDisable()
	{
		IsShowing = false;
		IsHiding = false;
		m_ballback = null;
		CallAfterHide = null;
		CallBeforeHide = null;
		m_showUpDelay = 0;
	}

	public void ShowUpWithDelay(float p_delay)
	{
		// The delay stays in use for later ShowUp calls until OnDisable resets it to 0.
		m_showUpDelay = p_delay;
		ShowUp();
	}
	
	public void ShowUp()
	{
		// A ShowUp that arrives while either animation runs is dropped, not queued; Hide below
		// does the same.
		if(IsShowing || IsHiding)
		{
			return;
		}

		m_hideShowTimer = 0;
		IsShowing = true;
		
		gameObject.SetActive(true);
		TweenScale tween = GetComponent<TweenScale>();
		tween.from = Vector3.zero;
		tween.to =Vector3.one;
		tween.duration = HideShowTweenDuration;
		tween.delay = m_showUpDelay;
		tween.ResetToBeginning();
		tween.PlayForward();
		tween.onFinished.Clear();
		tween.onFinished.Add(new EventDelegate(EndShowAnim));
		
		if(ShowUpSound == null)
		{
			ShowUpSound = (AudioClip)Resources.Load("PanelShow" ,typeof(AudioClip));
		}
		if(ShowUpSound != null)
		{
			NGUITools.PlaySound(ShowUpSound);
		}

		UIPanelsManagerScript.AddPanelToQueue(gameObject);
	}
	
	public void Hide()
	{
		if(IsHiding || IsShowing)
		{
			return;
		}

		m_hideShowTimer = 0;
		IsHiding = true;
		
		TweenScale tween = GetComponent<TweenScale>();
		tween.from = Vector3.one;
		tween.to =Vector3.zero;
		tween.duration = HideShowTweenDuration;
		tween.delay = 0;
		tween.onFinished.Clear();
		tween.onFinished.Add(new EventDelegate(EndHideAnim));
		tween.ResetToBeginning();
		tween.PlayForward();
		
		if(CloseSound == null)
		{
			CloseSound = (AudioClip)Resources.Load("PanelHide" ,typeof(AudioClip));
		}
		if(CloseSound != null)
		{
			NGUITools.PlaySound(CloseSound);
		}
		
		if(CallBeforeHide != null)
			CallBeforeHide();
	}
	
	public void HideAndCall(EventDelegate p_callBack)
	{
		m_ballback = p_callBack;
		Hide();
	}

	protected virtual void Update()
	{
		CheckStuckPanel();
		HandleBackKey();
	}

	protected void CheckStuckPanel()
	{
		// Check if is hiding and stuck
		if(IsHiding || IsShowing)
		{
			m_hideShowTimer += Time.deltaTime;
			// If a tween never reports its end, the end handler is forced after 0.6 s, twice the
			// 0.3 s duration. A show delay counts toward this too, so a 1 s delay clears IsShowing
			// before the scale-in even starts.
			if(m_hideShowTimer > (2 * HideShowTweenDuration))
			{
				m_hideShowTimer = 0;

				if(IsHiding)
				{
					EndHideAnim();
				}
				else if(IsShowing)
				{
					EndShowAnim();
				}
			}
		}
	}

	protected void HandleBackKey()
	{
		if(!DisableBackKey && gameObject.activeSelf && Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
	}
	
	public void EndHideAnim()
	{
		UIPanelsManagerScript.RemovePanelFromQueue(gameObject);
		
		IsHiding = false;
		
		if(m_ballback != null)
		{
			// Runs before CallAfterHide and is cleared so it cannot run on a later hide.
			m_ballback.Execute();
			m_ballback = null;
		}
		if(CallAfterHide != null)
		{
			CallAfterHide();
		}
		
		// Deactivating fires OnDisable, which clears CallAfterHide and CallBeforeHide after they
		// have run.
		gameObject.SetActive(false);
	}
	
	public void EndShowAnim()
	{
		IsShowing = false;
	}

}
