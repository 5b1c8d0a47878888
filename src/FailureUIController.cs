/*
 * Shows a failure indicator sprite. It starts at a fixed inactive colour with its colour tween
 * turned off, and Activate plays the tween again from the beginning each time it is called.
 */
using UnityEngine;

public class FailureUIController : MonoBehaviour
{
    #region Inspector Variables
    [SerializeField]
    private UISprite sprite;

    TweenColor tweenColor;

    [SerializeField]
    private Color inactiveColor = new Color(0.41960785f, 0.08627451f, 0.08627451f, 0.07843137f);
    #endregion

    #region Private Properties
    /// <summary>
    /// Falls back to the UISprite on the same object when none is assigned, and caches it after the
    /// first lookup.
    /// </summary>
    private UISprite TargetSprite
    {
        get
        {
            if (sprite == null)
            {
                sprite = GetComponent<UISprite>();
            }

            return sprite;
        }
    }

    private TweenColor TargetTweenColor
    {
        get
        {
            if (tweenColor == null)
            {
                tweenColor = GetComponent<TweenColor>();
            }

            return tweenColor;
        }
    }
    #endregion

    #region Public Methods
    public void Start()
    {
        // Turns the tween off so it does not play on its own before Activate is called.
        TargetTweenColor.enabled = false;
        TargetSprite.color = inactiveColor;
    }

    public void Activate()
    {
        // Resetting first means a second Activate plays the whole tween again rather than carrying
        // on from where it stopped.
        TargetTweenColor.ResetToBeginning();
        TargetTweenColor.PlayForward();
    }
    #endregion
}
