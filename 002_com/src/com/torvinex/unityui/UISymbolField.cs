using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// Specifies a variable that can be set by a SymbolDefinition. SymbolField is suitable for serialized variables. 
    /// For non-serialized variables, see UISymbolProperty.
    /// </summary>
    [System.AttributeUsage (System.AttributeTargets.Field)]
    public class UISymbolField : SymbolVariable
    {
    }
}
