using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The input configuration of the keyboard.
/// </summary>
public class InputConfiguration
{
    private static List<InputMethodSet> inputMethods = null;

    /// <summary>
    /// Gets the available input methods for airplane control.
    /// </summary>
    /// <value>The input methods.</value>
	public static List<InputMethodSet> InputMethods
    {
		get
        {
			if(inputMethods == null)
            {
				// Built once on first access and then shared; callers get this same list, so
				// changes to it affect every later reader.
				inputMethods = new List<InputMethodSet>();
				inputMethods.Add(InputMethodSet.UI);
				inputMethods.Add(InputMethodSet.Acceleration);
			}

			return inputMethods;
		}
	}
}
