/*
 * Shows one map node by turning on the locked, completed or current sub-view that the player's map
 * progress calls for, picking a reward tooltip, and starting node animations when asked. Populate
 * must run first, because callers find the nodes to animate by comparing Template.
 */
using com.torvinex.orca.config;
using UnityEngine;
using com.torvinex.unityui;


public class MapNodeItem : MonoBehaviour
{
	[SerializeField]
	private MapNodeSubItem Locked;
	[SerializeField]
	private MapNodeSubItem Completed;
	[SerializeField]
	private MapNodeSubItem Current;
	[SerializeField]
	private MapNodeItemTooltip TooltipWithBonus;
	[SerializeField]
	private MapNodeItemTooltip TooltipNoBonus;
	[SerializeField]
	private UIAnimSequence CompletedAnim;
	[SerializeField]
	private UIAnimSequence UnlockedAnim;
	[SerializeField]
	private UIAnimSequence PrizeBounceAnim;

	public MapNodeTemplate Template;
	/// <summary>
	/// Set by the first DoPrizeBounce, so later calls do not restart the bounce, including calls
	/// that arrive every frame of a scroll.
	/// </summary>
	private bool prizeBounced;


	public void DoPrizeBounce()
	{
		if (!prizeBounced)
		{
			prizeBounced = true;
			if (PrizeBounceAnim != null)
			{
				PrizeBounceAnim.gameObject.SetActive(true);
			}
		}
	}

	public void Populate(MapNodeTemplate template, bool alternate)
	{
		Template = template;

		// Without a profile the three sub-views keep their prefab state and stay unpopulated. With
		// a profile, each sub-view is populated even when hidden.
		if (Session.HasProfile)
		{
			// check locked state.
			var map = Session.Instance.Profile.MapProgress;
			if (Locked != null)
			{
				Locked.gameObject.SetActive(map.IsNodeLocked(template));
				Locked.Populate(template, alternate);
			}
			if (Completed != null)
			{
				Completed.gameObject.SetActive(map.IsNodeComplete(template));
				Completed.Populate(template, alternate);
			}
			if (Current != null)
			{
				Current.gameObject.SetActive(map.IsNodeCurrent(template));
				Current.Populate(template, alternate);
			}

		}
		if (TooltipWithBonus != null)
		{
			// With no soft reward neither tooltip shows. Otherwise exactly one shows, depending on
			// whether a bonus reward exists.
			var showBonus = template.softReward > 0 && template.bonusReward != null;
			TooltipWithBonus.gameObject.SetActive(showBonus);
			if (showBonus)
			{
				TooltipWithBonus.Populate(template);
			}
		}
		if (TooltipNoBonus != null)
		{
			var showNoBonus = template.softReward > 0 && template.bonusReward == null;
			TooltipNoBonus.gameObject.SetActive(showNoBonus);
			if (showNoBonus)
			{
				TooltipNoBonus.Populate(template);
			}
		}
	}

	public void PlayUnlockedAnim()
	{
		if (UnlockedAnim != null)
		{
			UnlockedAnim.gameObject.SetActive(true);
		}
	}

	public void PlayCompletedAnim()
	{
		if (CompletedAnim != null)
		{
			CompletedAnim.gameObject.SetActive(true);
		}
	}
}
