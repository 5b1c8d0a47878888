/*
 * Exposes the version-check popup's scene objects and turns its three button clicks into events.
 * Each click handler raises its own event through EventUtilities.NotifyAction, passing this
 * controller as the argument. The component holds no state of its own and never shows, hides or
 * animates anything itself.
 */
using System;
using UnityEngine;

public class VersionCheckUIController : MonoBehaviour 
{
	#region Public- and Private Inspector variables
	[SerializeField]
	private GameObject uiRoot;
	[SerializeField]
	private UILabel balloonLabel;
	[SerializeField]
	private TweenPosition balloonTweenPosition;
	[SerializeField]
	private TweenPosition hostessTweenPosition;
	[SerializeField]
	private GameObject buttonUpdate;
	[SerializeField]
	private GameObject buttonLater;
	[SerializeField]
	private GameObject buttonMandatory;
	#endregion

	#region Property Accessors
	/// <summary>
	/// These are read-only accessors: callers can change the referenced objects but cannot replace
	/// them.
	/// </summary>
	public GameObject UIRoot
	{
		get { return uiRoot; }
	}

	public UILabel BalloonLabel
	{
		get { return balloonLabel; }
	}

	public TweenPosition BalloonTweenPosition
	{
		get { return balloonTweenPosition; }
	}

	public TweenPosition HostessTweenPosition
	{
		get { return hostessTweenPosition; }
	}

	public GameObject ButtonUpdate
	{
		get { return buttonUpdate; }
	}

	public GameObject ButtonLater
	{
		get { return buttonLater; }
	}

	public GameObject ButtonMandatory
	{
		get { return buttonMandatory; }
	}
	#endregion

	#region Public Events
	public event Action<VersionCheckUIController> UpdateDidTrigger;
	public event Action<VersionCheckUIController> UpdateLaterDidTrigger;
	public event Action<VersionCheckUIController> UpdateMandatoryDidTrigger;
	#endregion

	#region Event Handlers
	/// <summary>
	/// The update, later and mandatory handlers map one-to-one onto the three events.
	/// </summary>
	public void OnUpdateButtonClicked()
	{
		EventUtilities.NotifyAction<VersionCheckUIController>(UpdateDidTrigger, this);
	}

	public void OnUpdateLaterButtonClicked()
	{
		EventUtilities.NotifyAction<VersionCheckUIController>(UpdateLaterDidTrigger, this);
	}

	public void OnUpdateMandatoryButtonClicked()
	{
		EventUtilities.NotifyAction<VersionCheckUIController>(UpdateMandatoryDidTrigger, this);
	}
	#endregion
}
