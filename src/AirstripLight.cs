/*
 * Shows the one configured light set that matches a requested set and lets its flashing meshes be
 * switched on and off. SetupMainLight first hides every light root. It then picks the matching
 * entry from the inspector list, destroys every other root, and shows the chosen root with its
 * main and flash meshes. ToggleLightAnimationMesh then acts on that stored entry only.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A class to handle the airstrip's light mesh showing the controller tower's lighting state.
/// </summary>
public class AirstripLight : MonoBehaviour {

    // "Inspector serialized" variables

    #region member variables

    [SerializeField]
    private List<AirstripLightObjectConfigs> lightsConfigs;

	#endregion

    /// <summary>
    /// Written by SetupMainLight and read by ToggleLightAnimationMesh, so setup has to run before
    /// any toggle.
    /// </summary>
    private AirstripLightObjectConfigs lightMainConfigs;

    // methods

	private void LightsOff() {

		foreach(AirstripLightObjectConfigs alc  in this.lightsConfigs) {

			alc.lightRoot.SetActive(false);
		}
	}

	public void SetupMainLight(AirstripLightSet lightSet) {

		LightsOff();

		this.lightMainConfigs = GetAirstripLightObjectConfigsFromSet(lightSet);
		this.lightMainConfigs.lightRoot.SetActive(true);

		// Main and flash children are reactivated explicitly, since an earlier toggle may have
		// left the flash meshes off.
		foreach (MeshRenderer mr in this.lightMainConfigs.mainMeshes) {
			mr.gameObject.SetActive(true);
		}
		
		foreach (MeshRenderer mr in this.lightMainConfigs.flashMeshes) {
			mr.gameObject.SetActive(true);
		}
	}

	public void ToggleLightAnimationMesh(bool on) {

		foreach (MeshRenderer mr in this.lightMainConfigs.flashMeshes) {
			mr.gameObject.SetActive(on);
		}
	}

	private AirstripLightObjectConfigs GetAirstripLightObjectConfigsFromSet(AirstripLightSet lightSet) {

		AirstripLightObjectConfigs lightMainConfigs = null;

		// If several entries share the requested set, the last match wins; each non-matching
		// entry's root is destroyed, not merely hidden.
		foreach (AirstripLightObjectConfigs alc in this.lightsConfigs) {

			if (alc.lightSet.Equals(lightSet)) {
				lightMainConfigs = alc;
			}
			else {
				Destroy(alc.lightRoot.gameObject);
			}
		}
				
		return lightMainConfigs;
	}
}
