/*
 * Inspector entries that map a sky set to a skydome prefab, and a license set to shadow settings.
 */
using System;
using UnityEngine;

[Serializable]
public class SkyConfigs {
    public SkySet skySet;
    public GameObject skydomePrefab;
}

[Serializable]
public class ShadowConfigs {
    public LicenseSet licenseSet;
    public Material shadowMaterial;
    public float shadowProjectorSize;
}
