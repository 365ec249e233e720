/// <summary>
/// After a round with a result: both sides send REMATCH to play again, which configures a new
/// match; DECLINE from either side, or LEAVE when the opponent has gone, ends it.
/// </summary>
public class MatchRematchState : MatchStateBase
{
	public event System.Action OnInvitation = () => { };
	public event System.Action OnAccepted = () => { };
	public event System.Action OnDeclined = () => { };
	public event System.Action OnOpponentLeavesGame = () => { };

	bool meRematch;
	bool otherRematch;

	public MatchRematchState()
	{
	}

	public override void Enter()
	{
		base.Enter();

		meRematch = false;
		otherRematch = false;

		SetMessageHandler("REMATCH", RematchReceived);
		SetMessageHandler("DECLINE", DeclineReceived);
		SetMessageHandler("LEAVE", LeaveReceived);
	}

	public void Rematch()
	{
		CheckCurrentState();
		if (meRematch)
		{
			return;
		}

		meRematch = true;
		match.protocol.SendMessage("REMATCH", null, true);

		TryAccept();
	}

	/// <summary>
	/// Also called when the prize dialog closes or the tournament is over, so it does nothing once
	/// the match has left this state.
	/// </summary>
	public void Decline()
	{
		if (!IsCurrentState())
		{
			return;
		}

		match.protocol.SendMessage("DECLINE", null, true);
		match.SwitchToState(this, match.DisconnectedState);
	}

	void RematchReceived(string data)
	{
		CheckCurrentState();
		if (otherRematch)
		{
			return;
		}

		otherRematch = true;
		if (!meRematch)
		{
			OnInvitation();
		}

		TryAccept();
	}

	void DeclineReceived(string data)
	{
		CheckCurrentState();

		// Switch before raising the event so listeners see the disconnected state.
		match.SwitchToState(this, match.DisconnectedState);
		OnDeclined();
	}

	void LeaveReceived(string data)
	{
		CheckCurrentState();

		match.SwitchToState(this, match.DisconnectedState);
		OnOpponentLeavesGame();
	}

	void TryAccept()
	{
		if (meRematch && otherRematch)
		{
			match.SwitchToState(this, match.ConfigureState);
			OnAccepted();
		}
	}
}
