/// <summary>
/// Scenario title, damage name, score and stars passed when recording stops.
/// </summary>
public class RecorderMetadata
{
	public string ScenarioTitle
	{
		get;
		set;
	}

	public string DamageName
	{
		get;
		set;
	}

	public int Score
	{
		get;
		set;
	}

	public int Stars
	{
		get;
		set;
	}

	public bool Featured
	{
		get;
		set;
	}
}
