/// <summary>
/// A match state with Enter, Update and Exit, and a packet handler that returns bool.
/// </summary>
public interface IMatchState
{
	void Enter();
	void Update();
	void Exit();
	bool ReceivedMessage(string packet);
}
