/*
 * Static helpers for Unity apps: clamped element access, find-or-create of persistent root
 * GameObjects and a matching rename-then-destroy, a random noise texture, array and list lookups
 * with fallbacks, dotted version comparison, and formatting of race result times.
 */
using System;
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

using System.Collections.Generic;
using System.Linq;

using DateTime=System.DateTime;
using com.torvinex.orca;
using com.torvinex.orca.config;

public static class AppUtils
{
	public static T ElementAtClamped<T>( this ICollection<T> collection, int index) {
		// Out-of-range indices snap to the ends: with 3 items, index 5 returns item 2 and -1
		// returns item 0.
		return collection.ElementAt(Mathf.Clamp(index, 0,collection.Count-1));
	}

    public static T GetOrCreateStaticGameObject<T>(string gameObjectName) where T : Component
    {
        // The leading slash limits the search to root-level objects with that exact name.
        GameObject gameObject = GameObject.Find("/" + gameObjectName);

        T component = null;
        if (gameObject)
        {
            component = gameObject.GetComponent<T>();
        }
        else
        {
            gameObject = new GameObject(gameObjectName);
        }

        // DontDestroyOnLoad is applied only when the component had to be added; an object that
        // already has the component is returned unchanged.
        if (gameObject && !component)
        {
            component = gameObject.AddComponent<T>();

            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }

        return component;
    }

    public static void Destroy<T>(T obj) where T:Component
    {
        GameObject go = obj.gameObject;
        // Renaming keeps GameObject.Find in GetOrCreateStaticGameObject from returning an object
        // still waiting for destruction.
        go.name = "_ZZ_Destroyed_" + go.name + "_ZZ_DESTROYED_";
        UnityEngine.Object.Destroy(go);  //guarantee a name change before we destroy things (unity is deferred)
    }
	
	public static Texture2D GenerateRandomTexture()
	{
		Texture2D newTexture = new Texture2D(128, 128);
		Color32[] pixels = new Color32[128 * 128];

		Color32[] colors = new Color32[7];
		int colorIndex = 0;
		for (colorIndex = 0; colorIndex < colors.Length; colorIndex++)
		{
			colors[colorIndex] = new Color32((byte)UnityEngine.Random.Range(0, 256), (byte)UnityEngine.Random.Range(0, 256), (byte)UnityEngine.Random.Range(0, 256), (byte)UnityEngine.Random.Range(0, 256));
		}
		colorIndex = 0;
		
		for (uint x = 0; x < newTexture.width; x++)
		{
			// Even x goes to columns 0–63 and odd x to 64–127: x 5 becomes 64 + 2 = 66. y is
			// remapped the same way.
			uint x_shuffled = ((x & 1) << 6) + (x >> 1);
			for (uint y = 0; y < newTexture.height; y++)
			{
				uint y_shuffled = ((y & 1) << 6) + (y >> 1);
				Color32 oldColor = colors[colorIndex];
				colorIndex = (colorIndex + 1) % colors.Length;
				
				Color32 newColor = colors[colorIndex];
				// Each pixel is the byte-wrapped sum of two neighbouring palette entries, written
				// back so the palette keeps changing.
				newColor.r = (byte)(newColor.r + oldColor.r);
				newColor.g = (byte)(newColor.g + oldColor.g);
				newColor.b = (byte)(newColor.b + oldColor.b);
				newColor.a = (byte)(newColor.a + oldColor.a);
				
				pixels[x_shuffled * 128 + y_shuffled] = newColor;
				colors[colorIndex] = newColor;
			}	
		}
		newTexture.SetPixels32(pixels);
		return newTexture;
	}
    public static void MarkNoICloud(string path)
    {
    }

    /// <summary>
    /// Returns the last element of the leading run that passes; when the first element fails,
    /// elements[0] is still returned.
    /// </summary>
    public static T GetElementAtLastPassedPredicate<T>(T[] elements, Predicate<T> predicate)
    {
        T element = elements[0];
        foreach (T el in elements)
        {
            if (!predicate(el))
            {
                break;
            }
            element = el;
        }
        return element;
    }

    /// <summary>
    /// A null main entry, or an index past main's end, falls through to fallback; null is returned
    /// when neither has it.
    /// </summary>
    public static T GetFromMainOrFallback<T>(IList<T> main, IList<T> fallback, int index) where T : class
    {
        T item = null;
        if (index < main.Count)
        {
            item = main[index];
        }
        if (item == null && index < fallback.Count)
        {
            item = fallback[index];
        }
        return item;
    }

    public static bool IsValid(this Quaternion quat)
    {
        // An all-zero quaternion, which is what default(Quaternion) gives, counts as invalid.
        return quat.x != 0 || quat.y != 0 || quat.z != 0 || quat.w != 0;
    }

	public static int CompareVersions(string version1str, string version2str)
	{
		int[] version1 = ParseVersion(version1str);
		int[] version2 = ParseVersion(version2str);

		// The result is positive when version2 is newer: "1.2.3" vs "1.3" gives 1. When the shared
		// parts are equal, the longer string wins, so "1.2" vs "1.2.0" also gives 1.
		for (int i = 0; i < version1.Length && i < version2.Length; i++)
		{
			int diff = version2[i] - version1[i];
			if (diff != 0)
			{
				return diff;
			}
		}
		return version2.Length - version1.Length;
	}

	public static int [] ParseVersion(string versionStr)
	{
		// A part that does not parse as an int becomes 0.
		return Array.ConvertAll(versionStr.Trim().Split('.'), new Converter<string, int> (str => {int val; int.TryParse (str, out val); return val;} ));
	}

	public static string CreateRaceResultTimeSpanString(TimeSpan timespan)
	{
		string raceResultTimeFromat = "race-result-time";
		Dictionary<string, string> tokens = new Dictionary<string, string>();
		// Only the Minutes component is used, so hours are dropped; 1 m 5.007 s gives minutes "1",
		// seconds "05" and millis "007".
		tokens.Add("minutes", timespan.Minutes.ToString());
		tokens.Add("seconds", timespan.Seconds.ToString("00"));
		tokens.Add("millis", timespan.Milliseconds.ToString("000"));
		return SALang.Tran(raceResultTimeFromat, tokens, "[minutes]:[seconds].[millis]");
	}
}
