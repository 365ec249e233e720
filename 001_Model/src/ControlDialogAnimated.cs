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
		// If there is no "close" animation, the dialog closes at once. Otherwise only this
		// component is destroyed once the clip ends, and OnDialogClose is not called on that path.
		var state = animation[animationName];
		if (state!=null)
		{
			animation.Play(animationName);
			Destroy(this, state.length);
		}
		else
		{
			base.CloseDialog();
		}
	}
}
