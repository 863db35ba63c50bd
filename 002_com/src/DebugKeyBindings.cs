/*
 * An empty class with no members, so constructing it does nothing beyond the allocation.
 */
using UnityEngine;

public class DebugKeyBindings
{

}
