/*
 * Exposes, read-only, the inspector references that PilotRankUICoordinator uses to build the
 * promotion screen: the root widget, the per-rank sprite groups, every rank sprite, the name and
 * star labels, and the flash tween.
 */
using System.Collections.Generic;

using UnityEngine;

/*
 * Contains data relevant for the Pilot Rank UI in the PlayerProfile Scene
 */
public class PilotRankUIController : MonoBehaviour 
{
    [SerializeField]
    private UIWidget rankUIRoot = null;
    [SerializeField]
    private List<RankSpriteConfigs> rankUIConfigs = new List<RankSpriteConfigs>();
    /// <summary>
    /// ResetUI hides each sprite listed here, so a rank sprite missing from this list would stay
    /// visible from one promotion to the next.
    /// </summary>
    [SerializeField]
    private List<UISprite> rankUIComponents = new List<UISprite>();
    [SerializeField]
    private UILabel currentRankName = null;
    [SerializeField]
    private UILabel nextRankStars = null;
    [SerializeField]
    private TweenColor flashTweener = null;

    #region Public Properties

    public UIWidget RankUIRoot
    {
        get { return this.rankUIRoot; }
    }
    public List<RankSpriteConfigs> RankUIConfigs
    {
        get { return this.rankUIConfigs; }
    }
    public List<UISprite> RankUIComponents
    {
        get { return this.rankUIComponents; }
    }
    public UILabel CurrentRankName
    {
        get { return this.currentRankName; }
    }
    public UILabel NextRankStars
    {
        get { return this.nextRankStars; }
    }
    public TweenColor FlashTweener
    {
        get { return this.flashTweener; }
    }

    #endregion
   
}
