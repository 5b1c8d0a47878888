using System;

/// <summary>
/// Base of the inspector-editable dictionaries in Dictionary.cs.
/// </summary>
[Serializable]
public class EditorDictionary<TEntry, TKey, TValue>
{
}
