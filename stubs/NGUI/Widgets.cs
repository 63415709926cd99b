// Stand-in for the NGUI widgets, camera and helpers the game uses.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	public void MakePixelPerfect()
	{
	}
}

public class UITexture : UIWidget
{
	public Texture2D mainTexture;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UICamera : MonoBehaviour
{
	/// <summary>The object under the pointer; the host or a test sets it.</summary>
	public static GameObject hoveredObject;
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin, with the parent's layer.</summary>
	public static GameObject AddChild(GameObject p_parent, GameObject p_prefab)
	{
		GameObject l_child = (GameObject)Object.Instantiate(p_prefab);
		l_child.transform.parent = p_parent.transform;
		l_child.transform.localPosition = Vector3.zero;
		l_child.transform.localScale = Vector3.one;
		l_child.layer = p_parent.layer;
		return l_child;
	}

	/// <summary>No audio here: nothing plays.</summary>
	public static void PlaySound(AudioClip p_clip)
	{
	}
}

public static class NGUIMath
{
	/// <summary>Bounds of the world positions of the active widgets under the transform.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform p_transform)
	{
		Bounds l_bounds = new Bounds(p_transform.position, Vector3.zero);
		bool l_found = false;
		Encapsulate(p_transform, ref l_bounds, ref l_found);
		return l_bounds;
	}

	static void Encapsulate(Transform p_transform, ref Bounds p_bounds, ref bool p_found)
	{
		if (!p_transform.gameObject.activeInHierarchy)
			return;
		if (p_transform.GetComponent<UIWidget>() != null)
		{
			if (p_found)
				p_bounds.Encapsulate(p_transform.position);
			else
				p_bounds = new Bounds(p_transform.position, Vector3.zero);
			p_found = true;
		}
		for (int i = 0; i < p_transform.childCount; i++)
			Encapsulate(p_transform.GetChild(i), ref p_bounds, ref p_found);
	}
}
