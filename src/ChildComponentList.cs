using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The components of one type found on an object and its children, collected once.
/// </summary>
public class ChildComponentList<T> : IEnumerable<T>
{
    private List<T> components;

    public ChildComponentList(GameObject parent, bool includeInactive)
    {
        components = new List<T>(parent.GetComponentsInChildren<T>(includeInactive));
    }

    public T this[int index]
    {
        get { return components[index]; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        return components.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
