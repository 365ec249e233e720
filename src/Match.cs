/*
 * Keeps one persistent match object that holds the two knights, their win counts, the background
 * choice and a set of match state objects, and drives whichever of those states is current. Awake
 * publishes the instance and keeps it across scene loads. Init must then be called to enter the
 * disconnected state; until then the state is null, Update does nothing and OnReceivedMessage
 * would throw. Every transition goes through SwitchToState, which exits the old state before
 * entering the new one. EndGame returns to the disconnected state and then raises OnMatchFinished.
 */
using System;
using UnityEngine;

public class Match : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so if several instances wake, Instance returns the last one that woke.
	/// </summary>
	static Match _Instance = null;
			
	[HideInInspector]
	public bool isSyncBattle = true;
	[HideInInspector]
	public string uniqueId;

	public Model.Knight playerKnight = null;
	public Model.Knight enemyKnight = null;
	[HideInInspector]
	public int playerWinCount = 0;
	[HideInInspector]
	public int enemyWinCount = 0;

	public Model.Background background;
	public string careerBackground;
	public string nextCareerBackground;

	public enum PeerType
	{
		Unknown,
		Server,
		Client
	};
	protected IProtocol _protocol;

	public PeerType peerType = PeerType.Unknown;
	public IMatchState state;
	
	// States.
	[NonSerialized]
	public MatchDisconnectedState DisconnectedState = new MatchDisconnectedState();
	[NonSerialized]
	public MatchConnectingState ConnectingState = new MatchConnectingState();
	[NonSerialized]
	public MatchConfigureStateBase ConfigureState = new MatchConfigureState();
	[NonSerialized]
	public MatchReadyState ReadyState = new MatchReadyState();
	[NonSerialized]
	public MatchRoundStartState RoundStartState = new MatchRoundStartState();
	[NonSerialized]
	public MatchRoundState RoundState = new MatchRoundState();
	[NonSerialized]
	public MatchRematchState RematchState = new MatchRematchState();
	////////////////////////////////////////////////////////////////////////
	// INTERNAL
	////////////////////////////////////////////////////////////////////////
	public event Action OnMatchFinished = () => {};
	
	#region INTERNAL	
	
	public static Match Instance
	{
		get { return _Instance; }
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		_Instance = this;
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		if (state != null)
		{
			state.Update();
		}
	}
	#endregion
	////////////////////////////////////////////////////////////////////////
	// PUBLIC
	////////////////////////////////////////////////////////////////////////
	
	public string playerName { get { return CD.player.name; } }
	
	public IProtocol protocol
	{
		get { return _protocol; }
		set
		{
			ConfigureState.OnIncompatibleVersion -= OnIncompatibleVersion;
			_protocol = value;
		}
	}
	
	public bool IsClient { get { return peerType == PeerType.Client; } }
	public bool IsServer { get { return peerType == PeerType.Server; } }
	
	public bool IsDisconected { get { return state == DisconnectedState; } }
	
	/// <summary>
	/// Subscribes the version-mismatch handler before entering the first state, so a mismatch
	/// raised by the configure state shows a message and ends the match.
	/// </summary>
	public void Init()
	{
		ConfigureState.OnIncompatibleVersion += OnIncompatibleVersion;
		// Passing null as the from-state skips the wrong-state check, since no state exists yet.
		SwitchToState(null, DisconnectedState);
	}
	
	public void EndGame()
	{
		// Leaves through the current state, so the check in SwitchToState passes here.
		SwitchToState(state, DisconnectedState);
		OnMatchFinished.Invoke();
	}
	
	public void SwitchToState(IMatchState fromState, IMatchState newState)
	{
		// A mismatch is only logged; the switch below still happens.
		if (fromState != null && state != null && fromState != state)
		{
			Debug.LogError("[Match] ERROR! Trying to switch state from wrong state. Current state: " + state.GetType() + 
				" trying state: " + fromState.GetType());
		}
		
		if (state != null)
		{
			state.Exit();
		}
		
		state = newState;
		state.Enter();
	}
	
	// For battle (training).
	public void SetRandomNextCareerBackground()
	{
		// Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
		// be picked.
		nextCareerBackground = Model.Tournament.Careers[UnityEngine.Random.Range(0, Model.Tournament.Careers.Length)];
	}
	
	private void OnIncompatibleVersion()
	{
		DialogMessageBox.ShowMessage(Locale.T("pvp_incompatible_version"));
		EndGame();
	}
	
	public void OnReceivedMessage(string packet)
	{
		// Routes every incoming packet to the current state; this throws if Init has not run,
		// because state is still null.
		state.ReceivedMessage(packet);
	}
	
	public void SaveScore()
	{
		Debug.LogError("Deprecated!");
	}
}
