using UnityEngine;
using System.Collections.Generic;

namespace com.torvinex.unityui
{
    /// <summary>
    /// Instantiable prefab that can have its state dynamically modified by a SymbolDefinition (as long as the component properties are tagged with SymbolVariable).
    /// For example, this can allow you to instantiate a character image and change which article of clothing it's wearing.
    /// </summary>
    [ExecuteInEditMode]
    [SelectionBase]
    public sealed class SymbolReference : MonoBehaviour
    {
        public string SymbolName;

        public List<Component> spawnedComponents;
    }
}
