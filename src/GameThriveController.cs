/*
 * Wraps the push service behind a prefab-backed singleton: Initialize starts the service and sets
 * IsInitialized from its callback, StartPushNotifications registers the device, and the SendTag
 * overloads send the tag's enum name with the value "1", a given string or another enum's name.
 */
using UnityEngine;
using System;

/// <summary>
/// Push notifications: starts the push service and sends it the player's tags.
/// </summary>
public class GameThriveController : MonoBehaviour
{
	private static GameThriveController mainController = null;

	private bool isInitialized = false;
	private string gtPushToken = null;

	#region Properties

	public static GameThriveController MainController
	{
		get
		{
			if (mainController == null)
			{
				// Loaded through SingletonUtilities from "Prefabs/" on the first access only.
				mainController = SingletonUtilities.GetInstance<GameThriveController>("Prefabs/", "GameThriveController");
			}

			return mainController;
		}
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	/// <summary>
	/// Empty until the device registers for notifications.
	/// </summary>
	public string GTPushToken
	{
		get { return gtPushToken; }
	}

	#endregion

	#region Public Methods

	public void Initialize()
	{
		// IsInitialized stays false until the service calls back.
		PushService.Start(() => isInitialized = true);
	}

	public void StartPushNotifications()
	{
		PushService.RegisterForPushNotifications();
	}

	public void SendTag(GameThriveTagSet tag)
	{
		PushService.SendTag(tag.ToString(), "1");
	}

	public void SendTag(GameThriveTagSet tag, string value)
	{
		PushService.SendTag(tag.ToString(), value);
	}

	public void SendTag(GameThriveTagSet tag, Enum value)
	{
		PushService.SendTag(tag.ToString(), value.ToString());
	}

	#endregion
}
