using UnityEngine;

/// <summary>
/// One player in the multiplayer room list: name, power and whether the player is ready.
/// </summary>
public class PlayerRoomItem : MonoBehaviour
{
	public OrcaTextSymbol Name;
	public OrcaTextSymbol Power;
	public GameObject Ready;
	public GameObject NotReady;

	public void Populate(PlayerProfile player)
	{
		if (player == null)
		{
			return;
		}

		if (Name != null)
		{
			Name.text = player.Name;
		}
		if (Power != null)
		{
			Power.text = StringUtils.AddCommasToInt(player.Power);
		}

		bool ready = player.Multiplayer.State == PlayerMultiplayer.PlayerState.InRoomReady;
		GameObjectUtils.SetActiveIfExists(Ready, ready);
		GameObjectUtils.SetActiveIfExists(NotReady, !ready);
	}
}
