/*
 * Command that clicks a UI element on request. It looks under RootUI.Instance for an ITaggedUI
 * whose TagId equals the input tag, then calls OnPointerClick on that object's
 * IPointerClickHandler and reports success or a failure message.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using jallanor.messages;

namespace Assets.Scripts.apetesso
{
	public class ApetessoButtonClick : com.torvinex.apelink.ApeLinkCommand<TalmeniaButtonClickInput, TalmeniaButtonClickResult>
	{
		public override string GetID()
		{
			return "ApetessoButtonClick";
		}

		private MonoBehaviour GetTagged(string tag)
		{
			// A null or empty tag returns null without searching, so Execute reports "not found".
			if (string.IsNullOrEmpty(tag))
				return null;
			// The as-cast yields null when the match is not a MonoBehaviour, which Execute also
			// treats as not found.
			return ArrayUtils.Find(RootUI.Instance.GetComponentsInChildren<ITaggedUI>(), (ITaggedUI tagged) => { return tagged.TagId == tag; }) as MonoBehaviour;
		}

		protected override void Execute(TalmeniaButtonClickInput input, Action<TalmeniaButtonClickResult> onResponse)
		{
			MonoBehaviour taggedUI = GetTagged(input.tag);

			if (taggedUI == null)
			{
				// Failure messages name input.path, not the tag that was looked up.
				onResponse(TalmeniaButtonClickResult.Fail(string.Format("Button {0} not found", input.path)));
				return;
			}

			// Only components on the matched object itself are checked.
			var clickable = taggedUI.GetComponent<IPointerClickHandler>();

			if (clickable != null)
			{
				var ped = new PointerEventData(EventSystem.current);
				clickable.OnPointerClick(ped);
				onResponse(TalmeniaButtonClickResult.Success);
				return;
			}

			onResponse(TalmeniaButtonClickResult.Fail(string.Format("No Clickable Component On {0}", input.path)));
		}
	}
}
