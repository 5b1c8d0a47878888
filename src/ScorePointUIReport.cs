/*
 * Plays a score report's entry animation in timed stages, chained by MonoBehaviour.Invoke with
 * method names given as strings. StartReportBehaviour waits the given delay.
 * StartAppearingTweenAnimation then fades from 0 to 0.5 over 0.1 s and schedules
 * StartMovingInTweenAnimation, which slides from startPosition to endPosition while fading to 1
 * over 0.5 s. NotifyMoveInEnded then raises DidMoveIn. ResetBehaviour, StopBehaviour and
 * SetupFinalViewImmediatly cancel pending stages before changing the widget, and renaming any
 * invoked method silently breaks the chain.
 */
using UnityEngine;
using System;

public class ScorePointUIReport : MonoBehaviour
{
    #region Serialize

    [SerializeField] private TweenPosition tweenPosition;
    [SerializeField] private TweenAlpha tweenAlpha;
    [SerializeField] private UIWidget widget;
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private UILabel pointsLabel;
    [SerializeField] private UILabel pointsNameLabel;

    [SerializeField] private Vector3 startPosition;
    [SerializeField] private Vector3 endPosition;

    /// <summary>
    /// This flag is checked in OnEnable, so the report resets and replays each time the object is
    /// enabled, not only when it first wakes.
    /// </summary>
    [SerializeField] private bool playOnAwake;

    [SerializeField] private AudioSource fxAudioSource;

    #endregion

    #region Getters

    public UIWidget Widget {
        get { return widget; }
    }
    public UISprite SpriteIcon {
        get { return spriteIcon; }
    }

    public UILabel DescriptionLabel {
        get { return descriptionLabel; }
    }

    public UILabel PointsLabel {
        get { return pointsLabel; }
    }
    public UILabel PointsNameLabel {
        get { return pointsNameLabel; }
    }
    #endregion

    #region Events

    public event Action<ScorePointUIReport> DidMoveIn;

    public void OnEnable ()
    {   
        if(playOnAwake)
        {
            ResetBehaviour ();
            StartReportBehaviour (0f);    
        }
        
    }

    public void OnDisable ()
    {
        CancelInvoke ("StartAppearingTweenAnimation");
        CancelInvoke ("StartMovingInTweenAnimation");
    }

    #endregion

    #region Behaviour Functions

    public void ResetBehaviour ()
    { 
        CancelInvoke ("StartAppearingTweenAnimation");
        CancelInvoke ("StartMovingInTweenAnimation");
        CancelInvoke ("NotifyMoveInEnded");
        // Only these two texts are cleared; pointsNameLabel and spriteIcon keep their content.
        descriptionLabel.text = string.Empty;
        pointsLabel.text = string.Empty;
        // Placing the widget at startPosition with alpha 0 gives the appearing stage an invisible
        // start.
        widget.transform.localPosition = startPosition;
        widget.alpha = 0f;
    }

    /// <summary>
    /// Halts the slide and snaps back to startPosition, but leaves tweenAlpha and the current alpha
    /// untouched.
    /// </summary>
    public void StopBehaviour ()
    { 
        CancelInvoke ("StartAppearingTweenAnimation");
        CancelInvoke ("StartMovingInTweenAnimation");
        CancelInvoke ("NotifyMoveInEnded");
        tweenPosition.enabled = false;
        widget.transform.localPosition = startPosition;
    }

    public void StartReportBehaviour (float delay)
    {
        Invoke ("StartAppearingTweenAnimation", delay);
    }

    public void StartAppearingTweenAnimation ()
    {
        // These values are set on every run because the moving-in stage reuses the same tweenAlpha
        // with other settings.
        tweenAlpha.duration = 0.1f;
        tweenAlpha.from = 0f;
        tweenAlpha.to = 0.5f;
        // Disabling and resetting puts the tween back at its from value, so PlayForward starts a
        // fresh fade rather than continuing an earlier one.
        tweenAlpha.enabled = false;
        tweenAlpha.ResetToBeginning ();

        // The delay equals the fade length, so the slide starts as the first fade ends.
        Invoke ("StartMovingInTweenAnimation", tweenAlpha.duration);

        tweenAlpha.PlayForward ();
    }

    public void StartMovingInTweenAnimation ()
    {
        // One duration drives both tweens and the DidMoveIn delay, so listeners are told about the
        // move once both tweens finish.
        float totalTime = 0.5f;
        tweenPosition.duration = totalTime;
        tweenPosition.from = startPosition;
        tweenPosition.to = endPosition;
        tweenPosition.enabled = false;
        tweenPosition.ResetToBeginning ();

        tweenAlpha.duration = totalTime;
        tweenAlpha.from = 0.5f;
        tweenAlpha.to = 1f;
        tweenAlpha.enabled = false;
        tweenAlpha.ResetToBeginning ();

        Invoke ("NotifyMoveInEnded", totalTime);

        tweenAlpha.PlayForward ();
        tweenPosition.PlayForward ();

        if (fxAudioSource != null) {
            AudioController.MainController.PlayAudioSample (AudioSampleSet.ScoreReportAppearing, fxAudioSource);
        }
    }

    /// <summary>
    /// Skips to the end state. It cancels all stages, puts the position tween's object at
    /// endPosition and sets alpha 1 on the UIWidget of the alpha tween's object; DidMoveIn is not
    /// raised.
    /// </summary>
    public void SetupFinalViewImmediatly ()
    {
        CancelInvoke ("StartAppearingTweenAnimation");
        CancelInvoke ("StartMovingInTweenAnimation");
        CancelInvoke ("NotifyMoveInEnded");
        tweenPosition.enabled = false;
        tweenAlpha.enabled = false;
        tweenPosition.transform.localPosition = endPosition;
        tweenAlpha.GetComponent<UIWidget> ().alpha = 1f;
    }

    public void StartMovingOutTweenAnimation ()
    {
        tweenPosition.duration = 0.2f;
        tweenPosition.from = tweenPosition.transform.localPosition;
        // The target lies one widget height above the current position; for example, y 100 with
        // height 40 gives y 140.
        Vector3 outPosition = new Vector3 (tweenPosition.transform.localPosition.x, tweenPosition.transform.localPosition.y + widget.localSize.y, tweenPosition.transform.localPosition.z);
        tweenPosition.to = outPosition;
        tweenPosition.enabled = false;
        tweenPosition.ResetToBeginning ();

        tweenAlpha.duration = 0.1f;
        tweenAlpha.from = widget.alpha;
        // Continuing that example with endPosition.y 100: delta = (140 - 100) / (40 * 4) = 0.25,
        // so the alpha target is 0.75. Starting exactly at endPosition always gives 0.25 and 0.75,
        // whatever the height. Starting higher gives a lower target, which Lerp clamps at 0.
        float delta = (tweenPosition.to.y - endPosition.y) / (widget.localSize.y * 4f);
        tweenAlpha.to = Mathf.Lerp (0f, 1f, 1f - delta);
        tweenAlpha.enabled = false;
        tweenAlpha.ResetToBeginning ();

        tweenPosition.PlayForward ();
        tweenAlpha.PlayForward ();
    }

    /// <summary>
    /// This method is public and reached by name through Invoke; it passes this report to the
    /// DidMoveIn listeners.
    /// </summary>
    public void NotifyMoveInEnded ()
    {
        EventUtilities.NotifyAction (DidMoveIn, this);
    }

    #endregion     
}
