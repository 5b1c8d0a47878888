/*
 * Routes UI input callbacks to configured targets. While the component is enabled, each handler
 * walks actionConfigs and sends the configured message to every target whose category matches the
 * event. The argument passed is this component, the pressed state or the drag delta. Receivers are
 * optional, so a target without a matching method is skipped silently. AddTarget appends entries
 * at runtime and ignores a null target or an empty message.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAction : MonoBehaviour
{
	#region UIEventCategory
	public enum UIEventCategory
	{
		None,
		Hover,
		Press,
		Click,
		DoubleClick,
		Select,
		DragStart,
		Drop,
		Input,
		Tooltip,
		Scroll,
		Key,
		Drag,
	};
	#endregion


	#region Public or Private Inspector Variables or Constants

	[SerializeField]
	private List<UIActionConfigs> actionConfigs;

	#endregion



	#region Private Methods
	private void Fire(UIEventCategory eventCategory)
	{
		foreach (var config in actionConfigs)
		{
			// Several configs may share a category; every match fires, in list order.
			if (eventCategory.Equals(config.eventCategory))
			{
				config.target.SendMessage(config.message, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void FireWithBool(UIEventCategory eventCategory, bool isPressed)
	{
		foreach (var config in actionConfigs)
		{
			if (eventCategory.Equals(config.eventCategory))
			{
				config.target.SendMessage(config.message, isPressed, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void FireWithVector2(UIEventCategory eventCategory, Vector2 delta)
	{
		foreach (var config in actionConfigs)
		{
			if (eventCategory.Equals(config.eventCategory))
			{
				config.target.SendMessage(config.message, delta, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	#endregion

	#region Public Methods
	public void AddTarget(GameObject target, string message, UIEventCategory eventCategory)
	{
		if (target == null || string.IsNullOrEmpty(message))
		{
			return;
		}

		var config = new UIActionConfigs();
		config.target = target;
		config.message = message;
		config.eventCategory = eventCategory;

		actionConfigs.Add(config);
	}

	public void OnClick()
	{
		// Unity's SendMessage also reaches disabled components, so the enabled check here is
		// explicit.
		if (!enabled)
		{
			return;
		}

		Fire(UIEventCategory.Click);
	}

	public void OnPress(bool isPressed)
	{
		if (!enabled)
		{
			return;
		}

		FireWithBool(UIEventCategory.Press, isPressed);
	}

	public void OnDragStart()
	{
		if (!enabled)
		{
			return;
		}

		Fire(UIEventCategory.DragStart);
	}

	public void OnDrag(Vector2 delta)
	{
		if (!enabled)
		{
			return;
		}

		FireWithVector2(UIEventCategory.Drag, delta);
	}
	#endregion
}
