using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// Specifies a property that can be set by a SymbolDefinition.
    /// For serialized/public fields, see UISymbolField.
    /// The property must be both readable and writable.
    /// </summary>
    [System.AttributeUsage (System.AttributeTargets.Property)]
    public class UISymbolProperty : SymbolVariable
    {
    }
}
