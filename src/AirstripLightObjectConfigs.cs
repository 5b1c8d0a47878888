/*
 * Serializable link from a light set to its root object and its steady and flashing renderers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AirstripLightObjectConfigs {

    // member variables

    public AirstripLightSet lightSet;

    public GameObject lightRoot;

    public List<MeshRenderer> mainMeshes;
    public List<MeshRenderer> flashMeshes;
}
