using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Values a build keeps for debugging: the autopilot's last input vector and the panic values
/// tuned per license in the debug panel.
/// </summary>
public class BuildInfo : MonoBehaviour
{
	private static BuildInfo mainController = null;

	private Vector3 autopilotVector = Vector3.zero;
	private Dictionary<LicenseSet, Dictionary<DebugParameterSet, float>> debugLicenseParameters = new Dictionary<LicenseSet, Dictionary<DebugParameterSet, float>>();

	#region Properties

	public static BuildInfo MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<BuildInfo>("Prefabs/", "BuildInfo");
			}

			return mainController;
		}
	}

	public Vector3 AutopilotVector
	{
		get { return autopilotVector; }
		set { autopilotVector = value; }
	}

	#endregion

	#region Public Methods

	public void SetDebugLicenseParameterValue(LicenseSet license, DebugParameterSet parameter, float value)
	{
		if (!debugLicenseParameters.ContainsKey(license))
		{
			debugLicenseParameters[license] = new Dictionary<DebugParameterSet, float>();
		}
		debugLicenseParameters[license][parameter] = value;
	}

	#endregion
}
