/*
 * The round state for server-backed matches. Moves are sent once per change rather than on a
 * timer, and the server's R_FINISH data is decoded into results. When both sides have finished,
 * the round goes to the round-start state if no result was given, or to the rematch state
 * otherwise. A tournamentFinished result also declines the rematch at once. The extension class
 * turns a message name plus data into the encoded string that the protocol sends.
 */
using UnityEngine;
using System.Collections;
using Model;

public class MatchRoundStateServerProtocol : MatchRoundState
{
    protected bool sent;

    protected RoundFinishResult results = new RoundFinishResult();

    public MatchRoundStateServerProtocol() : base() { }

    public RoundFinishResult GetResults { get { return results; } }

    public override void Enter()
    {
        // A fresh result for each round stops an earlier round's result from choosing the next
        // state.
        results = new RoundFinishResult();
        base.Enter();
    }

    void BattleFinishedReceived(string data)
    {
        results = MiniJSON.JsonDecode<RoundFinishResult>(new RoundFinishResult(), data);
        // Data that cannot be decoded is logged and replaced with an empty result, which TryFinish
        // treats as no result.
        if (results == null)
        {
            Debug.LogError("[RoundFinishedReceived] invalid data " + data);
            results = new RoundFinishResult();
        }
    }

    // Recieved erlier if was not slow
    protected override void RoundFinishedReceived(string data)
    {
        if (data != null) BattleFinishedReceived(data);
        base.RoundFinishedReceived(data);
    }

    protected override void MoveUpdate()
    {
        if (playerState == null || DontSendPlayerMessages())
        {
            return;
        }

        // MoveLanceTo and MoveShieldTo clear sent, so each position change produces one MOVE.
        if (!sent)
        {
            match.protocol.SendMessage("MOVE", playerState, false);
            sent = true;
        }

        MovePlayerKnight(playerState);
    }

    public override void MoveShieldTo(float val)
    {
        base.MoveShieldTo(val);
        sent = false;
    }

    public override void MoveLanceTo(float val)
    {
        base.MoveLanceTo(val);
        sent = false;
    }

    protected override void TryFinish()
    {
        if (meFinished && otherFinished)
        {
            if (string.IsNullOrEmpty(results.result))
            {
                match.SwitchToState(this, match.RoundStartState); // Go to next match
            }
            else
            {
                match.SwitchToState(this, match.RematchState); // REMATCH State
            }
            RaiseOnRoundFinished();

            // Quit the tournament, Server sorted it all out
            if (results.tournamentFinished)
            {
                match.RematchState.Decline();
            }
        }
    }
}

public static class IProtocolExtension
{
    public static bool SendMessage(this IProtocol protocol, string message, Hashtable data, bool reliably)
    {
        if (data == null) data = new Hashtable();
        string encodedMessage = ProtocolUtils.EncodeMessage(message, data);
        return protocol.SendMessage(encodedMessage, reliably);
    }

    public static bool SendMessage(this IProtocol protocol, string message, object data, bool reliably)
    {
        // Other payloads are encoded as a two-element JSON array holding the message name and its
        // data.
        ArrayList messageAndData= new ArrayList();
        messageAndData.Add(message);
        messageAndData.Add(data);
        string encodedMessage =  MiniJSON.JsonEncode(messageAndData);
        return protocol.SendMessage(encodedMessage, reliably);
    }
}
