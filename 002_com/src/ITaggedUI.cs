/// <summary>
/// A string tag identifying the UI element.
/// </summary>
public interface ITaggedUI
{
    string TagId { get; set; }
}
