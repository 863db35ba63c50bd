/*
 * Fills one visual state of a map node from its template: name, number, prize icon and caption,
 * node image, and which of two road graphics shows. Each unset reference is skipped, and parts
 * with nothing to show are hidden.
 */
using System.Collections.Generic;
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.UI;


public class MapNodeSubItem : MonoBehaviour
{
	[SerializeField]
	private OrcaTextSymbol ItemName;
	[SerializeField]
	private OrcaTextSymbol ItemNumber;
	[SerializeField]
	private Image Prize;
	[SerializeField]
	private OrcaTextSymbol PrizeName;
	[SerializeField]
	private Image NodeImage;
	[SerializeField]
	private GameObject Road;
	[SerializeField]
	private GameObject AltRoad;

	public MapNodeTemplate Template;

	public void Populate(MapNodeTemplate template, bool alternate)
	{
		Template = template;
		// The map dialog flips alternate for each node, so consecutive nodes swap between Road and
		// AltRoad.
		if (Road != null)
		{
			Road.SetActive(!alternate);
		}
		if (AltRoad != null)
		{
			AltRoad.SetActive(alternate);
		}

		if (ItemName != null)
		{
			ItemName.text = Lang.Tran(template.name).ToUpper();
		}
		if (ItemNumber != null)
		{
			ItemNumber.text = StringUtils.AddCommasToInt((int)template.id);
		}
		if (Prize != null)
		{
			if (template.bonusReward != null)
			{
				Prize.gameObject.SetActive(true);
				UiUtils.SetIconReward(Prize, template.bonusReward);
			}
			else
			{
				Prize.gameObject.SetActive(false);
			}
		}
		if (PrizeName != null)
		{
			// The multiplayer-unlock node's caption takes priority over any bonus text. This
			// branch leaves the caption's active state as the prefab set it.
			if (Config.Shared.Settings.Meta != null && Config.Shared.Settings.Meta.multiplayerUnlockMapNode == template.id)
			{
				PrizeName.text = Lang.Tran("mult-unlock", "Unlock Multiplayer!").ToUpper();
			}
			else if (template.bonusReward != null)
			{
				PrizeName.gameObject.SetActive(true);
				UiUtils.SetTextReward(PrizeName, template.bonusReward, false);
				if (template.bonusReward.kart != null || template.bonusReward.character != null)
				{
					// SetTextReward has just written the reward text, which is read back here as
					// the prize placeholder, so the two steps must stay in this order. Kart or
					// character rewards read as unlocks; all other rewards read as rewards.
					PrizeName.text = Lang.Tran("node-unlocks", new Dictionary<string, string>() {{"prize", PrizeName.text}}, "Unlocks [prize]");
				}
				else
				{
					PrizeName.text = Lang.Tran("node-rwds", new Dictionary<string, string>() {{"prize", PrizeName.text}}, "Rewards [prize]");
				}
				PrizeName.text = PrizeName.text.ToUpper();
			}
			else
			{
				PrizeName.gameObject.SetActive(false);
			}
		}
		if (NodeImage != null)
		{
			if (template.nodeImage != null)
			{
				NodeImage.gameObject.SetActive(true);
				UiUtils.SetIconAsset(NodeImage, template.nodeImage);
			}
			else
			{
				NodeImage.gameObject.SetActive(false);
			}
		}
	}
}
