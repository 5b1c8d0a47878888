using UnityEngine;

/// <summary>
/// The perfect-landing effect of the end-game report: the badge pops in with a scale-up and a
/// fade-in once the stars have been shown.
/// </summary>
public class EndGamePerfectUIController : MonoBehaviour
{
    [SerializeField]
    private UIWidget widget;
    [SerializeField]
    private TweenScale fxTweenScale;
    [SerializeField]
    private TweenAlpha fxTweenAlpha;

    /// <summary>
    /// Hides the badge at once.
    /// </summary>
    public void ResetBehavior()
    {
        fxTweenScale.enabled = false;
        fxTweenAlpha.enabled = false;
        widget.alpha = 0f;
    }

    public void StartBehavoir()
    {
        widget.alpha = 1f;

        fxTweenAlpha.duration = 0.2f;
        fxTweenAlpha.from = 0f;
        fxTweenAlpha.to = 1f;
        fxTweenAlpha.ResetToBeginning();

        fxTweenScale.duration = 0.5f;
        fxTweenScale.from = new Vector3(3f, 3f, 1f);
        fxTweenScale.to = Vector3.one;
        fxTweenScale.ResetToBeginning();

        fxTweenAlpha.PlayForward();
        fxTweenScale.PlayForward();
    }
}
