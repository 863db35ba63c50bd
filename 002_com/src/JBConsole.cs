using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The in-game debug console: while Visible, a menu of debug actions drawn with the immediate-mode
/// GUI over the latest log lines. Menu paths name submenus with "/", as in "menu/gfx/Low".
/// </summary>
public class JBConsole : MonoBehaviour
{
	private const int LogLinesShown = 10;

	private class Menu
	{
		public readonly string Name;
		public readonly Menu Parent;
		public readonly List<Menu> Items = new List<Menu>();
		public Action Callback;

		public Menu(string name, Menu parent)
		{
			Name = name;
			Parent = parent;
		}
	}

	private static readonly Menu root = new Menu(string.Empty, null);

	public static JBConsole instance { get; private set; }

	/// <summary>
	/// The width of a menu button at BaseDPI; on a denser screen it is wider.
	/// </summary>
	public int menuItemWidth = 125;
	public int BaseDPI = 100;

	public event Action OnVisiblityChanged;

	private Menu current = root;
	private bool visible;

	public bool Visible
	{
		get { return visible; }
		set
		{
			if (visible != value)
			{
				visible = value;
				if (OnVisiblityChanged != null)
				{
					OnVisiblityChanged();
				}
			}
		}
	}

	/// <summary>
	/// Creates the console, once; with dontDestroyOnLoad it stays across scene loads.
	/// </summary>
	public static void Start(bool dontDestroyOnLoad)
	{
		if (instance)
		{
			return;
		}
		GameObject go = new GameObject("JBConsole");
		if (dontDestroyOnLoad)
		{
			DontDestroyOnLoad(go);
		}
		instance = go.AddComponent<JBConsole>();
	}

	/// <summary>
	/// Adding a path again replaces its action.
	/// </summary>
	public static void AddMenu(string path, Action callback)
	{
		Menu menu = root;
		foreach (string name in path.Split('/'))
		{
			Menu item = menu.Items.Find(m => m.Name == name);
			if (item == null)
			{
				item = new Menu(name, menu);
				menu.Items.Add(item);
			}
			menu = item;
		}
		menu.Callback = callback;
	}

	void OnGUI()
	{
		JBPasswordEntry password = GetComponent<JBPasswordEntry>();
		if (!visible || (password && !password.Accepted))
		{
			return;
		}

		GUILayoutOption width = GUILayout.Width(menuItemWidth * Screen.dpi / BaseDPI);
		if (GUILayout.Button("Close", width))
		{
			Visible = false;
		}
		if (current != root && GUILayout.Button("<", width))
		{
			current = current.Parent;
		}
		foreach (Menu item in current.Items.ToArray())
		{
			if (GUILayout.Button(item.Name, width))
			{
				if (item.Items.Count > 0)
				{
					current = item;
				}
				if (item.Callback != null)
				{
					item.Callback();
				}
			}
		}

		IConsoleLog[] logs = JBLogger.instance.GetLogs().ToArray();
		for (int i = Math.Max(0, logs.Length - LogLinesShown); i < logs.Length; i++)
		{
			GUILayout.Label(logs[i].GetLevel() + " " + logs[i].GetChannel() + " " + logs[i].GetMessage());
		}
	}
}
