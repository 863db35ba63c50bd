using UnityEngine;
using System.Collections.Generic;

namespace com.torvinex.unityui
{
    /// <summary>
    /// Specifies something to change in a spawned symbol. 
    /// </summary>
    public sealed class SymbolDefinition : MonoBehaviour
    {
        public List<SymbolVariableModifier> Modifiers = new List<SymbolVariableModifier>();
    }
}
