/*
 * Event arguments that carry a checkbox's checked state and its text; both can be set after
 * construction.
 */
using UnityEngine;
using System;

public class UICheckboxEventArgs : EventArgs 
{
	public UICheckboxEventArgs(bool isChecked, string text) 
	{
		IsChecked = isChecked;
		Text = text;
	}

	public bool IsChecked { get; set; }
	public string Text { get; set; }
}
