/*
 * Plain class whose only member is an empty parameterless constructor.
 */
using UnityEngine;


public class ScenarioComposer {
	
	#region methods
	public ScenarioComposer() {

	}
		
	#endregion
}
