/*
 * Shows a plain title-and-text dialog from the shared generic dialog asset, filling only the text
 * fields that are assigned.
 */
using UnityEngine;

public class GenericDialog : OrcaDialog
{
    public OrcaTextSymbol Title;
    public OrcaTextSymbol Text;

    public static GenericDialog Show(string title, string text)
    {
        GenericDialog dialog = RootUI.Instance.AddDialogAsset<GenericDialog>(Config.Shared.Settings.UI.genericDialog);

        if (dialog != null)
        {
            dialog.Populate(title, text);
        }

        return dialog;
    }

    void Populate(string title, string text)
    {
        if (Title != null)
        {
            Title.text = title;
        }

        if (Text != null)
        {
            Text.text = text;
        }
    }

    /// <summary>
    /// Left empty, so a click on the background does not close this dialog.
    /// </summary>
    public override void CloseFromBackground()
    {
    }
}
