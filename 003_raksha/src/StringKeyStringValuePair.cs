/*
 * An item holding a string key and a string value, serialized as fields 1 and 2.
 */
using System.ComponentModel;

namespace raksha
{
public
class StringKeyStringValuePair : RakshaItem
{
    public string key = string.Empty;
    [DefaultValue("")]
    public string value = string.Empty;

    public StringKeyStringValuePair()
    {
    }

    public StringKeyStringValuePair(RakshaRoot root)
        : base(root)
    {
    }

    /// <summary>
    /// Field numbers match Write; unknown fields are skipped so the next header read stays aligned.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case 1:
            key = _input.ReadString();
            break;

        case 2:
            value = _input.ReadString();
            break;

        default:
            _input.Skip();
            break;
        }
    }

    /// <summary>
    /// Empty strings are omitted, so a field that was never read keeps its empty default.
    /// </summary>
    public override void Write(ProtoOutput _output)
    {
        if (!string.IsNullOrEmpty(key)) {
            _output.Write(1, key);
        }
        if (!string.IsNullOrEmpty(value)) {
            _output.Write(2, value);
        }
    }
}
} //namespace raksha
