using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the panels MyUIPanelScript registers while they are shown.
/// </summary>
public static class UIPanelsManagerScript
{
	private static List<GameObject> m_panels = new List<GameObject>();

	/// <summary>
	/// True while a registered panel is still active; destroyed or deactivated ones don't count.
	/// </summary>
	public static bool IsAnyPanelVisible
	{
		get
		{
			foreach(GameObject panel in m_panels)
			{
				if(panel != null && panel.activeInHierarchy)
				{
					return true;
				}
			}
			return false;
		}
	}

	public static void AddPanelToQueue(GameObject p_panel)
	{
		if(!m_panels.Contains(p_panel))
		{
			m_panels.Add(p_panel);
		}
	}

	public static void RemovePanelFromQueue(GameObject p_panel)
	{
		m_panels.Remove(p_panel);
	}

	/// <summary>
	/// Hides every registered panel still active (an inactive one would be left flagged hiding).
	/// </summary>
	public static void HideAllPanels()
	{
		foreach(GameObject panel in m_panels.ToArray())
		{
			if(panel != null && panel.activeInHierarchy)
			{
				panel.GetComponent<MyUIPanelScript>().Hide();
			}
		}
	}

	public static void ClearStack()
	{
		m_panels.Clear();
	}
}
