/*
 * Stands in for a remote server by echoing each outgoing packet back as an incoming one. Connect
 * raises OnConnect with a fixed peer name after one second. SendMessage splits the packet into a
 * message name and JSON data, fills in fields for some messages and passes the pair to
 * HandleMessage. HandleMessage re-encodes the pair and raises OnReceivedMessage after
 * kEchoLatency. All delays run as coroutines on Match.Instance, so that object must exist and stay
 * active for any callback to fire.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

	public class ProtocolServerStub : IProtocolBase, IProtocol
	{
		public event ProtocolDelegates.ProcessMessageDelegate OnReceivedMessage = delegate {};
		public event ProtocolDelegates.ConnectDelegate OnConnect = delegate {};
		public event ProtocolDelegates.ConnectFailed OnConnectFailed = delegate {};
		public event ProtocolDelegates.DisconnectDelegate OnDisconnect = delegate {};
		
		private const float kEchoLatency = 0.1f;
		protected bool connected;
		
		public ProtocolServerStub()
		{
		}
		
		public void Connect(string displayName)
		{
			// connected is set at once, before the delayed OnConnect, so a second Connect during
			// the one-second wait starts no second coroutine.
			if(!connected)
			{
				connected = true;
				Debug.Log("[ProtocolServerStub] Connecting");
				Match.Instance.StartCoroutine(PerformAfterDelay(1f, () => {
					Debug.Log("[ProtocolServerStub] Connected");
					OnConnect("BloodOgre");
				}));
			}
		}
		
		public void Disconnect()
		{
			// OnDisconnect is raised only while connected, so repeated calls fire it once.
			if(connected)
			{
				connected = false;
				OnDisconnect();
			}
		}
		
		private void RaiseDisconnectAfterDelay(float delay)
		{
			Match.Instance.StartCoroutine(PerformAfterDelay(delay, () => {
				Disconnect();
			}));
		}
		
		public bool IsConnected { get { return connected; } }
		
		private Hashtable AbilitiesHash()
		{
			var data = new Hashtable();
			data.Add("abilities", Match.Instance.enemyKnight.GetAbilityNames());
			return data;
		}
		
		public bool SendMessage(string packet, bool reliably)
		{
			string message, data;
			if(!ProtocolUtils.DecodeMessage(packet, out message, out data))
			{
				Debug.LogError("[ProtocolServerStub] Failed to parse packet: " + packet);
			}else{
				Debug.Log("[ProtocolServerStub] Packet: " + packet);
			}
			
			var dataHash = (Hashtable)MiniJSON.JsonDecode(data);
			if(message != "MOVE"){
				Debug.Log("[ProtocolServerStub] sending message: " + message + " with data:");
				ProtocolUtils.LogHash(dataHash);
			}

			switch(message)
			{
			case "CONFIGURE":
				// CONFIGURE is answered as if from the opponent: name, device id and peer_seed are
				// overwritten. The table then goes through a JSON encode and decode round trip, so
				// the echoed table is a newly decoded object rather than the caller's.
				dataHash["name"] = "BloodOgre";
				dataHash["device_id"] = "aaaaaaa";
				dataHash["peer_seed"] = 1;
				HandleMessage(message, (Hashtable)MiniJSON.JsonDecode(MiniJSON.JsonEncode(dataHash)));
				break;
			case "READY":
				// READY first picks a new random career background and echoes its value under
				// next_career_bg.
				Match.Instance.SetRandomNextCareerBackground();
				dataHash["next_career_bg"] = Match.Instance.nextCareerBackground;
				HandleMessage(message, dataHash);
				break;
			case "STARTING":
				HandleMessage(message, dataHash);
				break;
			case "R_START": case "R_FINISH": case "UPGRADE": case "ABILITY":
				HandleMessage(message, dataHash);
				break;
			case "PAUSE": case "UNPAUSE":
				HandleMessage(message, dataHash);
				break;
			case "MOVE":
				HandleMessage(message, (Hashtable)MiniJSON.JsonDecode(MiniJSON.JsonEncode(dataHash)));
				break;
			case "HIT":
				HandleMessage(message, (Hashtable)MiniJSON.JsonDecode(MiniJSON.JsonEncode(dataHash)));
				break;
			}
			return true;
		}
		
		public void ReceivedData(string data)
		{
			
		}
		
		private void HandleMessage(string message, Hashtable data)
		{
			if(message != "MOVE"){
				Debug.Log("[ProtocolServerStub] Echo message " + message + " with data:");
				ProtocolUtils.LogHash(data);
			}
			var packet = ProtocolUtils.EncodeMessage(message, data);
			Match.Instance.StartCoroutine(ReceiveMessageAfterDelay(packet, kEchoLatency));
		}
		
		private IEnumerator ReceiveMessageAfterDelay(string packet, float delay)
		{
			yield return new WaitForSeconds(delay);
			OnReceivedMessage(packet);
		}
		
		private IEnumerator PerformAfterDelay(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
