/*
 * Holds per-scenario scene settings: it swaps mesh materials between day and night sets and places
 * the sky dome. DaytimeMesh pairs a renderer with parallel day and night material lists indexed by
 * material slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScenarioController : MonoBehaviour
{
    [SerializeField]
	private string scenarioName;
	
	[SerializeField]
	private List<DaytimeMesh> daytimeMeshes;

	[SerializeField]
	private Vector3 skyPosition;

	[SerializeField]
	private Vector3 skyScale;
	
	public string ScenarioName
    {
        get
        {
            return scenarioName;
        }
        
        set
        {
            scenarioName = value;
        }
    }
    
    public AirstripController Airstrip
    {
        get;
        set;
    }
    
    public void SetupDaytime(DaytimeSet daytimeSet)
    {
        // Every daytime value except Night uses the day materials.
        bool day = !daytimeSet.Equals(DaytimeSet.Night);
        
        foreach (DaytimeMesh daytimeMesh in daytimeMeshes)
        {
            Material[] originalMats = daytimeMesh.meshRenderer.sharedMaterials;
            // The new array is sized to the renderer's current slots, so each day and night list
            // needs at least that many entries or the indexing throws.
            Material[] materials = new Material[originalMats.Length];
            for (int i = 0 ; i < originalMats.Length ; i++)
            {
                materials[i] = day ? daytimeMesh.dayMaterials[i] : daytimeMesh.nightMaterials[i];
            }
            // Assigning through sharedMaterials sets the renderer's materials without making
            // per-renderer copies.
            daytimeMesh.meshRenderer.sharedMaterials = materials;
        }
    }
    
    public void SetupSkydome(Transform skyTransform)
    {
        skyTransform.position = skyPosition;
        skyTransform.localScale = skyScale;
    }
}

[Serializable]
public class DaytimeMesh
{
    public MeshRenderer meshRenderer;
    public List<Material> dayMaterials;
    public List<Material> nightMaterials;
}
