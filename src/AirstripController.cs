using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The landing strip of the scenario scene. Its origin is the centre of the runway surface, the
/// runway runs along its local z axis and Size is width (x), height (y) and length (z) of the
/// area the airplane may roll on. Lights are placed by the airstrip type and drawn bigger with
/// the distance from the camera, so they stay visible from far away.
/// </summary>
public class AirstripController : MonoBehaviour
{
    #region Inspector exposed fields

    [SerializeField]
    private Vector3 size;

    [SerializeField]
    private float runwayLength;

    [SerializeField]
    private TerrainTypeSet terrainType;

    [SerializeField]
    private AirstripTypeSet airstripType;

    [SerializeField]
    private Transform runwaySurface;

    [SerializeField]
    private float maxDistance;
    [SerializeField]
    private float minDistance;
    [SerializeField]
    private float maxScale = 1f;
    [SerializeField]
    private float minScale = 1f;

    [SerializeField]
    private float lightsFlashInterval = 0.5f;

    #endregion

    #region Private Class Fields

    private List<AirstripLight> lights = new List<AirstripLight>();
    private Transform lightsTarget;
    private bool behaviourStarted = false;
    private bool lightsFlashOn = true;

    #endregion

    #region Public Properties

    public Vector3 Size
    {
        get { return size; }
        set { size = value; }
    }

    /// <summary>
    /// Length of the runway proper; flying past half of it beyond the origin is past the runway end.
    /// </summary>
    public float RunwayLength
    {
        get { return runwayLength; }
        set { runwayLength = value; }
    }

    public TerrainTypeSet TerrainType
    {
        get { return terrainType; }
        set { terrainType = value; }
    }

    public AirstripTypeSet AirstripType
    {
        get { return airstripType; }
        set { airstripType = value; }
    }

    public float MaxDistance
    {
        get { return maxDistance; }
        set { maxDistance = value; }
    }

    public float MinDistance
    {
        get { return minDistance; }
        set { minDistance = value; }
    }

    public float MaxScale
    {
        get { return maxScale; }
        set { maxScale = value; }
    }

    public float MinScale
    {
        get { return minScale; }
        set { minScale = value; }
    }

    #endregion

    #region AirstripController Public Methods

    /// <summary>
    /// Places the light runs of this airstrip type (GameplayLoader's AirstripTypeConfigsSets): count
    /// lights from positionFrom to positionTo, in the airstrip's local space.
    /// </summary>
    public void SetupLights(GameObject lightPrefab)
    {
        AirstripTypeConfigsSet configsSet = GetAirstripTypeConfigsFromSet(airstripType);

        GameObject lightsRoot = new GameObject("LightsRoot");
        lightsRoot.transform.parent = transform;
        lightsRoot.transform.localPosition = Vector3.zero;
        lightsRoot.transform.localRotation = Quaternion.identity;

        foreach (AirstripLightConfigs lightConfigs in configsSet.airstripLightConfigs)
        {
            for (int index = 0; index < lightConfigs.count; index++)
            {
                // A single light sits at positionFrom.
                float factor = lightConfigs.count > 1 ? (float)index / (lightConfigs.count - 1) : 0f;
                Vector3 localPosition = Vector3.Lerp(lightConfigs.positionFrom, lightConfigs.positionTo, factor);

                GameObject lightObject = Instantiate(lightPrefab, transform.TransformPoint(localPosition), transform.rotation);
                lightObject.name = "AirstripLight - " + lights.Count;
                lightObject.transform.parent = lightsRoot.transform;

                AirstripLight airstripLight = lightObject.GetComponent<AirstripLight>();
                airstripLight.SetupMainLight(lightConfigs.lightSet);
                lights.Add(airstripLight);
            }
        }
    }

    /// <summary>
    /// Fits the runway surface to Size: top face at the airstrip origin, centred on it.
    /// </summary>
    public void SetupRunway()
    {
        runwaySurface.localPosition = new Vector3(0f, -size.y * 0.5f, 0f);
        runwaySurface.localRotation = Quaternion.identity;
        runwaySurface.localScale = size;
    }

    /// <summary>
    /// Starts scaling the lights by their distance from target (the airplane's camera) and
    /// flashing them.
    /// </summary>
    public void StartGameBehaviour(Transform target)
    {
        lightsTarget = target;
        behaviourStarted = true;

        CancelInvoke("FlashLights");
        InvokeRepeating("FlashLights", lightsFlashInterval, lightsFlashInterval);
    }

    public void StopGameBehaviour()
    {
        behaviourStarted = false;

        CancelInvoke("FlashLights");
        lightsFlashOn = true;
        foreach (AirstripLight airstripLight in lights)
        {
            airstripLight.ToggleLightAnimationMesh(true);
        }
    }

    #endregion

    #region Private Low Level Methods

    private void Update()
    {
        if (behaviourStarted)
        {
            UpdateLightsScale();
        }
    }

    /// <summary>
    /// MinScale at MinDistance or closer, MaxScale at MaxDistance or farther, linear in between.
    /// </summary>
    private void UpdateLightsScale()
    {
        Vector3 targetPosition = lightsTarget.position;

        foreach (AirstripLight airstripLight in lights)
        {
            float distance = Vector3.Distance(airstripLight.transform.position, targetPosition);
            float factor = maxDistance > minDistance ? Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance)) : 0f;
            float scale = Mathf.Lerp(minScale, maxScale, factor);

            airstripLight.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    private void FlashLights()
    {
        lightsFlashOn = !lightsFlashOn;
        foreach (AirstripLight airstripLight in lights)
        {
            airstripLight.ToggleLightAnimationMesh(lightsFlashOn);
        }
    }

    /// <summary>
    /// Null when GameplayLoader holds no light configs for the type.
    /// </summary>
    private AirstripTypeConfigsSet GetAirstripTypeConfigsFromSet(AirstripTypeSet typeSet)
    {
        List<AirstripTypeConfigsSet> configsSets = GameplayLoader.MainLoader.AirstripTypeConfigsSets;

        foreach (AirstripTypeConfigsSet configsSet in configsSets)
        {
            if (configsSet.airstripTypeSet.Equals(typeSet))
            {
                return configsSet;
            }
        }

        return null;
    }

    #endregion
}
