using UnityEngine;

//Абстрактный диалог с анимацией, при закрытии проигрывает анимацию
//А если ее нет или не современен проигрыше - закрывается мгновенно
public class ControlDialogAnimated : ControlDialog 
{
	public override void CloseDialog()
	{
		CloseDialog("close");
	}
	
	public void CloseDialog(string animationName)
	{
		// If there is no "close" animation, the dialog closes at once. Otherwise the
		// dialog is closed through the base close handling once the clip ends.
		var state = animation[animationName];
		if (state!=null)
		{
			animation.Play(animationName);
			Invoke("CloseDialogImmediately", state.length);
		}
		else
		{
			base.CloseDialog();
		}
	}

	private void CloseDialogImmediately()
	{
		base.CloseDialog();
	}
}
