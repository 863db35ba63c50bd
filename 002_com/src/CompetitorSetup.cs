/*
 * Plain data holder for one competitor's race setup: the kart and its level, skin, tint,
 * character, type, start position, name, player, AI ability, speed and power.
 */
using System;
using com.torvinex.orca.config;

public class CompetitorSetup
{
	public int KartLevel;
	public KartTemplate Kart;
	public KartSkinTemplate KartSkin;
	public KartTintTemplate KartTint;
	public CharacterTemplate Character;
	public com.torvinex.orca.model.CompetitorType Type;
	public int StartPosition;
	public string Name;
	public string Clide;
	public PlayerMultiplayer Player;
	public AiAbilityTemplate AiAbility;

	public float Speed;
	public int PlayerPower;
}
