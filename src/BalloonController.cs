/*
 * Shows a floating speech balloon inside a container widget and moves it through a timed
 * lifecycle. Show schedules ShowDelayed, which sizes the balloon to its label, picks a random
 * start point and drift, and fades it in. An Invoke then calls FadeOut after a duration derived
 * from the length of the text. StartSecondMovement drifts the balloon again and fades it out when
 * that move ends. The alpha tween's finish calls Despawn, which clears every tween, pending Invoke
 * and finish delegate before raising WillSleep.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BalloonController : MonoBehaviour
{
    [SerializeField]
    private TweenPosition balloonPos;

    [SerializeField]
    private TweenAlpha balloonAlpha;

    [SerializeField]
    private TweenPosition bounce;

    /// <summary>
    /// Container widget whose size and local position bound the spawn point; Show does nothing
    /// while this is null.
    /// </summary>
    private BalloonContainerConfigs balloonContainerConfig;

    private bool isShowing;

    [SerializeField]
    private UISpriteWriter uiSpriteWriter;

    [SerializeField]
    private UILabel textLabel;

    [SerializeField]
    private UISprite balloonSprite;

    /// <summary>
    /// Seconds the balloon stays before FadeOut. SetupLabel recomputes it from the text, and
    /// ResetBehaviour puts it back to 3.
    /// </summary>
    private float animationDuration = 3;

    private Dictionary<string, LanguageMessageConfigs> languageMessageMap;

    /// <summary>
    /// These delegates are created once in SetupBalloon and then kept, so the same instance given
    /// to SetOnFinished can later be passed to RemoveOnFinished.
    /// </summary>
    private EventDelegate onFirstTweenFinishedDelegate;
    private EventDelegate fadeOutDelegate;
    private EventDelegate despawnDelegate;

    public BalloonContainerConfigs BalloonContainerConfig
    {
        get
        {
            return balloonContainerConfig; 
        }
        
        set
        {
            balloonContainerConfig = value;
        }
    }

    public bool IsShowing
    {
        get
        {
            return isShowing; 
        }
    }

    public UISpriteWriter UISpriteWriter
    {
        get
        {
            return uiSpriteWriter; 
        }
    }

    public UILabel TextLabel
    {
        get
        {
            return textLabel; 
        }
    }

    public UISprite BalloonSprite
    {
        get
        {
            return balloonSprite; 
        }
    }

    /// <summary>
    /// Built on first access from the language list in the main constants; Dictionary.Add throws if
    /// two entries share a language.
    /// </summary>
    private Dictionary<string, LanguageMessageConfigs> LanguageMessageMap
    {
        get
        {
            if (languageMessageMap == null)
            {
                languageMessageMap = new Dictionary<string, LanguageMessageConfigs>();
                foreach (LanguageMessageConfigs langMessage in GameConstants.MainConstants.LanguageMessageConfigs)
                {
                    languageMessageMap.Add(langMessage.language, langMessage);
                }
            }
            return languageMessageMap; 
        }
    }

    public void Show()
    {
        // Marks the balloon as showing at once and defers setup by 0.1 s. Cancelling first means
        // several calls inside that window start only one setup.
        if (balloonContainerConfig == null)
        {
            return;
        }

        isShowing = true;

        CancelInvoke("ShowDelayed");
        Invoke("ShowDelayed", 0.1f);
    }

    private void ShowDelayed()
    {
        // The label is set up before the balloon because SetupBalloon sizes the sprite from the
        // label height.
        SetupLabel();
        SetupBalloon();

        UIWidget uiWidget = balloonContainerConfig.container;

        float halfWidth = uiWidget.width * 0.5f;
        float halfHeight = uiWidget.height * 0.5f;

        // Sign and magnitude come from separate random draws, so the start can lie anywhere within
        // the container's half-extents; a width of 400 gives x between -200 and 200.
        float fromX = (UnityEngine.Random.value > 0.5f ? -1 : 1) * UnityEngine.Random.value * halfWidth;
        float fromY = (UnityEngine.Random.value > 0.5f ? -1 : 1) * UnityEngine.Random.value * halfHeight;

        Vector3 from = new Vector3(fromX, fromY, 0);
        // Adding the container's local position centres the random offset on the container.
        Vector3 fromInContainer = uiWidget.gameObject.transform.localPosition + from;

        Vector3 offset = GetToOffsetRandom();
        Vector3 to = fromInContainer + offset;

        gameObject.transform.localPosition = fromInContainer;

        balloonPos.from = fromInContainer;
        balloonPos.to = to;
        // Movement takes 50 to 70 percent of the display time, so 3 s gives 1.5 to 2.1 s. With
        // PingPong style the balloon drifts to the target and back, after a 0.5 s delay.
        float timeForMovement = animationDuration * (UnityEngine.Random.value * 0.19999999f + 0.5f);
        balloonPos.duration = timeForMovement;
        balloonPos.delay = 0.5f;
        balloonPos.style = UITweener.Style.PingPong;
        balloonPos.ResetToBeginning();

        balloonAlpha.from = 0;
        balloonAlpha.to = 1;
        balloonAlpha.ResetToBeginning();

        bounce.ResetToBeginning();
        bounce.PlayForward();
        balloonPos.PlayForward();
        balloonAlpha.PlayForward();

        // FadeOut is timed separately from the tweens and fires after the full animationDuration.
        CancelInvoke("FadeOut");
        Invoke("FadeOut", animationDuration);
    }

    private void SetupBalloon()
    {
        if (onFirstTweenFinishedDelegate == null)
        {
            onFirstTweenFinishedDelegate = new EventDelegate(OnFirstMovementFinished);
        }

        if (fadeOutDelegate == null)
        {
            fadeOutDelegate = new EventDelegate(FadeOut);
        }

        if (despawnDelegate == null)
        {
            despawnDelegate = new EventDelegate(Despawn);
        }

        balloonSprite.gameObject.transform.localPosition = Vector3.zero;
        // Example: a label 40 high gives a sprite 140 high and puts the label at y 120.
        balloonSprite.height = textLabel.height + 100;
        Vector3 localPosition = textLabel.gameObject.transform.localPosition;
        float y = textLabel.height + 80;
        textLabel.gameObject.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
    }

    private void SetupLabel()
    {
        uiSpriteWriter.SetupLabel();
        string text = uiSpriteWriter.Label.text;
        // Only the text before the first '{' is counted. When '{' is absent or at index 0 the
        // whole text counts; "Pull up{x}" counts 7.
        int indexOfJumpCommand = text.IndexOf('{');
        int characterNumber = indexOfJumpCommand > 0 ? text.Remove(indexOfJumpCommand).Length : text.Length;

        float factor = 1;
        LanguageMessageConfigs languageMessageConfig;
        // Languages without a config keep a factor of 1.
        if (LanguageMessageMap.TryGetValue(LocalizationUtilities.LocalizationLanguage, out languageMessageConfig))
        {
            factor = languageMessageConfig.charFactor;
        }
        float charCount = characterNumber * factor;
        // Display time is 0.125 s per weighted character, with a floor of 3 s. At factor 1.5, 40
        // characters give 60 × 0.125 = 7.5 s, while 16 characters give 2 s and are raised to 3.
        animationDuration = Mathf.Clamp(charCount * 0.125f, 3, float.MaxValue);
    }

    public void OnFirstMovementFinished()
    {
        balloonPos.RemoveOnFinished(onFirstTweenFinishedDelegate);

        bounce.ResetToBeginning();
        bounce.enabled = false;

        // Stops the bounce and waits a random 3 to 5 s before the second drift.
        float waitInSeconds = UnityEngine.Random.value * 2 + 3;

        CancelInvoke("StartSecondMovement");
        Invoke("StartSecondMovement", waitInSeconds);
    }

    private void StartSecondMovement()
    {
        // The second drift starts from where the balloon is now and lasts 1 to 2 s; when it
        // finishes it calls FadeOut through fadeOutDelegate.
        balloonPos.from = this.gameObject.transform.localPosition;
        balloonPos.to = this.gameObject.transform.localPosition + GetToOffsetRandom();
        float timeForMovement = UnityEngine.Random.value * 1 + 1;
        balloonPos.duration = timeForMovement;

        bounce.ResetToBeginning();
        bounce.PlayForward();

        balloonPos.ResetToBeginning();
        balloonPos.SetOnFinished(fadeOutDelegate);
        balloonPos.PlayForward();
    }

    public void FadeOut()
    {
        // The delegate is removed first so the position tween cannot start the fade again. Despawn
        // runs when the alpha reaches 0.
        balloonPos.RemoveOnFinished(fadeOutDelegate);

        balloonAlpha.from = 1;
        balloonAlpha.to = 0;
        balloonAlpha.ResetToBeginning();
        balloonAlpha.SetOnFinished(despawnDelegate);
        balloonAlpha.PlayForward();
    }
    
    public event Action<BalloonController> WillSleep;

    public void Despawn()
    {
        // Resets before notifying, so WillSleep listeners see the balloon already stopped.
        ResetBehaviour();
        EventUtilities.NotifyAction(WillSleep, this);
    }

    public void ResetBehaviour()
    {
        // Returning here when the balloon is not showing makes a second reset, such as Despawn
        // after an external reset, do nothing.
        if (isShowing == false)
        {
            return;
        }

        CancelInvoke("ShowDelayed");
        CancelInvoke("FadeOut");
        CancelInvoke("StartSecondMovement");

        animationDuration = 3;

        balloonPos.RemoveOnFinished(onFirstTweenFinishedDelegate);
        balloonPos.RemoveOnFinished(fadeOutDelegate);
        balloonAlpha.RemoveOnFinished(despawnDelegate);

        balloonPos.ResetToBeginning();
        balloonPos.enabled = false;

        balloonAlpha.ResetToBeginning();
        balloonAlpha.enabled = false;

        bounce.ResetToBeginning();
        bounce.enabled = false;

        isShowing = false;
    }

    private Vector3 GetToOffsetRandom()
    {
        // Horizontal magnitude is 50 to 70 and vertical 0 to 10, each with a random sign, so the
        // drift is mostly sideways.
        float x = UnityEngine.Random.value * 20 + 50;
        float y = UnityEngine.Random.value * 10;
        x *= UnityEngine.Random.value > 0.5f ? 1 : -1;
        y *= UnityEngine.Random.value > 0.5f ? 1 : -1;
        return new Vector3(x, y, 0);
    }
}
