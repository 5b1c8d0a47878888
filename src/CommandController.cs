/*
 * Base command component: CanExecute and the three Execute overloads are hooks for subclasses to
 * override. SetupInputHandlers finds the InputHandler components for a controller type through
 * ChildComponentList on this game object and makes this controller their Command.
 * ResetInputHandlers calls Reset on the same set of handlers.
 */
using UnityEngine;


public class CommandController : MonoBehaviour
{
	/// <summary>
	/// Makes the binding run only once per component, even when OnEnable runs again after a
	/// disable.
	/// </summary>
	private bool isSetup = false;
	
	public virtual bool CanExecute
	{
		get
		{
			return true;
		}
	}
	
	public virtual void OnEnable()
	{
		
	}
	
	public virtual void OnDisable()
	{
		
	}
	
	public virtual void Execute()
	{
		
	}
	
	public virtual void Execute(float arg00)
	{
		
	}
	
	public virtual void Execute(Vector3 arg00)
	{
		
	}
	
	protected void SetupInputHandlers<CommandControllerType>(CommandControllerType commandController) where CommandControllerType : CommandController
	{
		if (this.isSetup)
			return;
		
		this.isSetup = true;
		
		ChildComponentList<InputHandler<CommandControllerType>> handlerList = new ChildComponentList<InputHandler<CommandControllerType>>(this.gameObject, false);
		
		foreach (InputHandler<CommandControllerType> handler in handlerList)
		{
			// Handlers read Command without a null check, so this binding must run before they
			// poll input.
			handler.Command = commandController;
		}
	}
	
	protected void ResetInputHandlers<CommandControllerType>() where CommandControllerType : CommandController
	{
		ChildComponentList<InputHandler<CommandControllerType>> handlerList = new ChildComponentList<InputHandler<CommandControllerType>>(this.gameObject, false);
		
		foreach (InputHandler<CommandControllerType> handler in handlerList)
		{
			handler.Reset();
		}
	}
}
