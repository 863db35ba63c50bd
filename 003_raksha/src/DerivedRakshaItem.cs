namespace raksha
{
/// <summary>
/// Base of raksha items that stand in a field typed as one of their bases. RakshaJson writes a
/// "_type" hint for every type assignable to it, so the concrete type is read back.
/// </summary>
public
abstract class DerivedRakshaItem : RakshaItem
{
    public DerivedRakshaItem()
    {
    }

    public DerivedRakshaItem(RakshaRoot root)
        : base(root)
    {
    }
}
} //namespace raksha
