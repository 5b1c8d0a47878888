using UnityEngine;

/// <summary>
/// The sky dome of a sky set, with the directional light (the sun) that lights the scene.
/// </summary>
public class SkydomeController : MonoBehaviour
{
    [SerializeField]
    private Light directionalLightPrimary;

    [SerializeField]
    private Vector3 directionalLightEulerAngles = new Vector3(50f, -30f, 0f);

    public Light DirectionalLightPrimary
    {
        get { return directionalLightPrimary; }
    }

    /// <summary>
    /// Turns the sun on and points it as this sky's settings say.
    /// </summary>
    public void SetupSkydomeFromSettings()
    {
        directionalLightPrimary.transform.rotation = Quaternion.Euler(directionalLightEulerAngles);
        directionalLightPrimary.enabled = true;
    }
}
