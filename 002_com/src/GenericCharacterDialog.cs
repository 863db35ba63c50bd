/*
 * Shows a character portrait dialog with a title, a message and up to two buttons, built either
 * from a config template or from raw values. Show resolves each text in order: the override if
 * given, else the translated template entry with placeholder replacements, else an empty string.
 * It then applies the template's uppercase flags and passes everything to ShowNoTemplate, which
 * adds the dialog asset and calls Init. A button click raises ClickedPrimary or ClickedSecondary
 * and then closes the dialog when autoCloseOnClick was set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using com.torvinex.orca.config;
using com.torvinex.unityui;

public class GenericCharacterDialog : OrcaDialog
{
    public UIAnimSequence Intro;

    public Image Background;
    public Image Character;

    public OrcaTextSymbol Title;
    public OrcaTextSymbol Message;
    public OrcaButton ButtonPrimary;
    public OrcaButton ButtonSecondary;

    /// <summary>
    /// Copied from the Init argument and read by both click handlers.
    /// </summary>
    bool autoCloseOnClick = false;

    System.Action onPrimaryClick;
    /// <summary>
    /// Explicit accessors forward to a private delegate field so the click handlers can invoke it
    /// directly.
    /// </summary>
    public event System.Action ClickedPrimary { add { onPrimaryClick += value; } remove { onPrimaryClick -= value; } }

    System.Action onSecondaryClick;
    public event System.Action ClickedSecondary{ add { onSecondaryClick += value; } remove { onSecondaryClick -= value; } }

    public static GenericCharacterDialog Show(GenericCharacterDialogTemplate template, Dictionary<string, string> translationReplacements = null,
        string overrideTitle = null, string overrideMessage = null, string overrideButtonPrimary = null, string overrideButtonSecondary = null)
    {
        // A null template falls back to the override strings with no sprite or colour, auto close
        // on, the primary button shown and the secondary hidden.
        if (template == null)
        {
            return ShowNoTemplate(null, null, overrideTitle, overrideMessage, overrideButtonPrimary, overrideButtonSecondary, true);
        }
        else
        {
            Sprite characterSprite = (template == null ? null : AssetLoader.GetInstance().Load(template.character) as Sprite);

            // An override wins even when it is empty: overrideTitle "" gives an empty title, while
            // null falls through to the translation.
            string title = (overrideTitle != null ? overrideTitle : (template.title == null ? string.Empty : Lang.Tran(template.title.id, translationReplacements)));
            string message = (overrideMessage != null ? overrideMessage : (template.message == null ? string.Empty : Lang.Tran(template.message.id, translationReplacements)));
            string buttonPrimary = (overrideButtonPrimary != null ? overrideButtonPrimary : (template.buttonPrimary == null ? string.Empty : Lang.Tran(template.buttonPrimary.id, translationReplacements)));
            string buttonSecondary = (overrideButtonSecondary != null ? overrideButtonSecondary : (template.buttonSecondary == null ? string.Empty : Lang.Tran(template.buttonSecondary.id, translationReplacements)));

            // The background colour comes from the template's hex string through UnityStringUtils.
            return ShowNoTemplate(characterSprite, 
                UnityStringUtils.GetColorFromHexString(template.backgroundColour), 
                template.uppercaseTitle ? title.ToUpper() : title, 
                template.uppercaseMessage ? message.ToUpper() : message, 
                template.uppercasePrimaryButton ? buttonPrimary.ToUpper() : buttonPrimary,  
                template.uppercaseSecondaryButton ? buttonSecondary.ToUpper() : buttonSecondary, 
                    template.autoCloseOnClick, template.showButtonPrimary, template.showButtonSecondary);
        }
    }

    public static GenericCharacterDialog ShowNoTemplate(Sprite characterSprite, Color? backgroundColour,
        string title, string message, string buttonPrimary, string buttonSecondary, 
        bool autoCloseOnClick = true, bool showButtonPrimary = true, bool showButtonSecondary = false)
    {
        GenericCharacterDialog dialog = RootUI.Instance.AddDialogAsset<GenericCharacterDialog>(Config.Shared.Settings.UI.genericCharacterDialog);

        if (dialog != null)
        {
            dialog.Init(characterSprite, backgroundColour, title, message, buttonPrimary, buttonSecondary, autoCloseOnClick, showButtonPrimary, showButtonSecondary);
        }

        return dialog;
    }

    public void Init(Sprite characterSprite, Color? backgroundColour, string title, string message, string buttonPrimary, string buttonSecondary,
        bool autoCloseOnClick, bool showButtonPrimary, bool showButtonSecondary)
    {
        this.autoCloseOnClick = autoCloseOnClick;

        // A null sprite or colour leaves the prefab's existing image or tint in place instead of
        // clearing it.
        if (Character != null && characterSprite != null)
        {
            Character.sprite = characterSprite;
        }

        if (Background != null && backgroundColour != null)
        {
            Background.color = (Color)backgroundColour;
        }

        if (Title != null)
        {
            Title.text = title;
        }

        if (Message != null)
        {
            Message.text = message;
        }

        // Button text is set even when the button is hidden.
        if (ButtonPrimary != null)
        {
            ButtonPrimary.text = buttonPrimary;
            ButtonPrimary.gameObject.SetActive(showButtonPrimary);
        }

        if (ButtonSecondary != null)
        {
            ButtonSecondary.text = buttonSecondary;
            ButtonSecondary.gameObject.SetActive(showButtonSecondary);
        }

        if (Intro != null)
        {
            Intro.OnTriggerSequence();
        }
    }
    /// <summary>
    /// Listeners run before Close is called, so they run while the dialog is still open.
    /// </summary>
    public void OnPrimaryClick()
    {
        if (onPrimaryClick != null)
        {
            onPrimaryClick();
        }

        if (autoCloseOnClick)
        {
            Close();
        }
    }

    public void OnSecondaryClick()
    {
        if (onSecondaryClick != null)
        {
            onSecondaryClick();
        }

        if (autoCloseOnClick)
        {
            Close();
        }
    }
}
