/*
 * On Start, installs a protocol on Match.Instance and then calls Match.Instance.Init. With useTCP
 * off this is the in-process ProtocolServerStub; otherwise it is a ProtocolTCPClient component
 * aimed at connectToIp, together with a server-driven round state.
 */
using UnityEngine;

	public class ProtocolStarter : MonoBehaviour
	{
		public bool useTCP;
		public bool isServer;
        public string connectToIp;
		
		void Start () {
			if(!useTCP)
			{
				Debug.Log("[ProtocolStarter] Using server stub protocol");
				Match.Instance.protocol = new ProtocolServerStub();
			}else{
				Debug.Log("[ProtocolStarter] Using tcp protocol");
				var protocol = gameObject.AddComponent<ProtocolTCPClient>();
                protocol.connectToIp = connectToIp;
                Match.Instance.protocol = protocol;
				Match.Instance.RoundState = new MatchRoundStateServerProtocol();
			}
			Match.Instance.Init();
		}
	}
