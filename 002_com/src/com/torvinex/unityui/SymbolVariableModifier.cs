/*
 * Serializable entry naming a component, a field name and a modification type.
 */
using UnityEngine;
using System;

namespace com.torvinex.unityui
{
    [Serializable]
    public class SymbolVariableModifier
    {
        public Component Component;
        public string Field;
        public SymbolModType Type;
    }
}
