using UnityEngine;

/// <summary>
/// A slider whose widgets (frame, fill, thumb, its children) fade together through alpha.
/// </summary>
public class UICustomSlider : UISlider
{
	private float sliderAlpha = 1f;

	public float alpha
	{
		get { return sliderAlpha; }
		set
		{
			sliderAlpha = Mathf.Clamp01(value);
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = sliderAlpha;
			}
		}
	}
}
