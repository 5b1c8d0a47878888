using System;
using System.Collections.Generic;

/// <summary>
/// SS Editor Dictionary Entry
/// </summary>
[Serializable]
public class SSEditorDictionaryEntry : EditorDictionaryEntry<string, string> {}
/// <summary>
/// SS Dictionary
/// </summary>
[Serializable]
public class SSDictionary : EditorDictionary<SSEditorDictionaryEntry, string, string> {}

/// <summary>
/// SI Editor Dictionary Entry
/// </summary>
[Serializable]
public class SIEditorDictionaryEntry : EditorDictionaryEntry<string, int> {}
/// <summary>
/// SI Dictionary
/// </summary>
[Serializable]
public class SIDictionary : EditorDictionary<SIEditorDictionaryEntry, string, int> {}

/// <summary>
/// SF Editor Dictionary Entry
/// </summary>
[Serializable]
public class SFEditorDictionaryEntry : EditorDictionaryEntry<string, float> {}
/// <summary>
/// SF Dictionary
/// </summary>
[Serializable]
public class SFDictionary : EditorDictionary<SFEditorDictionaryEntry, string, float> {}

/// <summary>
/// SG Editor Dictionary Entry
/// </summary>
[Serializable]
public class SGEditorDictionaryEntry : EditorDictionaryEntry<string, UnityEngine.GameObject> {}
/// <summary>
/// SG Dictionary
/// </summary>
[Serializable]
public class SGDictionary : EditorDictionary<SGEditorDictionaryEntry, string, UnityEngine.GameObject> {}

/// <summary>
/// Editor Dictionary Entry
/// </summary>
[Serializable]
public class EditorDictionaryEntry<TKey, TValue>
{
    /// <summary>
    /// Public fields so Unity can serialize entries; Unity does not show generic dictionaries in
    /// the inspector.
    /// </summary>
    public TKey key;
    public TValue value;
}

/// <summary>
/// Only a serializable data holder with no behaviour of its own.
/// </summary>
[Serializable]
public class EmoticonConfigs
{
    public string text;
    public string replacer;
    public List<UISprite> sprites;
    public List<string> spriteNames;
}
