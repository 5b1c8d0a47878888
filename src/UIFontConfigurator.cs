/*
 * Maps a FontSizeSet value to a fixed pixel size and applies it to the UILabel on the same object.
 * The lookup table is built on first access and reused after that. SetupLable writes the size
 * chosen by the serialized fontSizeSet; for example, M gives 45.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UILabel))]
public class UIFontConfigurator : MonoBehaviour 
{
	[SerializeField]
	private FontSizeSet fontSizeSet;
	private Dictionary<FontSizeSet, int> fontSizes;
	
	private UILabel TargetLable
	{
		get
		{
			return GetComponent<UILabel>();
		}
	}
	private Dictionary<FontSizeSet, int> FontSizes
	{
		get
		{
			if (fontSizes == null)
			{
				fontSizes = new Dictionary<FontSizeSet, int>();
				fontSizes.Add(FontSizeSet.None, 0);
				fontSizes.Add(FontSizeSet.XS, 15);
				fontSizes.Add(FontSizeSet.S, 25);
				fontSizes.Add(FontSizeSet.SM, 35);
				fontSizes.Add(FontSizeSet.M, 45);
				fontSizes.Add(FontSizeSet.ML, 60);
				fontSizes.Add(FontSizeSet.L, 75);
				fontSizes.Add(FontSizeSet.XL, 150);
			}
			return fontSizes;
		}
	}
	private int FontSize
	{
		get
		{
			// The dictionary indexer throws KeyNotFoundException for any value that is not in the
			// table.
			return FontSizes[fontSizeSet];
		}
	}
	private void SetupLable()
	{
		if (TargetLable == null)
		{
			return;
		}	
		TargetLable.fontSize = FontSize;
	}
}
