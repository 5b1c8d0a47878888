/*
 * Drives one hint's mesh renderers: it shows, hides or flips their game objects and tints the
 * first renderer's shared material with a color looked up by color set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlidepathHintController : MonoBehaviour
{
    [SerializeField]
    private List<MeshRenderer> hintRenderers;

    [SerializeField]
    private List<GlidepathColorConfigs> glidepathColorConfigs;

    /// <summary>
    /// Setups the hint color.
    /// </summary>
    /// <param name="colorSetFrom">Color set from.</param>
    /// <param name="colorSetTo">Color set to.</param>
    /// <param name="t">The height component.</param>
    public void SetupHintColor(GlidepathColorSet colorSetFrom, GlidepathColorSet colorSetTo, float t)
    {
        if (hintRenderers.Count > 0)
        {
            Color colorFrom = GetGlidepathColorFromSet(colorSetFrom);
            Color colorTo = GetGlidepathColorFromSet(colorSetTo);

            // Writes to the shared material, so all renderers using it change. Color.Lerp clamps t
            // to 0..1.
            hintRenderers[0].sharedMaterial.SetColor("_TintColor", Color.Lerp(colorFrom, colorTo, t));
        }
    }

    public void ToggleHint()
    {
        foreach (MeshRenderer hintRenderer in hintRenderers)
        {
            // Each renderer flips on its own, so renderers that start out of step stay out of
            // step.
            hintRenderer.gameObject.SetActive(!hintRenderer.gameObject.activeSelf);
        }
    }

    public void ToggleHint(bool enabled)
    {
        foreach (MeshRenderer hintRenderer in hintRenderers)
        {
            hintRenderer.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Gets the glidepath color from set.
    /// </summary>
    /// <returns>The glidepath color from set.</returns>
    /// <param name="colorSet">Color set.</param>
    private Color GetGlidepathColorFromSet(GlidepathColorSet colorSet)
    {
        // The first matching entry wins, and white is used when no entry matches.
        foreach (GlidepathColorConfigs glidepathColorConfig in glidepathColorConfigs)
        {
            if (glidepathColorConfig.glidepathColorSet.Equals(colorSet))
            {
                return glidepathColorConfig.specificColor;
            }
        }

        return Color.white;
    }
}

/// <summary>
/// Serializable pair that maps a color set to its color in the inspector list.
/// </summary>
[System.Serializable]
public class GlidepathColorConfigs
{
    public GlidepathColorSet glidepathColorSet;
    public Color specificColor;
}
