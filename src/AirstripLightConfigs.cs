/*
 * Serializable record of two end positions, a count and a light set.
 */
using UnityEngine;
using System;



[Serializable]
public class AirstripLightConfigs {
    
    // member variables

    public Vector3 positionFrom;
    public Vector3 positionTo;
    public int count;
    public AirstripLightSet lightSet;
}
