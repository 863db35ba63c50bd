/*
 * Fills a hit notice from one attack. It writes a sentence naming who hit whom with which weapon,
 * shows a good or bad marker depending on whether the player attacked, and sets the weapon icon
 * and the other competitor's icon. Nothing changes if the attacker, defender or weapon is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// One of the in race hud pieces.
/// </summary>
public class RaceHudWeaponHitInfo : MonoBehaviour
{
	public RawImage Player;
	public RawImage Weapon;
	public GameObject Good;
	public GameObject Bad;
	public OrcaTextSymbol Text;

	public void AttackHappened(CompetitorSetup attacker, CompetitorSetup defender, bool attackerWasPlayer, com.torvinex.orca.config.WeaponTemplate weapon)
	{
		if (attacker != null && defender != null && weapon != null)
		{
			// Details.
			string targetName = attackerWasPlayer ? defender.Name : Lang.Tran("you", "you");
			string ownerName = !attackerWasPlayer ? attacker.Name : Lang.Tran("you", "you");
			// Do the graphics.
			if (Text != null)
			{
				Text.text = Lang.Tran("wpn-hit-info", new Dictionary<string, string>()
				{
					{"owner", ownerName},
					{"target", targetName},
					{"weapon", Lang.Tran(weapon.name)}
				}, "[owner] hit [target] with [weapon]");
				Text.gameObject.SetActive(true);
			}
			if (Good != null)
			{
				Good.SetActive(attackerWasPlayer);
			}
			if (Bad != null)
			{
				Bad.SetActive(!attackerWasPlayer);
			}
			if (Player != null)
			{
				if (attackerWasPlayer)
				{
					UiUtils.SetIconAsset(Player, defender.Character.icon);
				}
				else
				{
					UiUtils.SetIconAsset(Player, attacker.Character.icon);
				}
			}
			if (Weapon != null)
			{
				UiUtils.SetIconAsset(Weapon, weapon.icon);
			}
		}
	}
}
