/*
 * Shows an error dialog loaded from the "ui/ErrorDialog" resource with the incident's error code
 * as text, and offers a restart through App.Instance.Restart. Show returns null when RootUI does
 * not add the dialog.
 */
using UnityEngine;
using com.torvinex.unityui;

public class ErrorDialog : SABaseDialog
{
	public OrcaTextMeshProSymbol errorCode;

	public static ErrorDialog Show(ErrorIncident errorMessage)
	{
		GameObject original = AssetLoader.LoadResource("ui/ErrorDialog") as GameObject;
		ErrorDialog component = original.GetComponent<ErrorDialog>();
		ErrorDialog errorDialog = RootUI.Instance.AddDialogPrefab(component);
		if (errorDialog != null)
		{
			errorDialog.Setup(errorMessage);
			return errorDialog;
		}
		return null;
	}

	public void Setup(ErrorIncident errorMessage)
	{
		// Concatenating with string.Empty turns the error code into text.
		errorCode.text = string.Empty + errorMessage.ErrorCode;
	}

	public void Restart()
	{
		App.Instance.Restart();
	}
}
