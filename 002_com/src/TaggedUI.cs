/*
 * Serialized tag ID, exposed through ITaggedUI's TagId, that tag-based lookups match against.
 */
using UnityEngine;

using jallanor.messages;

public class TaggedUI : MonoBehaviour, ITaggedUI
{
	[SerializeField] public string UITagId;
	[SerializeField] public TalmeniaUIElementType UIType;

	public string TagId
	{
		get
		{
			return UITagId;
		}
		set
		{
			UITagId = value;
		}
	}	
}
