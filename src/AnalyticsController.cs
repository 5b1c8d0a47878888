/*
 * Builds event names from an AnalyticsMainEventSet and its enum details, then logs them with a
 * value to AnalyticsService. Purchases, progression and the landings dimension go to their own
 * service calls. The shared controller is found or created once through SingletonUtilities and
 * kept in a static field. IsInitialized turns true only when the service's start callback runs,
 * and the notify methods log whether or not it has.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Turns the game's analytics calls into named events and hands them to the analytics service.
/// </summary>
public class AnalyticsController : MonoBehaviour
{
	/// <summary>
	/// Cache for MainController; it is filled on first read, and later reads return the same
	/// instance.
	/// </summary>
	private static AnalyticsController mainController = null;

	private bool isInitialized = false;

	#region Properties

	public static AnalyticsController MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<AnalyticsController>("Prefabs/", "AnalyticsController");
			}

			return mainController;
		}
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	#endregion

	#region Public Methods

	public void Initialize()
	{
		// The flag is set inside the callback, so IsInitialized stays false until the service
		// answers, not when Start returns.
		AnalyticsService.Start(() => isInitialized = true);
	}

	/// <summary>
	/// With no details this logs the main event's name alone, with value 0.
	/// </summary>
	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, params Enum[] details)
	{
		AnalyticsService.LogEvent(EventName(mainEvent, details), 0f);
	}

	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, float value)
	{
		AnalyticsService.LogEvent(EventName(mainEvent), value);
	}

	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, Enum minorEvent, float value)
	{
		AnalyticsService.LogEvent(EventName(mainEvent, minorEvent), value);
	}

	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, Enum minorEvent, string label)
	{
		// The label goes after a colon on the built name, so a main event Main with minor A and
		// label x logs Main:A:x.
		AnalyticsService.LogEvent(EventName(mainEvent, minorEvent) + ":" + label, 0f);
	}

	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, Enum first, Enum second, float value)
	{
		AnalyticsService.LogEvent(EventName(mainEvent, first, second), value);
	}

	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, Enum first, Enum second, Enum third, float value)
	{
		AnalyticsService.LogEvent(EventName(mainEvent, first, second, third), value);
	}

	public void NotifyAnalyticEvent(AnalyticsMainEventSet mainEvent, Enum first, Enum second, Enum third, Enum fourth, float value)
	{
		AnalyticsService.LogEvent(EventName(mainEvent, first, second, third, fourth), value);
	}

	public void NotifyAnalyticBusinessLicenseEvent(LicenseSet license, string currency, float price)
	{
		// The license's enum name is the product name sent with the price and currency.
		AnalyticsService.LogBusinessEvent(license.ToString(), currency, price);
	}

	public void NotifyAnalyticBusinessSceneryEvent(MissionPackSet missionPack, string currency, float price)
	{
		AnalyticsService.LogBusinessEvent(missionPack.ToString(), currency, price);
	}

	public void NotifyAnalyticBusinessRechargeEvent(string currency, float price)
	{
		AnalyticsService.LogBusinessEvent("Recharge", currency, price);
	}

	public void NotifyAnalyticsProgression(DriverClassSet oldClass, DriverClassSet newClass)
	{
		// Logs Progression:old:new, each class by its enum name, with value 0.
		AnalyticsService.LogEvent("Progression:" + oldClass + ":" + newClass, 0f);
	}

	public void NotifyCompletedLandingsDimension(int completedLandings)
	{
		// The count is sent as decimal text, for example 12 as "12".
		AnalyticsService.SetDimension("CompletedLandings", completedLandings.ToString());
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Main event names ending in an underscore take the next part as a suffix (Scenery_SanFrancisco);
	/// other parts are joined with a colon.
	/// </summary>
	private string EventName(AnalyticsMainEventSet mainEvent, params Enum[] details)
	{
		// For Scenery_ with detail SanFrancisco the last character is an underscore, so no colon
		// is added: Scenery_SanFrancisco. For Main with details A and B each part gets a colon:
		// Main:A:B. Only the character just before each part is checked, so a detail that ends in
		// an underscore also joins the next detail with no colon.
		StringBuilder name = new StringBuilder(mainEvent.ToString());
		foreach (Enum detail in details)
		{
			if (name[name.Length - 1] != '_')
			{
				name.Append(':');
			}
			name.Append(detail);
		}

		return name.ToString();
	}

	#endregion
}
