using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries every request to the server: a "url" is the name of a socket message sent through
/// ServerSocketConnector, and the reply of that name comes back decoded to the caller. A profile
/// that a message carries is applied before its caller hears of it.
/// </summary>
public class ServerQuery : MonoBehaviour
{
	public delegate void SuccessAction<T>(T response, ControlDialogAsync async);

	/// <summary>
	/// Seconds of real time that a request waits for the connection and its reply together.
	/// </summary>
	const float kTimeout = 30f;

	List<ServerSocketConnector.Message> waiting = new List<ServerSocketConnector.Message>();

	void Start()
	{
		ServerSocketConnector.Get.onReceivedMessage += OnReceivedMessage;
	}

	void OnDestroy()
	{
		if (ServerSocketConnector.Get != null)
			ServerSocketConnector.Get.onReceivedMessage -= OnReceivedMessage;
	}

	/// <summary>
	/// showDialog shows the waiting screen while the request runs; an error is reported through
	/// the request's waiting handler either way, and onSuccess is not called. The waiting screen
	/// belongs to that handler, so onSuccess gets no async dialog.
	/// </summary>
	public IEnumerator GetResponse<T>(string url, SuccessAction<T> onSuccess, string postData = "", bool showDialog = true) where T : class, new()
	{
		var message = new ServerSocketConnector.Message();
		message.name = url;
		message.data = postData;
		message.waitingHandler = showDialog ? ControlDialogWaitingForServer.ShowWaitingScreen() : new ControlDialogWaitingForServer.HideWaitingHandler(null);

		// A request made while the socket connects is sent once it is connected. One sent on a connection that another has
		// since replaced gets no reply: it stops waiting.
		float start = Time.realtimeSinceStartup;
		Object sentOn = null;
		bool sent = false;
		while (!message.recieved && message.elapsedTime < kTimeout)
		{
			if (!sent && ServerSocketConnector.Get.isConected())
			{
				waiting.Add(message);
				ServerSocketConnector.Get.SendMessage(message);
				sentOn = FindObjectOfType(typeof(ProtocolSsl));
				sent = true;
			}
			else if (sent && sentOn == null && ServerSocketConnector.Get.isConected())
			{
				waiting.Remove(message);
				message.waitingHandler.Hide();
				yield break;
			}
			yield return null;
			message.elapsedTime = Time.realtimeSinceStartup - start;
		}
		waiting.Remove(message);

		if (!message.recieved)
		{
			Debug.LogError("[ServerQuery] No reply to " + url);
			message.waitingHandler.OnConnectionLost("timeout");
		}
		else if (message.error == ServerSocketConnector.SESSION_ERROR || message.error == ServerSocketConnector.SERVER_BUSY_ERROR)
		{
			Debug.LogError("[ServerQuery] " + url + ": " + message.error);
			message.waitingHandler.OnConnectionLost(message.error);
		}
		else if (message.HasError())
		{
			Debug.LogError("[ServerQuery] " + url + ": " + message.error);
			message.waitingHandler.OnError(message.error);
		}
		else
		{
			message.waitingHandler.Hide();
			onSuccess(MiniJSON.JsonDecode<T>(new T(), message.recievedData), null);
		}
	}

	/// <summary>
	/// Sends a message that has no reply to wait for.
	/// </summary>
	public void SendRequest(string url, string jsonBody)
	{
		var message = new ServerSocketConnector.Message();
		message.name = url;
		message.data = jsonBody;
		ServerSocketConnector.Get.SendMessage(message);
	}

	/// <summary>
	/// A reply goes to the oldest request of its name that still waits.
	/// </summary>
	void OnReceivedMessage(ServerSocketConnector.Message reply)
	{
		if (!string.IsNullOrEmpty(reply.playerUpdateData))
		{
			CD.OnUpdatePlayer(MiniJSON.JsonDecode<Model.PlayerProfile>(new Model.PlayerProfile(), reply.playerUpdateData));
		}

		var message = waiting.Find(m => m.name == reply.name);
		if (message != null)
		{
			waiting.Remove(message);
			message.error = reply.error;
			message.recievedData = reply.recievedData;
			message.recieved = true;
		}
	}
}
