/*
 * Shows a reward tooltip only while the pointer is held down on a node, and fills its icons and
 * texts on the first press rather than when the node is built. Populate stores the node and hides
 * the tooltip; pointer down fills and shows it; pointer up or exit hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapNodeItemTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private GameObject Tooltip;
	[SerializeField]
	private Image SoftImage;
	[SerializeField]
	private Image BonusImage;
	[SerializeField]
	private OrcaTextSymbol SoftText;
	[SerializeField]
	private OrcaTextSymbol BonusText;

	private com.torvinex.orca.config.MapNodeTemplate node;
	/// <summary>
	/// Set on the first fill, so repeated presses skip the icon and text work.
	/// </summary>
	private bool populated;

	public void Populate(com.torvinex.orca.config.MapNodeTemplate node)
	{
		this.node = node;
		if (Tooltip != null)
		{
			Tooltip.SetActive(false);
		}
	}

	private void DoPopulate()
	{
		if (node != null && !populated)
		{
			populated = true;
			if (BonusImage != null)
			{
				UiUtils.SetIconReward(BonusImage, node.bonusReward);
			}
			if (BonusText != null)
			{
				UiUtils.SetTextReward(BonusText, node.bonusReward, false);
			}
			// Wraps the soft amount in a new reward template so the same icon and text helpers
			// that draw the bonus can draw it too.
			var softGen = new com.torvinex.orca.config.GenericRewardTemplate();
			softGen.soft = node.softReward;
			if (SoftImage != null)
			{
				UiUtils.SetIconReward(SoftImage, softGen);
			}
			if (SoftText != null)
			{
				UiUtils.SetTextReward(SoftText, softGen, true);
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (Tooltip != null)
		{
			Tooltip.SetActive(false);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Tooltip != null)
		{
			DoPopulate();
			Tooltip.SetActive(true);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (Tooltip != null)
		{
			Tooltip.SetActive(false);
		}
	}
}
