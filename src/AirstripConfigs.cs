using UnityEngine;

/// <summary>
/// Airstrip scenario configs. Contains name, scenario display, environment visibility and the airstrip itself.
/// </summary>
public class AirstripConfigs : RatingConfigs
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AirstripConfigs"/> class.
	/// </summary>
	public AirstripConfigs ()
	{
	}

	/// <summary>
	/// Gets or sets the name of the scenario.
	/// </summary>
	/// <value>The name of the scenario.</value>
	public string ScenarioName { get; set; }
    /// <summary>
    /// Gets or sets the name of the scenario show in UI.
    /// </summary>
    /// <value>The name of the scenario show in UI.</value>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the license set which is needed to select scenario.
    /// </summary>
    public LicenseSet LicenseSet { get; set; }

}
