// ReSharper disable once CheckNamespace
namespace raksha
{
    /// <summary>
    /// Values are protobuf wire types that ProtoOutput ORs into the low three bits of each tag.
    /// </summary>
    public enum WireType
    {
        None = -1,
        Varint = 0,
        Fixed64 = 1,
        String = 2,
        StartGroup = 3,
        EndGroup = 4,
        Fixed32 = 5,
        SignedVarint = 8
    }
}
