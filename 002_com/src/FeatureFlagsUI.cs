/*
 * Draws a debug overlay that lists the fields of the live GameFeatures config by reflection and
 * lets a user edit them. The supported types are ints, floats, bools, strings, enums and lists.
 * Toggle and Create spawn a GameObject holding this component. CheckForMouseHotspot, when called
 * every frame, toggles the overlay after a one-second hold in a screen corner. OnGUI draws the
 * field editor, then SAVE and LOAD preset rows and fixed scroll and close buttons.
 * FeatureFlagEditor walks the config through ShowFieldsForObject, DoFields, ShouldShowCategory and
 * ShowValueEditField, and saves to the "DEFAULT" preset whenever a value changes. Scroll position,
 * category visibility, float step sizes and the float being typed are static, so they persist
 * after the overlay closes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using com.torvinex.unityui;

// attach this component to a GameObject to display a clickable flag status list. 
// clicking can be toggled on and off to allow manipulating the values
public class FeatureFlagsUI : MonoBehaviour
{
	/// <summary>
	/// Seconds the hotspot must be held continuously before Toggle fires.
	/// </summary>
	private const float SECS_REQUIRED_TO_PRESS = 1f;
	private static bool complex = false;
	/// <summary>
	/// Shared 1x1 background, built lazily on the first OnGUI and reused by every later instance.
	/// </summary>
	private static Texture2D bgTexture;
	private static Vector2 scrollViewPos = new Vector2(0,0);
	/// <summary>
	/// 80x80 hotspot. CheckForMouseHotspot recomputes x and y on every call, so only the size set
	/// here matters.
	/// </summary>
	private static Rect pressArea = new Rect(0,0,80,80);
	/// <summary>
	/// Hold time accumulated across frames. It is reset on release and after each toggle.
	/// </summary>
	private static float secsPressed = 0;

	/// <summary>
	/// The open overlay, or null when closed. Toggle uses it to choose between closing and opening.
	/// </summary>
	private static FeatureFlagsUI instance;
	/// <summary>
	/// Transition lock taken in Start and released in Close, so the root UI's "quick" transition
	/// lasts as long as the overlay.
	/// </summary>
	private SAUITransitionLock uiLock = null;

	/// <summary>
	/// Creates another overlay without checking whether one is already open, and replaces the
	/// static reference.
	/// </summary>
	public static FeatureFlagsUI Create()
	{
		var go = new GameObject("FeatureFlagsUI");
		instance = go.AddComponent<FeatureFlagsUI>();
		return instance;
	}

	/// <summary>
	/// Returns true only when it opened the overlay. When a JBConsole with an unaccepted
	/// JBPasswordEntry exists, it shows the console instead and returns false.
	/// </summary>
	public static bool Toggle()
	{
		if(instance)
		{
			instance.Close();
			return false;
		}
		else if (JBConsole.instance) 
		{
			var passEntry = JBConsole.instance.GetComponent<JBPasswordEntry> ();
			if (passEntry) {
				if (passEntry.Accepted == false) {
					JBConsole.instance.Visible = true;
					return false;
				}
			}
		}
		Create();
		return true;
	}

	/// <summary>
	/// The lock is only taken when SARootUI.InternalInstance exists; otherwise uiLock stays null.
	/// </summary>
	private void Start()
	{
		if (SARootUI.InternalInstance) 
		{
			uiLock = SARootUI.InternalInstance.Transitions.Show("quick");
		}

	}

	/// <summary>
	/// Clearing instance before destroying lets the next Toggle create a fresh overlay.
	/// </summary>
	private void Close()
	{
		if (uiLock != null) {
			uiLock.Release ();
			uiLock = null;
		}
		instance = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Unity may call this several times per frame for different GUI events, so buttons and grids
	/// react only on the event carrying the click.
	/// </summary>
	public void OnGUI()
	{
		// The colour is black at 90% opacity.
		if (bgTexture == null)
		{
			bgTexture = new Texture2D(1, 1);
			bgTexture.SetPixel(0, 0, new Color(0, 0, 0, .9f));
			bgTexture.Apply();
		}
		var style = new GUIStyle();
		style.normal.background = bgTexture;

		// These write to the shared GUI.skin, so every later GUI drawn with the same skin also
		// gets 40-pixel scrollbars.
		GUI.skin.verticalScrollbar.fixedWidth = 40f;
		GUI.skin.verticalScrollbarThumb.fixedWidth = 40f;

		scrollViewPos = GUILayout.BeginScrollView(scrollViewPos, style);

		// The config's UI size sets the row height and font size throughout the overlay.
		int optionsSize = GameFeatures.Instance.UI_FeaturesUISize;

		if (GUILayout.Button("Close", GUILayout.Height(optionsSize)))
		{
			// Returns straight away because the GameObject is being destroyed.
			Close();
			return;
		}

		FeatureFlagEditor(optionsSize);

		var buttonsText = new string[] {"SAVE", "A", "B","C"};

		// The grid is given 0 every time, so it returns a non-zero index only when a letter is
		// clicked. For example, clicking "B" returns 2 and saves under key "B"; clicking the
		// "SAVE" caption returns 0 and does nothing.
		int selection = GUILayout.SelectionGrid(0, buttonsText, 4, GUILayout.Height(optionsSize));
		if (selection != 0) 
		{
			var saveKey = selection > 0 ? buttonsText[selection] : null;
			GameFeatures.Save(saveKey);
			// saveInfo is drawn by FeatureFlagEditor below RESET.
			saveInfo = "Saved Preset " + buttonsText [selection];
		}

		GUILayout.Space(optionsSize);

		buttonsText = new string[] { "LOAD", "A", "B", "C" };

		// Works like the save row. Load returns false both when the key was never saved and when
		// its JSON fails to deserialize.
		selection = GUILayout.SelectionGrid(0, buttonsText, 4, GUILayout.Height(optionsSize));
		if (selection != 0) 
		{
			var loadKey = selection > 0 ? buttonsText[selection] : null;
			bool success = GameFeatures.Load(loadKey);
			if (success) 
			{
				saveInfo = "Loaded Preset " + buttonsText [selection];
			} 
			else 
			{
				saveInfo = "Preset " + buttonsText [selection] + " does not exist";
			}
		}



		GUILayout.EndScrollView();

		// These buttons sit outside the scroll view at fixed spots on the right edge. Each click
		// moves the shared scroll offset by 100 pixels.
		if (GUI.Button(new Rect(Screen.width - 120, 10, 100, 70), "Scroll Up"))
		{
			scrollViewPos.y -= 100;
		}

		if (GUI.Button(new Rect(Screen.width - 120, 90, 100, 70), "Scroll Down"))
		{
			scrollViewPos.y += 100;
		}

		if (GUI.Button(new Rect(Screen.width - 120, 180, 100, 70), "Close"))
		{
			Close();
		}
	}
	/// <summary>
	/// Status line for preset save and load, shown under the RESET button.
	/// </summary>
	private static string saveInfo="PRESETS";
	/// <summary>
	/// Drawn in yellow at the top of the editor only when non-empty.
	/// </summary>
	private static string loadInfo=string.Empty;
	/// <summary>
	/// Cached power-of-ten exponent per display name for float step sizes. It is keyed by label
	/// (field name or "Index i"), so fields with the same label share one entry.
	/// </summary>
	private static Dictionary<string, int> nameToBase = new Dictionary<string, int>();
	/// <summary>
	/// Label of the one float currently shown as a text box, or null when none.
	/// </summary>
	private static string editingField = null;
	private static string editingFieldValue = null;
	/// <summary>
	/// List edits change the list in place and return the same reference, so value comparison
	/// cannot see them. This flag carries them to FeatureFlagEditor instead.
	/// </summary>
	private static bool listEdited = false;
	/// <summary>
	/// Public and static, so it can be drawn inside another GUILayout area as well as this overlay.
	/// </summary>
	public static void FeatureFlagEditor(int optionsSize)
	{
		GUIStyle labelStyle = new GUIStyle();
		labelStyle.fontSize = optionsSize;
		labelStyle.fontStyle = FontStyle.Bold;
		labelStyle.normal.textColor = Color.yellow;

		if (string.IsNullOrEmpty (loadInfo) == false) {
			GUILayout.Label (loadInfo, labelStyle);
			GUILayout.Space (optionsSize);
		}

		GUIStyle categoryStyle = new GUIStyle();
		categoryStyle.fontSize = optionsSize;
		categoryStyle.fontStyle = FontStyle.Bold;
		categoryStyle.normal.textColor = Color.cyan;

		listEdited = false;
		// The first access to GameFeatures.Instance creates the config and loads the saved
		// "DEFAULT" preset into it.
		bool changed = ShowFieldsForObject(GameFeatures.Instance, labelStyle, categoryStyle);

		if (changed || listEdited) 
		{
			// Every frame with an edit writes the whole config back to "DEFAULT", which is what
			// Instance loads on first access.
			GameFeatures.Save("DEFAULT");
		}

		GUILayout.Space(optionsSize);

		if (GUILayout.Button("RESET", GUILayout.Height(optionsSize)))
		{
			// Drops the saved defaults and swaps in a fresh config. The fresh values are only
			// persisted on the next edit.
			GameFeatures.Delete("DEFAULT");
			GameFeatures.SetInstance(new GameFeatureConfig());
		}

		GUILayout.Label(saveInfo, labelStyle);//this does to here because selection button needt to be pressed before u showing text



	}

	/// <summary>
	/// Must be called once per frame, since it adds Time.deltaTime. Input.mousePosition has its
	/// origin bottom-left, so the area is the top-right corner. Moving out of the area while still
	/// holding keeps the count; only releasing the button resets it.
	/// </summary>
	public static void CheckForMouseHotspot()
	{

		if (Input.GetMouseButton(0))
		{
			pressArea.y = Screen.height -  pressArea.height;
			pressArea.x = Screen.width - pressArea.width;
			if (pressArea.Contains(Input.mousePosition))
			{
				secsPressed += Time.deltaTime;
				if (secsPressed >= SECS_REQUIRED_TO_PRESS)
				{
					// Resetting after the toggle means a continued hold toggles again one second
					// later.
					Toggle();
					secsPressed = 0f;
				}
			}
		}
		else
		{
			secsPressed = 0f;
		}
	}



	/// <summary>
	/// Walks from the runtime type up through each base type. DeclaredOnly lists each level's
	/// public and non-public instance fields once. Each level is sorted and drawn separately. A
	/// null object draws nothing and returns false.
	/// </summary>
	private static bool ShowFieldsForObject(object obj, GUIStyle style, GUIStyle categoryStyle)
	{
		if (obj == null)
		{
			return false;
		}
		bool changed = false;
		Type type = obj.GetType();
		while (type != null)
		{
			var allFields = new List<FieldInfo>(type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
			if(allFields.Count > 0)
			{
				var ch = DoFields(obj, allFields, style, categoryStyle);
				// Once true it stays true, but DoFields still runs for every remaining level so
				// all of them are drawn.
				changed = changed ? true : ch;
			}
			type = type.BaseType;
		}
		return changed;
	}
	/// <summary>
	/// Categories already given a header; DoFields replaces this list at the start of each call.
	/// </summary>
	private static List<string> catsThisFrame;
	/// <summary>
	/// Draws one type level's fields and writes back changed values with FieldInfo.SetValue.
	/// Returns true if any field was replaced.
	/// </summary>
	private static bool DoFields(object obj, List<FieldInfo> allFields, GUIStyle style, GUIStyle catStyle)
	{
		// reuse these categories and keep track
		catsThisFrame = new List<string>();

		int optionsSize = GameFeatures.Instance.UI_FeaturesUISize;

		bool changed = false;
		// sort the fields
        allFields.Sort((a, b) =>
        {
            // Alphabetical order puts fields that share a prefix next to each other, such as
            // Display_Karts and Display_KartsVfx.
            string nameA = a.Name;
            string nameB = b.Name;
            return string.Compare(nameA, nameB);
        });

		foreach (FieldInfo f in allFields)
		{
			// Fields whose names start with an underscore are never drawn.
			if(f.Name.StartsWith("_"))
			{
				continue;
			}
			object fieldValue = f.GetValue(obj);
			string fieldName = f.Name;
			// Names without an underscore get one before inner capitals. For example,
			// "SomeFlagName" becomes "Some_Flag_Name", giving category "SOME". IndexOf finds only
			// the first occurrence of a letter, so a repeated capital is split only the first
			// time. The label still shows f.Name.
			if (!fieldName.Contains("_"))
			{
				// add "_" at each capital
				foreach (char c in fieldName)
				{
					if (char.IsUpper(c))
					{
						int index = fieldName.IndexOf(c);
						if (index != 0 && index != fieldName.Length - 1)
						{
							fieldName = fieldName.Substring(0, index) + "_" + fieldName.Substring(index);
						}
					}
				}
			}
			// The category is the text before the first underscore, upper-cased. For example,
			// "UI_FeaturesUISize" falls under "UI". Its fields are drawn only while that category
			// is expanded.
			if (fieldName.Contains("_"))
			{
				// proper formatting for editor...Category_Name
				string categoryString = fieldName.Substring(0, fieldName.IndexOf('_')).ToUpper();
				if (ShouldShowCategory(categoryString, optionsSize, catStyle))
				{
					object newValue = ShowValueEditField(fieldValue, f.Name, style);
					// Boxed Equals compares values, so redrawing an unchanged value never triggers
					// a write or a save.
					if (newValue != null && !newValue.Equals(fieldValue))
					{
						changed = true;
						f.SetValue(obj, newValue);
					}
				}
			}
			else
			{
				// Names still without an underscore, such as all-lowercase ones, are always drawn
				// with no category header.
				object newValue = ShowValueEditField(fieldValue, f.Name, style);
				
				if (newValue != null && !newValue.Equals(fieldValue))
				{
					changed = true;
					f.SetValue(obj, newValue);
				}
			}
		}

		return changed;
	}

	/// <summary>
	/// Expanded state per category name. It is static, so it survives closing the overlay; unseen
	/// categories start collapsed.
	/// </summary>
	private static Dictionary<string, bool> categories;
	/// <summary>
	/// The first field of a category in the current DoFields call draws the header toggle. Later
	/// fields of the same category reuse the stored state. Requires DoFields to have set
	/// catsThisFrame.
	/// </summary>
	private static bool ShouldShowCategory(string catString, float height, GUIStyle style)
	{
		if (categories == null)
		{
			categories = new Dictionary<string, bool>();
		}
		// reuse the same category if already in this frame (optimization)
		if (catsThisFrame.Contains(catString)) return categories[catString];

		catsThisFrame.Add(catString);

		// determine whether to show/hide this category and draw a label
		bool showCategory = false;
		if (categories.ContainsKey(catString))
		{
			showCategory = categories[catString];
		}
		else
		{
			categories[catString] = showCategory;
		}
		GUILayout.Space(height);
		// The label reads "Show" or "Hide" according to the state before this frame's click.
		string optionsText = "Show " + catString + " Options        ";
		
		if (showCategory)
		{
			optionsText = "Hide " + catString + " Options        ";
		}

		// A click returns the flipped state, which is stored and takes effect for the fields drawn
		// below in the same pass.
		showCategory = GUILayout.Toggle(showCategory, optionsText, style, GUILayout.Height(height));
		GUILayout.Space(height);
		categories[catString] = showCategory;
		return showCategory;
	}

	// recursion to show all the fields for the object...IList or any object public and non-public
	private static object ShowValueEditField(object fieldValue, string fieldName, GUIStyle style)
	{
		// Chooses an editor by the value's runtime type. Each branch returns either the new value
		// or the value it was given.
		int optionsSize = GameFeatures.Instance.UI_FeaturesUISize;

		GUILayout.Space(optionsSize);
		GUILayout.Label(fieldName + ":", style);
		if (fieldValue is int)
		{
			// Cell 0 shows the current value and does nothing when clicked.
			string[] buttonsText = new string[] {string.Empty + fieldValue, "-5", "-1", "+1", "+5"};

			int selection = GUILayout.SelectionGrid(0, buttonsText, 5, GUILayout.Height(optionsSize));
			// Both rows are read in the same pass with no clamping. For example, 7 with "+5"
			// clicked gives 12, and with "-100" clicked gives -93.
			int varInt = (int)fieldValue;
			if (selection == 1)
			{
				varInt = varInt - 5;
			}
			else if (selection == 2)
			{
				varInt = varInt - 1;
			}
			else if (selection == 3)
			{
				varInt = varInt + 1;
			}
			else if (selection == 4)
			{
				varInt = varInt + 5;
			}


			buttonsText = new string[] {"Adjust", "-100", "-10", "+10", "+100"};

			selection = GUILayout.SelectionGrid(0, buttonsText, 5, GUILayout.Height(optionsSize));
			if (selection == 1)
			{
				varInt = varInt - 100;
			}
			else if (selection == 2)
			{
				varInt = varInt - 10;
			}
			else if (selection == 3)
			{
				varInt = varInt + 10;
			}
			else if (selection == 4)
			{
				varInt = varInt + 100;
			}
			return varInt;
		}
		else if (fieldValue is float)
		{
			var originalFloat = (float)fieldValue;
			var tempFloat = originalFloat;
			// While this field is being typed, any text that parses replaces the value each pass.
			// Unparseable text leaves the original value in place. "Done" closes the box.
			if (editingField == fieldName) 
			{
				GUILayout.BeginHorizontal ();
				editingFieldValue = GUILayout.TextField (editingFieldValue);
				float typed = 0f;
				if (float.TryParse (editingFieldValue, out typed)) {
					tempFloat = typed;
				}
				if (GUILayout.Button ("Done")) 
				{
					editingField = null;
				}
				GUILayout.EndHorizontal ();
			}

			// if don't have a base for this field, derive one
			int nextLowestPow;
			if (!nameToBase.TryGetValue (fieldName, out nextLowestPow)) 
			{
				// The exponent is round(log10(|value|)), and 0 is used for a zero value. For
				// example, 250 gives log10 2.398, so 2, and the steps are 1, 10, 100 and 1000; 1
				// gives 0, so the steps are 0.01, 0.1, 1 and 10. Caching stops the step size
				// shifting as the value grows.
				nextLowestPow = Mathf.RoundToInt (Mathf.Log10 (Mathf.Abs (originalFloat) <= Mathf.Epsilon ? 1 : Mathf.Abs (originalFloat)));
				nameToBase.Add (fieldName, nextLowestPow);
			}

			// set our increments to be proportional to our number pow10 magnitudes
			var smallIncrement = Mathf.Pow (10, nextLowestPow - 2);
			var mediumIncrement = Mathf.Pow (10, nextLowestPow - 1);
			var largeIncrement = Mathf.Pow (10, nextLowestPow);
			var superLargeIncrement = Mathf.Pow (10, nextLowestPow + 1);

			// Ten cells in two rows of five. The value and "Adjust" cells in positions 0 and 5 add
			// nothing.
			var buttonsText = new string[] { string.Empty + fieldValue, "-" + mediumIncrement, "-" + smallIncrement, "+" + smallIncrement, "+" + mediumIncrement, 
				"Adjust", "-" + superLargeIncrement, "-" + largeIncrement, "+" + largeIncrement, "+" + superLargeIncrement };
			// Runs parallel to buttonsText, so increments[selection] matches the clicked cell.
			float[] increments = new float[] {0f, -mediumIncrement, -smallIncrement, smallIncrement, mediumIncrement, 
				0, -superLargeIncrement, -largeIncrement, largeIncrement, superLargeIncrement};
			// Double height fits the two rows.
			int selection = GUILayout.SelectionGrid(0, buttonsText, 5, GUILayout.Height(optionsSize*2));

			// Opens the text box prefilled with a round-trip string. It also drops the cached
			// exponent, so step sizes are recomputed from whatever value the field holds on the
			// next pass.
			if (selection == 5) {
				editingField = fieldName;
				editingFieldValue = tempFloat.ToString ("R");
				nameToBase.Remove (fieldName);
			}
			tempFloat += increments [selection];
			return tempFloat;
		}
		else if (fieldValue is bool)
		{
			int selection = 0;
			if ((bool)fieldValue)
			{
				selection = 1;
			}

			var buttonsText = new string[] {"OFF", "ON"};

			// Preselected with the current value. The selected cell gives the result, so clicking
			// either button sets that value.
			int selection2 = GUILayout.SelectionGrid(selection, buttonsText, 2, GUILayout.Height(optionsSize));
			if (selection2 == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (fieldValue is string)
		{
			if (fieldValue == null)
			{
				fieldValue = string.Empty;
			}
			// TextField returns the current text on every pass; the caller's Equals check decides
			// whether it changed.
			return GUILayout.TextField(string.Empty + fieldValue, GUILayout.Height(optionsSize));
		}
		else if(fieldValue is Enum)
		{
			Array arr = Enum.GetValues(fieldValue.GetType());
			string[] allEnums = new string[arr.Length];
			int original = 0;
			for(int i = 0; i < arr.Length; i++)
			{
				// set the string
				allEnums.SetValue(string.Empty + arr.GetValue(i), i);
				// Matching by name means members that share a name string resolve to the last
				// match.
				if (arr.GetValue(i).ToString() == fieldValue.ToString())
				{
					original = i;
				}
			}
			// Two cells per row, or fewer when the enum has under two members.
			int perRow = 2;
			if(arr.Length < 2)
			{
				perRow = arr.Length;
			}
			int tempArrLen = arr.Length;
			int numRows = 0;
			// Rows are the member count halved, rounded up. For example, 5 members give 3 rows.
			while(tempArrLen > 0)
			{
				tempArrLen -= 2;
				numRows++;
			}
			var selection = GUILayout.SelectionGrid(original, allEnums, perRow, GUILayout.Height(optionsSize * numRows));
			
			// The new enum value is returned only on change; otherwise the original boxed value is
			// returned.
			if (selection != original)
			{
				return arr.GetValue(selection);
			}
			
			return fieldValue;
		}
		else if (fieldValue is IList)
		{
			// The list is edited in place and the same reference is returned. Add Entry appends a
			// default value of the element type, and Remove drops the last entry. Any edit marks
			// listEdited so the caller saves.
			IList list = fieldValue as IList;
			GUILayout.Label(list.Count + " entries", style);
			GUILayout.Space(optionsSize);
			if (GUILayout.Button("Add Entry", style))
			{
				// Non-generic lists fall back to int as the element type.
				Type elemType = list.GetType().IsGenericType ? list.GetType().GetGenericArguments()[0] : typeof(int);
				// A string element gets an empty string, a value type its default, and any other
				// type null.
				list.Add(elemType == typeof(string) ? string.Empty : (elemType.IsValueType ? Activator.CreateInstance(elemType) : null));
				listEdited = true;
			}
			GUILayout.Space(optionsSize);
			if (list.Count > 0)
			{
				if (GUILayout.Button("Remove Entry", style))
				{
					list.RemoveAt(list.Count - 1);
					listEdited = true;
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				// Each element is drawn recursively with the label "Index i", so nested lists
				// expand too.
				object newValue = ShowValueEditField(item, "Index " + i, style);
				if (newValue != null && !newValue.Equals(list[i]))
				{
					list[i] = newValue;
					listEdited = true;
				}
			}
			return fieldValue;
		}
		else
		{
			// Other types, and null values (which match no type test), get only a label and are
			// returned unchanged.
			return fieldValue;
		}
	}






}
