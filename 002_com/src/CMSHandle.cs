/*
 * Contract for objects filled from a config item T, which must derive from ProtoItem.
 */
using raksha;

public interface CMSHandle<T> where T : ProtoItem
{
    void Populate( T config );
}
