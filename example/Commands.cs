using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AdNetworkStandIn;
using UnityEngine;

/// <summary>
/// The typed commands: each stands for what the player does with the device (a tap on an inspector-bound button,
/// a touch, a swipe, the back key, leaving the app, waiting), or what the device's network does (an ad ready or not).
/// No game rule here.
/// </summary>
public static class Commands
{
	const float AfterInput = 1f;
	const float SwipeDistance = 120f;

	/// <summary>The app is in the background (left with pause, or a tapped link opened the browser): it runs no frames
	/// and takes no touch until resume.</summary>
	static bool away;

	public static void Reset() { away = false; }

	public const string Help =
		"click Type.Method [arg] | stage N | tap Name | press Name | release Name | drag Name dx dy | swipe up|down|left|right | " +
		"hold S | back | pause | resume | wait N | ads off|on | screen | quit";

	/// <summary>Runs one command; returns null, or an error message (nothing run).</summary>
	public static string Execute(string line)
	{
		string[] p = (line ?? "").Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0 || p[0].StartsWith("#")) return null;
		string cmd = p[0].ToLowerInvariant();
		if (away && cmd != "resume" && cmd != "screen" && cmd != "quit" && cmd != "help")
			return "the app is in the background: resume first";
		try
		{
			switch (cmd)
			{
				case "click": return p.Length >= 2 ? Click(p[1], p.Skip(2).ToArray()) : "usage: click Type.Method [arg]";
				case "stage": return p.Length == 2 ? Stage(p[1]) : "usage: stage N";
				case "press": return p.Length == 2 ? Touch(p[1], go => UICamera.Press(go, true)) : "usage: press Name";
				case "tap": return p.Length == 2 ? Touch(p[1], go => UICamera.Click(go)) : "usage: tap Name";
				case "release": return p.Length == 2 ? Touch(p[1], go => { UICamera.DragEnd(go); UICamera.Press(go, false); }) : "usage: release Name";
				case "drag":
					if (p.Length != 4) return "usage: drag Name dx dy";
					Vector2 d = new Vector2(ParseFloat(p[2]), ParseFloat(p[3]));
					return Touch(p[1], go => UICamera.Drag(go, d));
				case "swipe": return p.Length == 2 ? Swipe(p[1]) : "usage: swipe up|down|left|right";
				case "hold": return p.Length == 2 ? Hold(ParseFloat(p[1])) : "usage: hold S";
				case "back": Host.PressKey(KeyCode.Escape); Host.RunSeconds(AfterInput); return null;
				case "pause": Leave(); return null;
				case "resume": away = false; Host.SetApplicationPause(false); Host.RunSeconds(AfterInput); return null;
				case "wait": if (p.Length != 2) return "usage: wait N"; Host.RunSeconds(ParseFloat(p[1])); return null;
				case "ads":
					// The ad network has no ad ready (one loaded before waits, no load fills), or has ads again.
					if (p.Length != 2 || (p[1] != "off" && p[1] != "on")) return "usage: ads off|on";
					AdNetwork.Fill = p[1] == "on";
					return null;
				case "screen": case "quit": return null;
				case "help": return Help;
				default: return "unknown command '" + p[0] + "'; commands: " + Help;
			}
		}
		catch (FormatException e) { return e.Message; }
		catch (InvalidCastException e) { return e.Message; }
	}

	static float ParseFloat(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

	/// <summary>Active objects of the loaded scenes, in creation order.</summary>
	static IEnumerable<GameObject> Active()
	{
		return Host.AllObjects.Where(go => go != null && go.activeInHierarchy).ToList();
	}

	static Type FindType(string name)
	{
		foreach (Assembly a in new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly, typeof(UIWidget).Assembly })
			foreach (Type t in a.GetTypes())
				if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
		return null;
	}

	/// <summary>The method an inspector binding names (an OnClick… handler) or a gesture names (the stage pages' OnSwipe),
	/// on the first active object carrying that component; one of several buttons alike is named by its object instead
	/// (click IMAGE_LONGTOUCH.OnClick_TutorialButton). No other method is called.</summary>
	static string Click(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		if (dot <= 0) return "usage: click Type.Method [arg]";
		string owner = target.Substring(0, dot);
		Type type = FindType(owner);
		GameObject named = type == null ? Active().FirstOrDefault(go => go.name == owner) : null;
		if (type == null && named == null) return "no component type or object " + owner;
		string methodName = target.Substring(dot + 1);
		if (!methodName.StartsWith("OnClick") && !(type == typeof(UI_StageSelect) && methodName == "OnSwipe"))
			return "no handler " + target + " (click reaches a button's OnClick… handler or the stage pages' UI_StageSelect.OnSwipe)";
		Component c = named != null
			? named.GetComponents<MonoBehaviour>().FirstOrDefault(x => x.enabled && x.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(mi => mi.Name == methodName))
			: Active().Select(go => go.GetComponent(type)).FirstOrDefault(x => x != null && (!(x is Behaviour b) || b.enabled));
		if (c == null) return "no active " + owner;
		MethodInfo m = null;
		for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
		if (m == null) return "no method " + type.Name + "." + methodName + " taking " + args.Length + " argument(s)";
		object[] values = m.GetParameters().Select((pi, i) => Convert(args[i], pi.ParameterType)).ToArray();
		if (Invoke(c, m, values)) Host.RunSeconds(AfterInput);
		return null;
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(bool)) return bool.Parse(s);
		if (t == typeof(Vector2))
		{
			// A gesture's delta, "x,y" (e.g. a swipe on the stage pages: click UI_StageSelect.OnSwipe -200,0)
			string[] xy = s.Split(',');
			if (xy.Length != 2) throw new FormatException("a Vector2 is written x,y");
			return new Vector2(ParseFloat(xy[0]), ParseFloat(xy[1]));
		}
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>A button's handler runs inside NGUI's event dispatch: an exception is logged and the frame goes on.
	/// A handler that opened a link sends the device to the browser (false: the app is left).</summary>
	static bool Invoke(object target, MethodInfo m, object[] args)
	{
		int urls = Host.OpenedUrls.Count;
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		if (Host.OpenedUrls.Count == urls) return true;
		Leave();
		return false;
	}

	static void Leave()
	{
		away = true;
		Host.SetApplicationPause(true);
	}

	/// <summary>The stage button whose number label reads N, on the open stage select; its binding is OnClick_Button.</summary>
	static string Stage(string number)
	{
		foreach (GameObject go in Active())
		{
			StageButton b = go.GetComponent<StageButton>();
			if (b == null || !b.enabled) continue;
			UILabel label = go.GetComponentsInChildren<UILabel>(false).FirstOrDefault(l => l.text == number);
			if (label == null) continue;
			// NGUI's touch only reaches a button through an enabled collider.
			Collider2D collider = go.GetComponent<Collider2D>();
			if (collider != null && !collider.enabled) { Host.RunSeconds(AfterInput); return null; }
			MethodInfo m = typeof(StageButton).GetMethod("OnClick_Button", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (Invoke(b, m, new object[0])) Host.RunSeconds(AfterInput);
			return null;
		}
		return "no stage button " + number + " on screen";
	}

	/// <summary>An active object by name, else the first active object carrying a component type of that name.</summary>
	static GameObject FindObject(string name)
	{
		List<GameObject> active = Active().ToList();
		GameObject go = active.FirstOrDefault(x => x.name == name);
		if (go != null) return go;
		Type t = FindType(name);
		return t == null ? null : active.FirstOrDefault(x => x.GetComponent(t) != null);
	}

	static string Touch(string name, Action<GameObject> touch)
	{
		GameObject go = FindObject(name);
		if (go == null) return "no active object " + name;
		touch(go);
		Host.RunSeconds(AfterInput);
		return null;
	}

	static GameObject Board() { return FindObject(nameof(PuzzleInput)); }

	static string Swipe(string dir)
	{
		Vector2 d;
		switch (dir.ToLowerInvariant())
		{
			case "up": d = new Vector2(0f, SwipeDistance); break;
			case "down": d = new Vector2(0f, -SwipeDistance); break;
			case "left": d = new Vector2(-SwipeDistance, 0f); break;
			case "right": d = new Vector2(SwipeDistance, 0f); break;
			default: return "usage: swipe up|down|left|right";
		}
		GameObject board = Board();
		if (board == null) return "no board on screen";
		UICamera.Press(board, true);
		Host.Step();
		UICamera.Drag(board, d);
		Host.Step();
		UICamera.DragEnd(board);
		UICamera.Press(board, false);
		Host.RunSeconds(AfterInput);
		return null;
	}

	static string Hold(float seconds)
	{
		GameObject board = Board();
		if (board == null) return "no board on screen";
		UICamera.Press(board, true);
		Host.RunSeconds(seconds);
		UICamera.Press(board, false);
		Host.RunSeconds(AfterInput);
		return null;
	}
}
