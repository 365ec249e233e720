/*
 * Keeps a stack of back buttons and, when Escape is released, invokes the click method of the most
 * recently added one unless ControlDialogWaitingForServer.IsActive() returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyboardInput : MonoBehaviour
{
    private List<UIButton> backButtons = new List<UIButton>();
    protected bool pressed;
    public static KeyboardInput Instance;
    
    private void Awake()
    {
        Instance = this;
    }

	public void PushIfNotExist(UIButton button)
	{
		if (!backButtons.Contains(button))
		{
			backButtons.Add(button);
		}
	}
	
	public void Push(UIButton button)
	{
		backButtons.Add(button);
	}
	
	public void Pop(UIButton button)
	{
		backButtons.Remove(button);
	}

	/// <summary>
	/// The event fires on release, not on press: pressed is set while Escape is held and is cleared
	/// on the first frame the key is up.
	/// </summary>
	private void Update()
    {
		if (Input.GetKey(KeyCode.Escape))
		{
			pressed = true;
		}
		else if (pressed)
		{
			//back key
			if (!ControlDialogWaitingForServer.IsActive())
			{
				RaiseEventBackButton();
			}
			pressed = false;
		}
	}

	private void RaiseEventBackButton()
    {
		if (backButtons.Count == 0)
		{
			return;
		}
		// The last entry wins, so the newest registered button handles the key.
		UIButton button = backButtons[backButtons.Count - 1];
		if (button.scriptWithMethodToInvoke!=null)
		{
			button.scriptWithMethodToInvoke.Invoke(button.methodToInvoke, button.delay);
		}
	}
}
