using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using com.torvinex.orca.config;
using com.torvinex.unityui;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scrolling map of progress nodes that animates toward the current or next prize node when opened.
/// </summary>
public class MapMetaDialog : OrcaDialog
{
	public UIAnimSequence Intro;
	public MapNodeItem[] NodePrefab;
	public OrcaButton RaceButton;
	public GameObject ItemList;
	public ScrollRect Scroller;

	private List<MapNodeItem> nodeItems;

	private bool loading;
	private float totalHeight;
	private float nodeHeight;

	// Wait x seconds before new prize pre-anim.
	public float NextPrizeAnimWaitSeconds = 0.5f;
	// How long to animate node position for.
	public float NextPrizeAnimTimeSeconds = 1.2f;

	/// <summary>
	/// These static flags outlive dialog instances. QueueShow sets them, and ShowIfQueued consumes
	/// them.
	/// </summary>
	private static bool wonLast = false;
	private static bool lostLast = false;

	/// <summary>
	/// Returns null when nothing is queued. The flags are cleared only if a dialog was actually
	/// created.
	/// </summary>
	public static MapMetaDialog ShowIfQueued()
	{
		if (wonLast || lostLast)
		{
			var dlg = RootUI.Instance.AddDialogAsset<MapMetaDialog>(Config.Shared.Settings.UI.mapMetaMenu);
			if (dlg != null)
			{
				// Immediately start the intro animation as it'll take a while
				// for the game data to load.
				if (dlg.Intro != null)
				{
					dlg.Intro.gameObject.SetActive(false);
				}
				dlg.Init();
				if (wonLast)
				{
					dlg.DoWonNodeAnim();
				}
				else
				{
					dlg.DoIntroNodeAnim();
				}
				wonLast = false;
				lostLast = false;
			}
			return dlg;
		}
		return null;
	}

	public static void ShowInstant()
	{
		// Immediately start the intro animation as it'll take a while
		// for the game data to load.
		var dlg = RootUI.Instance.AddDialogAsset<MapMetaDialog>(Config.Shared.Settings.UI.mapMetaMenu);
		if (dlg != null)
		{
			if (dlg.Intro != null)
			{
				dlg.Intro.gameObject.SetActive(false);
			}
			dlg.Init();
			dlg.JumpToCurrentNode();
		}
	}

	public static MapMetaDialog Show()
	{
		if (wonLast || lostLast)
		{
			return ShowIfQueued();
		}
		var dlg = RootUI.Instance.AddDialogAsset<MapMetaDialog>(Config.Shared.Settings.UI.mapMetaMenu);
		if (dlg != null)
		{
			dlg.Init();
			dlg.DoIntroNodeAnim();
		}
		return dlg;
	}

	private void Init()
	{
		StartCoroutine(PopulateNodes());
	}

	/// <summary>
	/// Builds one item per configured map node in id order. loading stays true until every item
	/// exists, and the scroll animation waits on it.
	/// </summary>
	public IEnumerator PopulateNodes()
	{
		loading = true;
		// Figure out if this is the first meta menu the player has ever loaded.
		var tutorialProg = !Session.HasProfile ? null : Session.Instance.Profile.TutorialProgress;
		if (tutorialProg != null && tutorialProg.GetTutorialRaceIndex() == 2)
		{
			OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.MetaMenuLoads);
		}
		if (RaceButton != null)
		{
			var node = Session.Instance.Profile.MapProgress.GetCurrentNode();
			// If we're at the current node we can't race it, because it's completed.
			if (node == null)
			{
				RaceButton.interactable = false;
			}
		}

		TutorialUtils.DestroyPointer();

		//Gather information
		var templates = Config.Shared.MapNodes.ToList();
		templates.Sort((n1, n2) =>
		{
			return (int)(n1.id - n2.id);
		});

		// Find height info.
		nodeHeight = 250;
		int totalItems = templates.Count;
		totalHeight = nodeHeight * Mathf.Max(0, totalItems);
		totalHeight -= 700;

