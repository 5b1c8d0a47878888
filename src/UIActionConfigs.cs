/*
 * One routing entry for UIAction: which target receives which message for which event category.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UIActionConfigs
{
	public GameObject target;
	public string message;
	public UIAction.UIEventCategory eventCategory;
}
