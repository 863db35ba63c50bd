/*
 * Fills one loading tip card with its image, a translated title and description, an optional arena
 * requirement amount, and the honor currency icon when that feature flag is on. Remove activates
 * the Outro object if one exists, and otherwise destroys the card at once. With an Outro, the card
 * is destroyed only when SequenceComplete is called.
 */
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.unityui;

public class LoadingTipSymbol : MonoBehaviour
{
    public Image MainImage;

    public OrcaTextSymbol Title;

    public OrcaTextSymbol Description;

    public UIAnimSequence Outro;

    public GameObject ArenaContainer;

    public Image SpannerImage;

    public OrcaTextSymbol ArenaRequirementValue;

    public void Populate(LoadingTipTemplate item)
    {
        if (MainImage != null && item.uiImage != null)
        {
            MainImage.SetIconAsset(item.uiImage);
        }

        if (Title != null)
        {
            Title.text = Lang.Tran(item.title);
        }

        if (Description != null)
        {
            Description.text = Lang.Tran(item.description);
        }

        if (ArenaContainer != null)
        {
            // A tip without an amount hides the arena container. A tip with one shows the
            // requirement value from ProgressionUtils.
            if (item.showAmountNeededForArena != null)
            {
                ArenaRequirementValue.text = StringUtils.AddCommasToInt(ProgressionUtils.GetRequirementValue(item.showAmountNeededForArena));
            }
            else
            {
                ArenaContainer.SetActive(false);
            }
        }

        // With the flag off, SpannerImage keeps the sprite it already has.
        if (SpannerImage != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
        {
            SpannerImage.SetIconAsset(Config.Shared.Settings.Currencies.honor.icon);
        }
    }

    public void Remove()
    {
        if (Outro != null)
        {
            Outro.gameObject.SetActive(true);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SequenceComplete()
    {
        Destroy(this.gameObject);
    }
}
