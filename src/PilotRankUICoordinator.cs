/*
 * Shows the promotion screen after a mission that raises player 0's class. CheckRank clears the
 * sprites, derives the previous class as one below the current one, shows the previous rank's
 * sprites and the new rank's name, and schedules PlayNewRankAnimation half a second later. That
 * animation fades in the sprites the new rank adds and restarts the flash tween. The OK button
 * hides the screen again.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PilotRankUICoordinator : MonoBehaviour 
{    
    [SerializeField]
    private PilotRankUIController pilotRankUIController;
    [SerializeField]
    private AudioSource uiAudioSource;

    /// <summary>
    /// Set by CheckRank and read by the delayed animation. Both stay None until the first
    /// promotion, which makes the animation return early.
    /// </summary>
    private DriverClassSet oldRank = DriverClassSet.None;
    private DriverClassSet newRank = DriverClassSet.None;

    #region MonoBehaviour

    public void OnDisable()
    {
        this.CancelInvoke("PlayNewRankAnimation");
    }

    #endregion

    #region Public Methods

    public bool CheckRank()
    {
        this.ResetUI();      

        MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
        // Returning false tells the caller that no promotion screen was shown.
        if ((missionSelected == null) || (!missionSelected.IsRankUp))
            return false;
    
        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);       
        // The previous class is one below the current one, clamped to 1..6. For example, class 4
        // gives 3, but class 1 gives 1, the same as the new class. In that case each lookup
        // matches only the old entry, so the name label isn't set and no animation plays.
        this.oldRank = (DriverClassSet)Mathf.Clamp((int)playerStatistics.Class - 1, 1, 6);
        this.newRank = playerStatistics.Class;

        this.SetupPilotRank(this.oldRank, this.newRank);       
        this.pilotRankUIController.RankUIRoot.gameObject.SetActive(true);
        this.CancelInvoke("PlayNewRankAnimation");
        this.Invoke("PlayNewRankAnimation", 0.5f);
        AudioController.MainController.PlayAudioSample(AudioSampleSet.JinglePromotion, this.uiAudioSource);

        AnalyticsController analytics = AnalyticsController.MainController;
        analytics.NotifyAnalyticsProgression(this.oldRank, this.newRank);
        analytics.NotifyAnalyticEvent(AnalyticsMainEventSet.NewRank, newRank);

        return true;      
    }

    /// <summary>
    /// Finds the sprite groups for both ranks. Only if both exist does it fade in the new rank's
    /// additional sprites from the start of their alpha tweens and restart the flash.
    /// </summary>
    private void PlayNewRankAnimation()
    {
        if ((this.oldRank.Equals(DriverClassSet.None)) || (this.newRank.Equals(DriverClassSet.None)))
            return;

         List<UISprite> oldSprites = null;
         List<UISprite> newSprites = null;
         foreach (RankSpriteConfigs configs in this.pilotRankUIController.RankUIConfigs)
         {
             if (configs.rankSet.Equals(this.oldRank))             
                oldSprites = configs.rankUI;
             
             else if (configs.rankSet.Equals(this.newRank))             
                newSprites = configs.rankUI;             
         }

         if ((oldSprites != null) && (newSprites != null))
         {
             foreach (UISprite uiSprite in newSprites)
             {
                 // If the old rank contains a sprite from the new one, that sprite remains and is the glow catalyst for the star animation
                 if (!oldSprites.Contains(uiSprite))
                 {
                     uiSprite.gameObject.SetActive(true);
                     uiSprite.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                     uiSprite.gameObject.GetComponent<TweenAlpha>().PlayForward();
                 }
             }

             this.pilotRankUIController.FlashTweener.ResetToBeginning();
             this.pilotRankUIController.FlashTweener.PlayForward();
         }
    }

    /// <summary>
    /// Cancels any pending animation, resets the flash tween and hides every rank sprite, so each
    /// promotion starts from a blank screen.
    /// </summary>
    public void ResetUI()
    {
        this.CancelInvoke("PlayNewRankAnimation");
        this.pilotRankUIController.FlashTweener.ResetToBeginning();
        foreach (UISprite uiSprite in this.pilotRankUIController.RankUIComponents)
        {
            uiSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Walks the rank configs once: the old rank's entry shows its sprites, and the new rank's
    /// entry sets the name and next-stars labels. An entry matching both ranks only takes the old
    /// branch.
    /// </summary>
    public void SetupPilotRank(DriverClassSet oldRank, DriverClassSet newRank)
    {
        foreach (RankConfigs configs in GameConstants.MainConstants.RankConfigs)
        {
            if (configs.rankSet.Equals(oldRank))
                this.SetupRankSprite(oldRank);
            else if (configs.rankSet.Equals(newRank))
            {
                LocalizationUtilities.LocalizeLabel(this.pilotRankUIController.CurrentRankName, configs.rankNameKey);
                this.pilotRankUIController.NextRankStars.text = configs.nextRankStars;
            }
        }
    }

    /// <summary>
    /// Activates the sprites of the first matching config only, then stops searching.
    /// </summary>
    public void SetupRankSprite(DriverClassSet rank)
    {
        foreach (RankSpriteConfigs rankSpriteConfigs in this.pilotRankUIController.RankUIConfigs)
        {
            if (rankSpriteConfigs.rankSet.Equals(rank))
            {
                foreach (UISprite rankSprite in rankSpriteConfigs.rankUI)
                {
                    rankSprite.gameObject.SetActive(true);
                }
                break;
            }
        }
    }

    public void OnOKButtonClicked()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        this.pilotRankUIController.RankUIRoot.gameObject.SetActive(false);
    }
    #endregion
}
