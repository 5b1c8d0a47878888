using UnityEngine;

/// <summary>
/// Holds the highest shader level of detail the chosen quality allows.
/// </summary>
public class ShaderManager : MonoBehaviour
{
    private int maximumLODValue;

    public void SetMaximumLODValue(int value)
    {
        maximumLODValue = value;
        DebugLog.Log("ShaderManager: maximum LOD set to " + maximumLODValue);
    }
}
