/*
 * Sets a UI Text to the translation of TranslationKey, optionally upper-cased, with optional
 * placeholder replacements. It translates in Awake, when replacements are set, and when the symbol
 * system reports a spawn through SymbolPrePostSpawnable. The pre-spawn and post-spawn hooks do
 * nothing.
 */
using System.Collections.Generic;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;

public class LocaliseText : MonoBehaviour, SymbolPrePostSpawnable
{
    [UISymbolField] public string TranslationKey;
    [UISymbolField] public bool upperCase;
    public Text TextObject;
    private Dictionary<string, string> replacements;

    public void Awake()
    {
        ApplyTranslations();
    }

    /// <summary>
    /// The dictionary is kept and reused by each later ApplyTranslations, including on spawn.
    /// Passing null returns to the plain translation.
    /// </summary>
    public void SetReplacements(Dictionary<string, string> replacements)
    {
        this.replacements = replacements;
        ApplyTranslations();
    }

    public void ApplyTranslations()
    {
        if (TextObject != null)
        {
            string text = string.Empty;
            if (this.replacements != null)
            {
                text = SALang.Tran(TranslationKey, replacements);
            }
            else
            {
                text = SALang.Tran(TranslationKey);
            }

            TextObject.text = text;
            // Upper-casing happens after substitution, so the replaced values are upper-cased as
            // well.
            if (upperCase && TextObject.text != null)
                TextObject.text = TextObject.text.ToUpper();
        }
    }

    public object PreSpawnSymbol()
    {
        return null;
    }

    public void PostSpawnSymbol(object preData, GameObject tempSpawnedObject)
    {

    }

    public void OnSymbolSpawned()
    {
        ApplyTranslations();
    }
}
