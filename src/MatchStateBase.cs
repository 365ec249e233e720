/*
 * The base for all match states. It gives each state access to the shared match, keeps a table
 * from message names to handlers, and routes each incoming packet to the handler registered for
 * its name. The states shown register their handlers in Enter, and a later registration for the
 * same name replaces the earlier one. Typed handlers decode the JSON into a new object before
 * calling back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class MatchStateBase : IMatchState
{
    protected delegate void MessageHandler(string data);

    string packet;
    Dictionary<string, MessageHandler> messageHandlers = new Dictionary<string, MessageHandler>();

    protected MatchStateBase() 
	{
		messageHandlers = new Dictionary<string, MessageHandler>();
	}

    protected Match match 
	{
        get { return Match.Instance; }
    }

    protected virtual void UnsupportedMessage(string message) 
	{
        Debug.Log("[MatchStateBase] Unsupported message " + message + ". State: " + GetType().Name);
    }

    protected void SetMessageHandler(string message, MessageHandler handler)
	{
		messageHandlers[message] = handler;
	}

    protected void SetMessageHandler<T> (string message, Action<T> handler) where T : class, new()
    {
        messageHandlers[message] = 
            (string json) => {
                T data = new T();
                MiniJSON.JsonDecode<T>(data, json);
                handler(data);  
        };
    }

    protected void CheckCurrentState() 
	{
		// A null match state passes silently, and a mismatch is only logged, after which the
		// caller carries on.
		if (match.state != null && match.state != this) {
			Debug.LogError("[MatchStateBase] ERROR! State trying to perform is not current state. State: " + GetType().Name + " Current state: " + match.state.GetType().Name);
		}
	}

    public bool IsCurrentState()
    {
        return match.state == this;
    }
	
	public virtual void Enter() {
	}
	public virtual void Update() {
	}
	public virtual void Exit() {
	}

    public bool ReceivedMessage(string packet) 
	{
        string method;
        string data;

        if (!ProtocolUtils.DecodeMessage(packet, out method, out data))
        {
            return false;
        }

		
		// Names with no handler, or with a null handler, go to UnsupportedMessage and return
		// false.
		if (messageHandlers.ContainsKey(method)) {
			MessageHandler handler = messageHandlers[method];
			if (handler != null) {
				handler(data);
				return true;
			}
		}
		
		UnsupportedMessage(method);
		return false;
    }
}
