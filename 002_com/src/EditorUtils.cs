/*
 * Static helpers for editor tooling: a fixed colour palette for karts, the path of a target
 * folder, and display labels for the weapon box database.
 */
using System.Collections.Generic;
using System.Text;
using com.torvinex.orca.config;
using UnityEngine;

public static class EditorUtils
{
    public static readonly Color[] kartColourLookup = new[]
    {
        Color.blue,
        Color.cyan,
        Color.magenta,
        new Color(0.3f, 0.6f, 0.6f),
        new Color(0.9f, 0.7f, 0f),
        new Color(0.2f, 0.1f, 0.4f)
    };

    public static string GetTargetFolder()
    {
       // Goes one level up from the data path, so in the editor the folder sits beside Assets in
       // the project root.
       return Application.dataPath + "/../" + "target/";
    }

    /// <summary>
    /// Labels are index-aligned with WeaponBoxDatabase, e.g. "box1 (a, b)"; currentSelection is set
    /// to the matching box's index, left unchanged if no id matches, and the last match wins on
    /// duplicates.
    /// </summary>
    public static List<string> CreateWeaponBoxList(string weaponBoxSelected, ref int currentSelection)
    {
        List<string> array = new List<string>(Config.Shared.WeaponBoxDatabase.Length);
        for (int i = 0; i < Config.Shared.WeaponBoxDatabase.Length; i++)
        {
            StringBuilder builder = new StringBuilder();
            WeaponBoxTemplate weaponBox = Config.Shared.WeaponBoxDatabase[i];
            builder.AppendFormat("{0} (", weaponBox.id);
            int length = weaponBox.weapons.Length;
            for (int j = 0; j < length; j++)
            {
                WeightedWeaponTemplate weapon = weaponBox.weapons[j];
                if (j != length - 1)
                {
                    builder.AppendFormat("{0}, ", weapon.id);
                }
                else
                {
                    builder.Append(weapon.id);
                }
            }
            builder.Append(")");

            array.Add(builder.ToString());

            if (weaponBox.id == weaponBoxSelected)
            {
                currentSelection = i;
            }
        }
        return array;
    }
}
