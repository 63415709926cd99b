/*
 * Shows a warning popup and keeps an action that ContinueClick runs. The panel does not hide
 * itself, and a click before any setup does nothing.
 */
using UnityEngine;

public class LoseLifeWarningPanelScript : MyUIPanelScript {

	private System.Action m_continueTargetMethod;

	// Use this for initialization
	void Start () {
	
	}

	public void SetupAndShow(System.Action p_continueMethodToCall)
	{
		m_continueTargetMethod = p_continueMethodToCall;
		ShowUp();
	}

	public void ContinueClick()
	{
		if(m_continueTargetMethod != null)
		{
			m_continueTargetMethod();
		}
	}
}
