/*
 * Unity property attribute that carries an optional enum name string for its drawer.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {
	public string enumName;

	public EnumFlagAttribute() { }

	public EnumFlagAttribute(string name) {
		enumName = name;
	}

}
