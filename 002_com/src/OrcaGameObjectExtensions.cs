using System.Collections.Generic;

using UnityEngine;

public static class OrcaGameObjectExtensions
{
    public static void DisableRenderers(this GameObject go)
    {
        // The default overload includes the object itself but skips inactive children.
        foreach( Renderer r in go.GetComponentsInChildren<Renderer>() )
        {
            r.enabled = false;
        }
    }

    /// <summary>
    /// Sets the layer on t itself, then recurses depth-first through every descendant.
    /// </summary>
    public static void SetLayerToChildren(this Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for(int i = t.childCount - 1; i >= 0; i--)
        {            
            SetLayerToChildren(t.GetChild(i), layer);
        }
    }


    // Iterate over parent GameObjects of a given GameObject.
    public static IEnumerable<GameObject> GetParents(this GameObject go)
    {
        var loop_transform = go.transform.parent;

        while (loop_transform != null)
        {
            yield return loop_transform.gameObject;
            loop_transform = loop_transform.parent;
        }
    }

    // Iterate over a given GameObject and its parent GameObjects.
    public static IEnumerable<GameObject> GetParentsInclusive(this GameObject go)
    {
        var loop_transform = go.transform;

        while (loop_transform != null)
        {
            yield return loop_transform.gameObject;
            loop_transform = loop_transform.parent;
        }
    }

    /// <summary>
    /// The first T found going up from go's parent, or from go itself when inclusive; inactive
    /// objects are searched too. Null when there is none.
    /// </summary>
    public static T GetComponentInParents<T>(this GameObject go, bool inclusive) where T : Component
    {
        foreach (var parent in inclusive ? go.GetParentsInclusive() : go.GetParents())
        {
            var component = parent.GetComponent<T>();
            if (component)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first child whose name matches exactly, or null.
    /// </summary>
    public static GameObject ExistsInChildren(this GameObject go, string name)
    {
        var children = go.GetChildren();
        foreach (var child in children)
        {
            if (child.name == name)
            {
                return child;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the component of type T on go, adding one first when there is none.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        return component ? component : go.AddComponent<T>();
    }

    // The direct children of go, in sibling order.
    public static List<GameObject> GetChildren(this GameObject go)
    {
        var children = new List<GameObject>();
        foreach (Transform child in go.transform)
        {
            children.Add(child.gameObject);
        }
        return children;
    }

    /// <summary>
    /// The names from the root down to go, joined by "/", e.g. "Canvas/Menu/Play".
    /// </summary>
    public static string GetHierarchicalPath(this GameObject go)
    {
        var path = go.name;
        foreach (var parent in go.GetParents())
        {
            path = parent.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// Parents t under parent keeping its local position, rotation and scale.
    /// </summary>
    public static void SetParentLocal(this Transform t, Transform parent)
    {
        t.SetParent(parent, false);
    }

    /// <summary>
    /// Stretches rt over the whole of its parent: anchors at the parent's corners, no offsets.
    /// </summary>
    public static void StretchToParent(this RectTransform rt)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;
    }

    public static void DestroyImmediateChildren(this GameObject go)
    {
        GameObjectUtils.DestroyChildren(go, true);
    }
}
