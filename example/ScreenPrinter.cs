using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// What the screen shows, as text: the scene, the open popups, the visible labels and sprites (grouped by object
/// name, in creation order), and in Game the danger warning, the board with the tutorial's finger hint and the enemy
/// grid. Errors logged since the last print follow.
/// </summary>
public static class ScreenPrinter
{
	static readonly string[] HelperObjects = { "[DOTween]", "UnityPurchasing (stand-in)", "AdNetwork (stand-in)" };
	const int MaxErrors = 5;
	static int logRead;

	/// <summary>Errors before this log position are not shown again.</summary>
	public static void MarkLogRead(int position) { logRead = position; }

	public static string Print()
	{
		StringBuilder sb = new StringBuilder();
		List<GameObject> shown = Host.AllObjects.Where(go => go != null && go.activeInHierarchy && !IsHelper(go)).ToList();

		sb.Append("== scene: ").Append(Host.ActiveSceneName)
			.Append("  t=").Append(Time.time.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');

		// Popup windows: PopupBase ones, and the reward popup, which is a plain script named like them.
		List<string> popups = shown.Select(go => (Component)go.GetComponent<PopupBase>() ?? go.GetComponent<Popup_AdsReward>())
			.Where(p => p != null).Select(p => p.GetType().Name).ToList();
		sb.Append("popups: ").Append(popups.Count == 0 ? "-" : string.Join(", ", popups)).Append('\n');

		List<string> panels = shown.Select(go => go.GetComponent<UIPanel>()).Where(p => p != null && p.enabled && p.finalAlpha > 0.001f)
			.Select(p => p.gameObject.name).ToList();
		sb.Append("panels: ").Append(panels.Count == 0 ? "-" : string.Join(", ", panels)).Append('\n');

		Grouped(sb, "labels", shown.SelectMany(go => go.GetComponents<UILabel>())
			.Where(l => l.enabled && l.isVisible && !string.IsNullOrWhiteSpace(l.text))
			.Select(l => new KeyValuePair<string, string>(l.gameObject.name, OneLine(l.text))));
		Grouped(sb, "sprites", shown.SelectMany(go => go.GetComponents<UISprite>())
			.Where(s => s.enabled && s.isVisible && !string.IsNullOrWhiteSpace(s.spriteName))
			.Select(s => new KeyValuePair<string, string>(s.gameObject.name, s.spriteName)));

		StageButtons(sb, shown);

		if (Host.ActiveSceneName == "Game")
		{
			// The warning is a blank full-screen sprite that pulses while it is up.
			if (shown.Any(go => go.GetComponent<Danger>() != null)) sb.Append("danger: warning\n");
			Board(sb);
			Finger(sb, shown);
			Enemies(sb);
		}

		IReadOnlyList<string> log = Host.Log;
		if (logRead > log.Count) logRead = 0;
		List<string> errors = new List<string>();
		for (int i = logRead; i < log.Count; i++)
			if (log[i].StartsWith("[Exception]") || log[i].StartsWith("[Error]")) errors.Add(log[i]);
		logRead = log.Count;
		foreach (string e in errors.Take(MaxErrors)) sb.Append("! ").Append(FirstLine(e)).Append('\n');
		if (errors.Count > MaxErrors) sb.Append("! (").Append(errors.Count - MaxErrors).Append(" more)\n");
		return sb.ToString();
	}

	static bool IsHelper(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (Array.IndexOf(HelperObjects, t.gameObject.name) >= 0) return true;
		return false;
	}

	/// <summary>"name: a | b | c", one line an object name, in order of first appearance.</summary>
	static void Grouped(StringBuilder sb, string title, IEnumerable<KeyValuePair<string, string>> items)
	{
		List<string> order = new List<string>();
		Dictionary<string, List<string>> byName = new Dictionary<string, List<string>>();
		foreach (KeyValuePair<string, string> kv in items)
		{
			if (!byName.TryGetValue(kv.Key, out List<string> list)) { byName[kv.Key] = list = new List<string>(); order.Add(kv.Key); }
			list.Add(kv.Value);
		}
		sb.Append(title).Append(':').Append(order.Count == 0 ? " -" : "").Append('\n');
		foreach (string name in order)
		{
			List<string> values = byName[name];
			IEnumerable<string> compact = values.GroupBy(v => v).Select(g => g.Count() > 1 && values.Count > 3 ? g.Key + " x" + g.Count() : string.Join(" | ", g));
			sb.Append("  ").Append(name).Append(": ").Append(string.Join(" | ", compact)).Append('\n');
		}
	}

	/// <summary>Stage select, one entry a button of the page on screen (its page's centre within the window), in order: its
	/// number, then what shows on it (its check or star mark, its state icon) and "locked" when it takes no touch.</summary>
	static void StageButtons(StringBuilder sb, List<GameObject> shown)
	{
		List<string> items = new List<string>();
		foreach (GameObject go in shown)
		{
			if (go.GetComponent<StageButton>() == null) continue;
			Transform page = go.transform.parent, select = page;
			while (select != null && select.GetComponent<UI_StageSelect>() == null) select = select.parent;
			if (select != null && Math.Abs(select.InverseTransformPoint(page.position).x) >= Utility.WindowSize.x / 2f) continue;
			List<string> parts = go.GetComponentsInChildren<UILabel>(false).Where(l => l.enabled && l.isVisible)
				.Select(l => OneLine(l.text)).ToList();
			foreach (UISprite s in go.GetComponentsInChildren<UISprite>(false))
			{
				if (!s.enabled || !s.isVisible) continue;
				if (s.gameObject.name == "check" || s.gameObject.name == "star") parts.Add(s.gameObject.name);
				else if (s.gameObject != go && !string.IsNullOrEmpty(s.spriteName)) parts.Add(s.spriteName);
			}
			if (parts.Count == 0) continue;   // faded out (behind a popup)
			Collider2D c = go.GetComponent<Collider2D>();
			if (c != null && !c.enabled) parts.Add("locked");
			items.Add(string.Join(" ", parts));
		}
		if (items.Count > 0) sb.Append("stages: ").Append(string.Join(" | ", items)).Append('\n');
	}

	static void Board(StringBuilder sb)
	{
		TileManager tm = SceneSingleton<TileManager>.Instance;
		if (tm == null || tm.tileDict.Count == 0) return;
		sb.Append("board:\n");
		for (int y = tm.TILE_COUNT_Y - 1; y >= 0; y--)
		{
			sb.Append(' ');
			for (int x = 0; x < tm.TILE_COUNT_X; x++)
			{
				tm.tileDict.TryGetValue(new Vector2(x, y), out Tile tile);
				Block b = tile == null ? null : tile.CurrentBlock;
				string cell = b == null ? "." : b.Num.ToString(CultureInfo.InvariantCulture) + (b.IsSwampInfection ? "~" : "");
				sb.Append(cell.PadLeft(6));
			}
			sb.Append('\n');
		}
	}

	/// <summary>The tutorial's finger while it shows: the board cell it points at (column from the left, row from the bottom,
	/// in cells, as the board grid counts them). It slides along the swipe it asks for, so a wait shows it further on.</summary>
	static void Finger(StringBuilder sb, List<GameObject> shown)
	{
		TutorialFinger finger = shown.Select(go => go.GetComponent<TutorialFinger>()).FirstOrDefault(f => f != null);
		if (finger == null) return;
		TileManager tm = SceneSingleton<TileManager>.Instance;
		Vector3 origin = tm.GetTile(0, 0).transform.position, cell = tm.GetTile(1, 1).transform.position - origin;
		Vector3 at = finger.transform.position - origin;
		sb.Append("finger: at column ").Append((at.x / cell.x).ToString("0.0", CultureInfo.InvariantCulture))
			.Append(", row ").Append((at.y / cell.y).ToString("0.0", CultureInfo.InvariantCulture)).Append('\n');
	}

	/// <summary>The enemy grid from the highest row holding an enemy or a special tile down to row 0 (the board's edge);
	/// empty cells show their tile type (m move, t teleport, v value-up) or '.'.</summary>
	static void Enemies(StringBuilder sb)
	{
		EnemyTileManager etm = SceneSingleton<EnemyTileManager>.Instance;
		EnemyTileManagerCore core = etm == null ? null : etm.curCore;
		if (core == null || core.enemyTileDict.Count == 0) return;
		int top = -1, width = core.ENEMY_COUNT_X;
		foreach (KeyValuePair<Vector2, EnemyTile> kv in core.enemyTileDict)
			if (kv.Value != null && (Shown(kv.Value) != null || kv.Value.Current_Type != EnemyTile.TileType.Normal))
				top = Math.Max(top, (int)kv.Key.y);
		sb.Append("enemies:").Append(top < 0 ? " -" : "").Append('\n');
		for (int y = top; y >= 0; y--)
		{
			sb.Append((y.ToString(CultureInfo.InvariantCulture) + ":").PadLeft(4));
			for (int x = 0; x < width; x++)
			{
				core.enemyTileDict.TryGetValue(new Vector2(x, y), out EnemyTile t);
				string cell = ".";
				if (t != null && Shown(t) != null) cell = Shown(t).Value.ToString(CultureInfo.InvariantCulture);
				else if (t != null && t.Current_Type == EnemyTile.TileType.Move) cell = "m";
				else if (t != null && t.Current_Type == EnemyTile.TileType.Teleport) cell = "t";
				else if (t != null && t.Current_Type == EnemyTile.TileType.ValueUp) cell = "v";
				sb.Append(cell.PadLeft(6));
			}
			sb.Append('\n');
		}
	}

	/// <summary>The enemy seen on the tile: a tile keeps its record after the enemy's death (the dead one is put away in
	/// the pool), so only an enemy still on screen and standing on that tile counts.</summary>
	static Enemy Shown(EnemyTile t)
	{
		Enemy e = t.CurrentEnemy;
		return e != null && e.gameObject.activeInHierarchy && Array.IndexOf(e.TileArr, t) >= 0 ? e : null;
	}

	static string OneLine(string s) { return s.Replace("\r", "").Replace("\n", "\\n"); }

	/// <summary>The message and the first stack frame in the game's code.</summary>
	static string FirstLine(string s)
	{
		string[] lines = s.Replace("\r", "").Split('\n');
		string l = lines[0];
		if (l.Length > 160) l = l.Substring(0, 160) + "...";
		string at = lines.Skip(1).Select(x => x.Trim()).FirstOrDefault(x => x.StartsWith("at ") && x.Contains("/src/"));
		if (at != null) l += " (" + at.Substring(at.LastIndexOf('/') + 1) + ")";
		return l;
	}
}
