/*
 * Base for input sources that drive one command controller; IsEnabled holds only while
 * InputConfiguration lists this handler's input method, and None by default.
 */
using UnityEngine;
using System.Linq;


public class InputHandler<CommandControllerType> : MonoBehaviour where CommandControllerType : CommandController
{
	[SerializeField]
	protected bool fixedUpdate;
	
	/// <summary>
	/// Set by the controller's SetupInputHandlers; subclasses call it without a null check.
	/// </summary>
	public CommandControllerType Command
	{
		get; set;
	}
	
	protected virtual InputMethodSet InputMethod
	{
		get
		{
			return InputMethodSet.None;
		}
	}
	
	protected bool IsEnabled
	{
		get
		{
			return InputConfiguration.InputMethods.Contains(this.InputMethod);
		}
	}
	
	public virtual void Reset()
	{
		
	}
}
