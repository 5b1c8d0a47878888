/*
 * Forwards start, late start and end lifecycle calls to the LifecycleHandler on each direct child
 * of controlledComponents. It also shows and hides the validation error panel. Showing the panel
 * records whether a version update popup may follow. Dismissing it opens that popup only when
 * remote configuration reports an available update and that flag was set.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
		#region Design Time Setup

		[SerializeField]
        private Transform controlledComponents; // Components receiving lifecycle events
    
        [SerializeField]
        private ShopUICoordinator shopUICoordinator;

		[SerializeField]
        private UIWidget validationErrorRoot;
    
        [SerializeField]
        private VersionCheckUICoordinator versionCheckUICoordinator;    
    
        #endregion

        #region Accessors

        public ShopUICoordinator ShopUICoordinator
        {
            get
            {
                return this.shopUICoordinator;
            }
        }

        public UIWidget ValidationErrorRoot {
            get
            {
                return this.validationErrorRoot;
            }
        }

        #endregion

        // Broadcast new lifecicle events
        public void StartControlledComponents()
        {
            // Iterating a Transform visits only its direct children, and children without a
            // LifecycleHandler are skipped.
            foreach (Transform component in this.controlledComponents)
            {
                LifecycleHandler handler = component.GetComponent<LifecycleHandler>();
                if (handler != null)
                {
                    handler.OnComponentStarted();
                }
            }
        }
    
        // Broatcast late lifecycle events
        public void LateStartControlledComponents()
        {
            foreach (Transform component in this.controlledComponents)
            {
                LifecycleHandler handler = component.GetComponent<LifecycleHandler>();
                if (handler != null)
                {
                    handler.OnComponentLateStarted();
                }
            }
        }
    
        // Broadcast end of lifecycle events
        public void EndControlledComponents()
        {
            foreach (Transform component in this.controlledComponents)
            {
                LifecycleHandler handler = component.GetComponent<LifecycleHandler>();
                if (handler != null)
                {
                    handler.OnComponentEnded();
                }
            }
        }

    	#region Validation Error Panel Control

    	/// <summary>
    	/// Does nothing when no panel is assigned, so the flag and the analytics event are recorded
    	/// only when the panel is actually shown.
    	/// </summary>
    	public void ShowValidationError(bool shouldEnableUpdateVersionPopup)
    	{
            if (this.ValidationErrorRoot==null) return;

            this.enableUpdateVersionPopup = shouldEnableUpdateVersionPopup;
            this.ValidationErrorRoot.gameObject.SetActive(true);
        
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.PurchaseError, 0f);
        }
    
        public void ShowVersionUpdatePopup()
    	{
        
            bool updateMandatory = RemoteConfiguration.MainController.UpdateMandatory;
            // The popup opens in mandatory mode when remote configuration marks the update as
            // required.
            versionCheckUICoordinator.OpenPopup(updateMandatory);
        }

    	public void DismissValidationError()
    	{
            if (this.ValidationErrorRoot==null) return;

            this.ValidationErrorRoot.gameObject.SetActive(false);

            // Both conditions must hold: an available update alone does not open the popup after
            // an error that was shown with false.
            if (RemoteConfiguration.MainController.UpdateAvailable && this.enableUpdateVersionPopup)
            {
                ShowVersionUpdatePopup();
            }
        }

        #endregion
    
    #region Cached and internal variables
    /// <summary>
    /// Written by ShowValidationError and read by DismissValidationError; it stays false until the
    /// panel is shown with true.
    /// </summary>
    private bool enableUpdateVersionPopup;
    #endregion
}
