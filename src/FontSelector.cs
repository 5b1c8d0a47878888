/*
 * Sets the font of the UILabel on the same object once, in Awake. The Android font and style are
 * applied whatever the platform; the iOS values are only exposed as properties.
 */
using UnityEngine;

public class FontSelector : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private Font androidFont;

    [SerializeField]
    private FontStyle androidFontStyle;

    [SerializeField]
    private Font iosFont;

    [SerializeField]
    private FontStyle iosFontStyle;

    #endregion

    #region Public Properties

    public Font AndroidFont { get => androidFont; }

    public FontStyle AndroidFontStyle { get => androidFontStyle; }

    public Font IosFont { get => iosFont; }

    public FontStyle IosFontStyle { get => iosFontStyle; }

    #endregion

    #region Public Methods

    public void Awake()
    {
        Font targetFont = AndroidFont;

        FontStyle fontStyle = AndroidFontStyle;

        UILabel targetLabel = GetComponent<UILabel>();

        // Leaves the label unchanged when there is no label or no Android font assigned.
        if(targetLabel == null || targetFont == null)
        { 
            return;
        }
        targetLabel.trueTypeFont = targetFont;
        targetLabel.fontStyle = fontStyle;
    }

    #endregion
}