		// Init the scroll area.
		var rect = ItemList.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, totalHeight);

		// Init items.
		nodeItems = new List<MapNodeItem>();
		int count = 0;
		bool alternate = false;
		// The first node sits lowest at -250*(n-1), and each next one is 250 higher, so the last
		// sits at 0.
		float height = -nodeHeight * (totalItems - 1);

		foreach (var node in templates)
		{
			// Prefabs are used in rotation, one per node.
			if (count >= NodePrefab.Length)
			{
				count = 0;
			}
			var newItem = Instantiate(NodePrefab[count]) as MapNodeItem;
			newItem.Populate(node, alternate);

			newItem.transform.SetParent(ItemList.transform, false);
			newItem.gameObject.SetActive(true);
			newItem.transform.SetAsLastSibling();

			var rct = newItem.GetComponent<RectTransform>();
			rct.anchoredPosition = new Vector2(rct.anchoredPosition.x, height);
			height += nodeHeight;

			nodeItems.Add(newItem);
			count++;

			alternate = !alternate;
			// Yields every second node to spread creation over frames.
			if (alternate)
			{
				//Skip n frames between each to reduce initial loading time.
				yield return new WaitForEndOfFrame();
			}
		}
		// Keeps nodeItems in id order for the index lookup in JumpToNode.
		nodeItems.Sort((n1, n2) =>
		{
			return (int)(n1.Template.id - n2.Template.id);
		});
		loading = false;
	}

	//Animations
	private void DoWonNodeAnim()
	{
		if (Session.HasProfile)
		{
			// find prize node that we've won.
			MapNodeTemplate prize = null;
			MapNodeTemplate won = null;
			int currentId = Session.Instance.Profile.MapProgress.GetCurrentNodeId();
			// The won node is taken to be the one whose id is just below the current node.
			int wonId = currentId - 1;
			foreach (var node in Config.Shared.MapNodes)
			{
				if (node.id == currentId)
				{
					prize = node;
				}
				if (node.id == wonId)
				{
					won = node;
				}
			}
			if (prize != null && won != null)
			{
				// Do node anims.
				if (nodeItems != null)
				{
					foreach (var nodeItem in nodeItems)
					{
						if (nodeItem != null)
						{
							if (nodeItem.Template == prize)
							{
								nodeItem.PlayUnlockedAnim();
							}
							else if (nodeItem.Template == won)
							{
								nodeItem.PlayCompletedAnim();
							}
						}
					}
				}
				// Scrolls from the won node up to the newly reached prize node.
				StartCoroutine(DoNodePosAnimation((float)won.id, (float)prize.id));
			}
			else
			{
				// Oh fuck.
				DoIntroNodeAnim();
			}
		}
	}

	private void DoIntroNodeAnim()
	{
		if (Session.HasProfile)
		{
			// find prize node that we've won.
			MapNodeTemplate next = null;
			MapNodeTemplate after = null;
			var current = Session.Instance.Profile.MapProgress.GetCurrentNode();

			if (current != null)
			{
				// Find the next prize node which hasn't been won.
				foreach (var node in Config.Shared.MapNodes)
				{
					// Is it after this.
					if (node.id > current.id)
					{
						// Is it the closest we've done so far.
						if (next == null || next.id > node.id)
						{
							// And is it a prize node.
							if (node.bonusReward != null)
							{
								// Then save it.
								next = node;
							}
						}
						// Do the same for the one after this.
						if (next != null && node.id > next.id)
						{
							// Is it the closest we've done so far.
							if (after == null || after.id > node.id)
							{
								// And is it a prize node.
								if (node.bonusReward != null)
								{
									// Then save it.
									after = node;
								}
							}
						}
					}
				}

				// The scroll starts at the second upcoming prize node if there is one, otherwise
				// the first, then moves back to the current node.
				if (after != null)
				{
					next = after;
				}
				if (next == null)
				{
					// Hmm, no next node, just reset to where we are.
					JumpToCurrentNode();
				}
				else
				{
					StartCoroutine(DoNodePosAnimation((float)next.id, (float)current.id));
				}
			}
		}
	}

	private IEnumerator DoNodePosAnimation(float start, float end)
	{
		float current = start;

		JumpToNode(current);
		// The pause runs first, then the wait for loading, so the pause may overlap node creation.
		yield return new WaitForSeconds(NextPrizeAnimWaitSeconds);

		// Ensure we're not still loading.
		while (loading)
		{
			yield return new WaitForEndOfFrame();
		}

		float time = Time.time;
		float timePassed = 0;
		while (timePassed < 1)
		{
			// timePassed can pass 1 on the last frame; Lerp clamps it, so the scroll ends exactly
			// on end.
			timePassed = (Time.time - time) / NextPrizeAnimTimeSeconds;
			current = Mathf.Lerp(start, end, timePassed);
			JumpToNode(current, true);
			yield return new WaitForEndOfFrame();
		}

		// Check to see if we need to do a post tutorial win and do it.
		var dlg = PostTutorialDialog.ShowIfAppropriate();
		if (dlg != null)
		{
			// Put canvases into a higher sorting (Hacky!)
			var canvases = gameObject.GetComponentsInChildren<Canvas>();
			foreach (var can in canvases)
			{
				can.overrideSorting = false;
			}
			var perts = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var part in perts)
			{
				part.gameObject.SetActive(false);
			}
			// Hook into closed event to reset canvases, lol.
			dlg.Closed += delegate(SABaseDialog dialog) {
				foreach (var can in canvases)
				{
					can.overrideSorting = true;
				}
				foreach(var part in perts) {
					part.gameObject.SetActive(true);
				}
			};
		}
	}

	private void JumpToCurrentNode()
	{
		if (Session.HasProfile)
		{
			int id = Session.Instance.Profile.MapProgress.GetCurrentNodeId();
			JumpToNode(id);
		}
	}

	private void JumpToNode(float node, bool withBounce = false)
	{
		// calc normalised position.
		if (Scroller != null)
		{
			// Normalised scroll is (node - 1.2) * 250 / totalHeight, clamped to 0..1. For example,
			// node 5 with height 4300 gives about 0.221.
			float normalPos = ((node - 1.2f) * nodeHeight) / totalHeight;
			normalPos = Mathf.Clamp(normalPos, 0, 1);
			Scroller.verticalNormalizedPosition = normalPos;
		}
		// do bounce anim.
		if (withBounce)
		{
			// The rounded node id is used directly as a list index, so ids and positions must line
			// up.
			var index = Mathf.RoundToInt(node);
			if (index >= 0 && nodeItems != null && index < nodeItems.Count)
			{
				var item = nodeItems[index];
				if (item != null)
				{
					item.DoPrizeBounce();
				}
			}
		}
	}

	//Buttons
	public void RaceClicked()
	{
		CloseImmediate();
		// Figure out if this is the first race the player has started.
		var tutorialProg = !Session.HasProfile ? null : Session.Instance.Profile.TutorialProgress;
		if (tutorialProg != null && tutorialProg.GetTutorialRaceIndex() == 0)
		{
			OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.FirstRaceNow);
		}
		// Make sure the player is racing the correct track.
		var node = Session.Instance.Profile.MapProgress.GetCurrentNode();
		if (node != null)
		{
			// Hooked this into BaseMenu.Start. Will happen automatically shortly.
			LoadOutMenuMapNode.Show(node);
		}
	}

	/// <summary>
	/// Only the latest result is kept; each call overwrites the other flag.
	/// </summary>
	public static void QueueShow(bool wonLastTime)
	{
		if (wonLastTime)
		{
			wonLast = true;
			lostLast = false;
		}
		else
		{
			lostLast = true;
			wonLast = false;
		}
	}
}
