/*
 * Formats an integer, adding digit-group separators from 1000 upward.
 */
using UnityEngine;
 
public class StringFormatUtilities
{
	public static string GetIntFormattedWithComma(int number)
	{
		string format = number >= 1000 ? "{0:0,0}" : "{0}";
		return string.Format(format, number);
	}
}
