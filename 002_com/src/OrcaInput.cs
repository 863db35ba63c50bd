/*
 * Filters characters typed into the sibling InputField: it drops surrogate halves unless they are
 * allowed and blocks typing once the length limit is reached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class OrcaInput : MonoBehaviour
{
	public bool AllowSurrogatePairs;
	public InputField InputField;
	public bool EnforceMaxChars = true;
	public int MaxChars = 18;

	private void Awake()
	{
		if (InputField == null)
		{
			InputField = GetComponent<InputField>();
		}

		// Removed again in OnDestroy so the field stops calling into this component.
		InputField.onValidateInput += OnValidateInput;
	}

	private char OnValidateInput(string text, int charIndex, char c)
	{
		if (!AllowSurrogatePairs)
		{
			if (char.IsLowSurrogate(c) || char.IsHighSurrogate(c))
			{
				// Returning the null character makes the InputField reject the typed character.
				return (char)0;
			}
		}

		// Typing replaces the selection, so the text less the selected characters must be shorter than MaxChars.
		if (EnforceMaxChars && text.Length - Mathf.Abs(InputField.selectionFocusPosition - InputField.selectionAnchorPosition) >= MaxChars)
		{
			// For example, with MaxChars 18, 18 characters and 2 of them selected, 16 is below 18,
			// so the character is accepted.
			return (char)0;
		}

		return c;
	}

	private void OnDestroy()
	{
		InputField.onValidateInput -= OnValidateInput;
	}
}
