using System;

/// <summary>
/// Notice of a server game event. Closing it marks the event as seen, takes it off the server
/// game's popups and runs postAction, which only the last notice of a place gets.
/// </summary>
public class ControlDialogEventNotification : DialogMessageBox
{
	public Action postAction;

	Model.PlayerProfile.Events.GameEvent gameEvent;

	public void Init(Model.PlayerProfile.Events.GameEvent gameEvent)
	{
		this.gameEvent = gameEvent;
		SetText(gameEvent.text);
	}

	public override void OnDialogOk()
	{
		base.OnDialogOk();
		OnSeen();
	}

	public override void OnDialogCancel()
	{
		base.OnDialogCancel();
		OnSeen();
	}

	void OnSeen()
	{
		CD.player.SaveEventNotice(gameEvent.id);
		CD.serverGame.PopDialog(this);
		if (postAction != null)
			postAction();
	}
}
