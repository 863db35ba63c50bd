/// <summary>
/// A string tag identifying the UI element; the inspector reads the same tag as TalmeniaTagId.
/// </summary>
public interface ITaggedUI : jallanor.messages.ITalmeniaTagged
{
    string TagId { get; set; }

    string jallanor.messages.ITalmeniaTagged.TalmeniaTagId { get { return TagId; } set { TagId = value; } }
}
