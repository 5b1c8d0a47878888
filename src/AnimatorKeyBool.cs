/*
 * Serializable pairing of a string key with a boolean value.
 */
using System;
 
[Serializable]
public class AnimatorKeyBool
{
	public string keyName;
	public bool keyValue;
}
