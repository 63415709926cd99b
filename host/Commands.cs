/*
 * Turns one typed line into an action on the running game and returns a short report. Run splits
 * the line on spaces and dispatches on the first word, either to Press, Tap, Drag or ScreenText,
 * or to Player calls. Press and Tap both resolve their target through Find. Most commands set
 * input and then advance one or more Player.Frame calls, so each report shows the state after
 * those frames. An exception thrown inside a command comes back as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's commands. Run takes one typed line and returns what it did; the other methods throw
/// when something is missing, for the tests.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Printed by Program at start and appended to the unknown-command and missing-argument
	/// replies, so it should list the same words as the switch in Run.
	/// </summary>
	public const string Usage = "Commands: wait <seconds> | press <name or path> <Method> [int] | tap <name or path> | drag <fromY> <toY> | mouse <x> <y> down|up | escape | load <scene> | screen | quit";

	public static string Run(string p_line)
	{
		// Empty entries are dropped, so "wait   2" parses like "wait 2"; only spaces separate
		// words, not tabs.
		string[] l_words = p_line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank line, or one whose first word starts with '#', yields an empty string, which
		// Program does not print.
		if (l_words.Length == 0 || l_words[0].StartsWith("#"))
			return "";
		// A missing word surfaces as IndexOutOfRangeException from l_words[n]. For example, "press
		// Foo" reads l_words[2] and lands in the missing-argument reply below.
		try
		{
			switch (l_words[0])
			{
				case "wait":
					// The reply echoes the word as typed, not the parsed float.
					Player.Run(Number(l_words[1]));
					return "waited " + l_words[1] + " s, scene " + Player.CurrentScene;
				case "press":
					// The optional fourth word must parse as an int, or the general error reply is
					// returned; words after the fourth are ignored.
					return Press(l_words[1], l_words[2], l_words.Length > 3 ? int.Parse(l_words[3]) : null);
				case "tap":
					return Tap(l_words[1]);
				case "drag":
					return Drag(Number(l_words[1]), Number(l_words[2]));
				case "mouse":
					// Only the exact word "down" presses. Anything else, including "Down" or a
					// missing word, counts as up, except that a missing word throws first.
					Player.SetMouse(new Vector3(Number(l_words[1]), Number(l_words[2]), 0), l_words[3] == "down");
					Player.Frame();
					return "mouse " + l_words[3] + " at " + l_words[1] + " " + l_words[2];
				case "escape":
					Player.PressKey(KeyCode.Escape);
					Player.Frame();
					return "escape pressed, scene " + Player.CurrentScene;
				case "load":
					// The reply reports Player.CurrentScene after the call rather than the name
					// typed.
					Player.LoadScene(l_words[1]);
					return "loaded " + Player.CurrentScene;
				case "screen":
					return ScreenText();
				case "quit":
					Application.Quit();
					return "quit";
			}
			// Reached only when no case matched, since every case returns.
			return "unknown command. " + Usage;
		}
		catch (IndexOutOfRangeException)
		{
			// The usage text follows so the user sees the expected arguments.
			return "missing argument. " + Usage;
		}
		catch (Exception e)
		{
			// Only the first stack-trace line is kept so that the reply stays short.
			return "error: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace.Split('\n')[0];
		}
	}

	static float Number(string p_text)
	{
		// Invariant culture makes "0.5" parse the same on any machine locale. Bad text throws
		// FormatException, which Run reports.
		return float.Parse(p_text, CultureInfo.InvariantCulture);
	}

	/// <summary>The active object of that name or "Parent/Child" path.</summary>
	public static GameObject Find(string p_path)
	{
		GameObject l_object = GameObject.Find(p_path);
		// A null result is turned into an exception here, so Press and Tap fail with the path in
		// the message rather than with a later null reference.
		if (l_object == null)
			throw new InvalidOperationException("no active object " + p_path);
		return l_object;
	}

	/// <summary>
	/// As an NGUI button binding: calls the public method (taking the int when one is given) on a
	/// component of the object, else of its parents, else of any active object; then one frame.
	/// </summary>
	public static string Press(string p_path, string p_method, int? p_arg = null)
	{
		GameObject l_object = Find(p_path);
		UIButton l_button = l_object.GetComponent<UIButton>();
		// A disabled UIButton stops the press before any method is looked up, and no frame passes.
		if (l_button != null && !l_button.isEnabled)
			return "button " + p_path + " is disabled";
		// Candidates yields lazily, so the search stops at the first component that has the
		// method. The object's own components come before its parents', and those come before any
		// other active object's.
		foreach (Component l_component in Candidates(l_object))
		{
			// The signature must match exactly: with an argument only a single-int overload
			// matches, and without one only a parameterless method does. So "press X Foo 3" will
			// not call Foo().
			MethodInfo l_method = l_component.GetType().GetMethod(p_method, BindingFlags.Public | BindingFlags.Instance, null,
				p_arg.HasValue ? new Type[] { typeof(int) } : Type.EmptyTypes, null);
			if (l_method == null)
				continue;
			// DoNotWrapExceptions lets an exception from the called method reach Run's catch as
			// itself instead of as a TargetInvocationException, so the reply names the real error.
			l_method.Invoke(l_component, BindingFlags.DoNotWrapExceptions, null, p_arg.HasValue ? new object[] { p_arg.Value } : null, null);
			Player.Frame();
			// A null p_arg prints as nothing, giving "Foo()"; an argument of 3 gives "Foo(3)".
			return "pressed " + p_path + ": " + l_component.GetType().Name + "." + p_method + "(" + p_arg + "), scene " + Player.CurrentScene;
		}
		throw new InvalidOperationException("no method " + p_method + " for " + p_path);
	}

	static IEnumerable<Component> Candidates(GameObject p_object)
	{
		// Walks from the object up through each parent to the root, then over every active object
		// in Player.Objects.
		for (Transform l_transform = p_object.transform; l_transform != null; l_transform = l_transform.parent)
			foreach (Component l_component in l_transform.gameObject.GetComponents<Component>())
				yield return l_component;
		foreach (GameObject l_other in Player.Objects)
			if (l_other.activeInHierarchy)
				foreach (Component l_component in l_other.GetComponents<Component>())
					yield return l_component;
	}

	/// <summary>OnMouseDown on the object, then one frame.</summary>
	public static string Tap(string p_path)
	{
		Player.Tap(Find(p_path));
		Player.Frame();
		return "tapped " + p_path;
	}

	/// <summary>
	/// A finger put down at screen height p_fromY and moved to p_toY over five frames, off the
	/// NGUI layer (the map scrolls).
	/// </summary>
	public static string Drag(float p_fromY, float p_toY)
	{
		// Points NGUI's hover at the main camera's object so the touch does not count as over a
		// widget. This needs a MainCamera-tagged object; without one the null reference is
		// reported by Run.
		UICamera.hoveredObject = Camera.main.gameObject;
		// The finger stays at the horizontal centre; only y changes.
		float l_x = Screen.width / 2f;
		Player.SetTouch(new Vector2(l_x, p_fromY), TouchPhase.Began);
		Player.Frame();
		// Dragging from 100 to 600 moves through 200, 300, 400, 500 and 600. The last Moved
		// already reaches p_toY, and Ended repeats that point, for seven frames in all.
		for (int i = 1; i <= 5; i++)
		{
			Player.SetTouch(new Vector2(l_x, p_fromY + (p_toY - p_fromY) * i / 5f), TouchPhase.Moved);
			Player.Frame();
		}
		Player.SetTouch(new Vector2(l_x, p_toY), TouchPhase.Ended);
		Player.Frame();
		// Up to two decimals with invariant formatting, such as "3.5" or "12".
		return "dragged, camera y " + Camera.main.transform.position.y.ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>The active objects as an indented tree, with texts, sprites and the board's state.</summary>
	public static string ScreenText()
	{
		StringBuilder l_text = new StringBuilder("scene " + Player.CurrentScene + "\n");
		// Only root objects start a walk; Print recurses into children.
		foreach (GameObject l_object in Player.Objects)
			if (l_object.transform.parent == null)
				Print(l_object, "", l_text);
		// Drops the newline after the last object.
		return l_text.ToString().TrimEnd();
	}

	static void Print(GameObject p_object, string p_indent, StringBuilder p_text)
	{
		// Returning here skips the whole subtree. The "SubNode" tag keeps each node's inner
		// picture and its children out of the dump.
		if (!p_object.activeSelf || p_object.tag == "SubNode")
			return;
		p_text.Append(p_indent).Append(p_object.name);
		UILabel l_label = p_object.GetComponent<UILabel>();
		if (l_label != null)
			p_text.Append(" \"").Append(l_label.text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
		UISprite l_sprite = p_object.GetComponent<UISprite>();
		if (l_sprite != null)
			p_text.Append(" [").Append(l_sprite.spriteName).Append(']');
		SpriteRenderer l_renderer = p_object.GetComponent<SpriteRenderer>();
		if (l_renderer != null && l_renderer.sprite != null)
			p_text.Append(" <").Append(l_renderer.sprite.name).Append('>');
		UIButton l_button = p_object.GetComponent<UIButton>();
		if (l_button != null && !l_button.isEnabled)
			p_text.Append(" (disabled)");
		NodeScript l_node = p_object.GetComponent<NodeScript>();
		if (l_node != null)
			p_text.Append(" node ").Append(l_node.m_type).Append(l_node.IsEmpty ? " empty" : " blob " + l_node.CurrentBlobLinkedToNode.GetComponent<BlobScript>().m_level);
		LevelEditorLinkScript l_link = p_object.GetComponent<LevelEditorLinkScript>();
		if (l_link != null)
			p_text.Append(" link ").Append(string.Join(" ", l_link.Nodes));
		BlobScript l_blob = p_object.GetComponent<BlobScript>();
		if (l_blob != null)
			p_text.Append(" level ").Append(l_blob.m_level);
		GameManagerScript l_game = p_object.GetComponent<GameManagerScript>();
		if (l_game != null)
			p_text.Append(" state ").Append(l_game.CurrentState).Append(" score ").Append(l_game.TotalScore);
		p_text.Append('\n');
		// Each level of depth adds two spaces of indent.
		foreach (Transform l_child in p_object.transform)
			Print(l_child.gameObject, p_indent + "  ", p_text);
	}
}
