/// <summary>
/// Connected state that adds nothing to the base state's default Enter, Update, Exit and
/// ReceivedMessage.
/// </summary>
public class ServerTransferState : ServerConnectionState {

}
