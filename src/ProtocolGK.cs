/*
 * Keeps connection state for a single peer and turns peer callbacks into the shared protocol
 * events. PeerConnected stores the peer id and raises OnConnect, PeerDisconnected clears it and
 * raises OnDisconnect, a cancelled picker raises OnConnectFailed, and ReceivedData forwards each
 * packet string to OnReceivedMessage.
 */
using UnityEngine;

public class ProtocolGK : IProtocolBase, IProtocol
{
	public bool connected;
	public string peerId;
	
	/// <summary>
	/// Each event starts with an empty delegate, so raising it needs no null check even when
	/// nothing is subscribed.
	/// </summary>
	public event ProtocolDelegates.ProcessMessageDelegate OnReceivedMessage = delegate {};
	public event ProtocolDelegates.ConnectDelegate OnConnect = delegate {};
	public event ProtocolDelegates.ConnectFailed OnConnectFailed = delegate {};
	public event ProtocolDelegates.DisconnectDelegate OnDisconnect = delegate {};
	
	public bool IsConnected { get { return connected; } }
	
	public void Connect(string displayName)
	{

	}
	
	private void PeerPickerCancelled()
	{
		Debug.Log("[ProtocolGK] picker cancelled");
		OnConnectFailed();
	}
	
	public void Disconnect()
	{
		connected = false;
	}
	
	private void PeerConnected(string peerId)
	{
		Debug.Log("[ProtocolGK] connected peer " + peerId);
		connected = true;
		this.peerId = peerId;
		OnConnect(peerId);
	}
	
	private void PeerDisconnected(string peerId)
	{
		Debug.Log("[ProtocolGK] disconnected peer " + peerId);
		connected = false;
		this.peerId = null;
		OnDisconnect();
	}
	
	public bool SendMessage(string packet, bool reliably)
	{
		return true;
	}

    public void ReceivedData(string packet)
    {
        OnReceivedMessage(packet);
    }
}
