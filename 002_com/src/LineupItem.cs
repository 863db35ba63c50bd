/*
 * Fills one row of a race lineup from a kart: the owner name, the character icon, and one of two
 * backgrounds, playerBG for a player-controlled kart that has an owner and otherBG for every other
 * kart.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineupItem : MonoBehaviour
{
    public OrcaTextSymbol textSymbol;
    public GameObject playerBG;
    public GameObject otherBG;

    public Image Icon;

    private bool isPlayer;

    /// <summary>
    /// The Owner name is read only when Owner is set, as with the icon below.
    /// </summary>
    public void Populate(KartEntity kart)
    {
        if (kart.Owner != null)
        {
            this.textSymbol.text = kart.Owner.Name;
        }

        isPlayer = kart.Owner != null && kart.IsPlayerControlled();
        GameObjectUtils.SetActiveIfExists(playerBG, isPlayer);
        GameObjectUtils.SetActiveIfExists(otherBG, !isPlayer);

        if (Icon && kart.Owner != null && kart.Owner.Character != null)
        {
            Sprite sprite = AssetLoader.GetInstance().Load<Sprite>(kart.Owner.Character.icon);
            // A failed load keeps the icon's current sprite rather than clearing it.
            if (sprite != null)
            {
                Icon.sprite = sprite;
            }
        }
    }
}
