/*
 * Serializable pairing of an airstrip type with its list of light configurations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AirstripTypeConfigsSet {

    // member variables
    
    public AirstripTypeSet airstripTypeSet;

    public List<AirstripLightConfigs> airstripLightConfigs;
}
