/*
 * Chooses a quality level and hands it to the sibling ShaderManager as a maximum LOD value. On
 * enable it can auto-detect the level, then copies the applied level into the serialized
 * newQuality field.
 */
using UnityEngine;

[RequireComponent(typeof(ShaderManager))]
public class QualitySettingsController : MonoBehaviour
{
    [SerializeField] private bool autoChooseQualityOnEnable;

    private QualitySet currentQuality = QualitySet.High;

    [SerializeField] private QualitySet newQuality = QualitySet.High;

    private ShaderManager ShaderManager
    {
        // Looked up on each access, not cached; RequireComponent keeps it on this object.
        get { return gameObject.GetComponent<ShaderManager>(); }
    }

    public QualitySet NewQuality
    {
        get { return newQuality; }
        set { newQuality = value; }
    }

    public bool IsDynamicShadowsSupported
    {
        // Uses the enum's numeric order, so only levels above Default report support.
        get { return currentQuality > QualitySet.Default; }
    }

    public static bool IsDeviceHigh {
        get {
            bool IsHigh = true;
            
            return IsHigh;
        }
    }

    public void OnEnable()
    {
        if (autoChooseQualityOnEnable)
        {
            AutoDetectQuality();
        }

        // Runs after detection, so the field mirrors the applied level even when detection is off.
        newQuality = currentQuality;
    }

    public void Update()
    {
    }

    public void AutoDetectQuality()
    {
        // IsDeviceHigh returns true, so this selects High.
        currentQuality = IsDeviceHigh ? QualitySet.High : QualitySet.Default;
        DebugLog.Log("M2 [QualitySettingsController]: Quality set to 'High' " + (int)currentQuality);
        ApplyAndSetQuality(currentQuality);
    }

    private void ApplyAndSetQuality(QualitySet quality)
    {
        currentQuality = quality;

        if (ShaderManager != null)
        {
            // The enum's integer value is the LOD ceiling.
            ShaderManager.SetMaximumLODValue((int)currentQuality);
        }
    }
}
