/*
 * Coordinates the lobby between rounds with two pairs of flags. READY messages set meReady and
 * otherReady, and once both hold, each side sends STARTING; when both starting flags are set, the
 * match moves to the round-start state. UNREADY withdraws readiness before starting, and Update
 * calls ForceDisconnect if the peer's STARTING is late. The server picks the next career
 * background, and the client takes it, along with the background and weather, from the peer's
 * READY.
 */
using UnityEngine;
using System.Collections;
using Model;

public class MatchReadyState : MatchStateBase
{
    public event System.Action OnUpgrade = () => { };
    public event System.Action OnStarting = () => { };
    public event System.Action OnStartCancelled = () => { };
    public event System.Action OnCompleted = () => { };

    /// <summary>
    /// The number of seconds to wait for the peer's STARTING after sending ours, measured with
    /// realtimeSinceStartup.
    /// </summary>
    const float kStartingTimeout = 5;

    bool meReady;
    bool otherReady;

    bool meStarting;
    bool otherStarting;

    float startingTime;

    public MatchReadyState() {
    }

    public override void Enter() {
        base.Enter();

        meReady = false;
        otherReady = false;

        meStarting = false;
        otherStarting = false;

        startingTime = 0;

        SetMessageHandler("UPGRADE", UpgradeReceived);
        SetMessageHandler("READY", ReadyReceived);
        SetMessageHandler("UNREADY", UnReadyReceived);
        SetMessageHandler("STARTING", StartingReceived);
    }

    public void Upgrade() {
        CheckCurrentState();

        Hashtable data = new Hashtable();
        data["level"] = match.playerKnight.knightLevel;

        match.protocol.SendMessage("UPGRADE", data, true);
    }

    void UpgradeReceived(string data) {
        CheckCurrentState();
        OnUpgrade();
    }

    public void Ready() {
        CheckCurrentState();
        if (meReady) {
            return;
        }

        meReady = true;

        Hashtable data = new Hashtable();
        data["abilities"] = match.playerKnight.GetAbilityNames();
        data["level"] = match.playerKnight.knightLevel;
        // Only the server chooses the next background; the client copies it in ReadyReceived, so
        // both sides use the same one.
        if (match.IsServer)
        {
            match.SetRandomNextCareerBackground(); 
            data["next_career_bg"] = match.nextCareerBackground;
        }

        match.protocol.SendMessage("READY", data, true);

        TryStart();
    }

    void ReadyReceived(string str) {
        CheckCurrentState();
        if (otherReady) {
            return;
        }

        otherReady = true;

        Hashtable data = ProtocolUtils.StringToHash(str);
        if (data.Contains("abilities"))
        {
            // The decoded abilities come back as an ArrayList of objects and are cast to strings
            // one by one.
            string[] abilities = System.Array.ConvertAll<object, string>(((ArrayList)data["abilities"]).ToArray(),
                x => (string)x);
            match.enemyKnight.SetAbilities(abilities);
        }
        if (match.IsClient)
        {
            if (data.Contains("background") && data.Contains("weatherType") && data.Contains("weatherStrength") && data.Contains("weatherDirection"))
            {
                Weather weather = new Weather();
                // Numbers decode as double, so each one is cast to int before the enum cast; for
                // example, 2.0 becomes 2 and then the enum value 2.
                weather.weatherType = (Weather.WeatherType)(int)(double)data["weatherType"];
                weather.strength = (Weather.Strength)(int)(double)data["weatherStrength"];
                weather.direction = (Weather.Direction)(int)(double)data["weatherDirection"];

                match.background = new Background((string)data["background"], weather);
            }

            // There is no Contains check here: if the key is absent, the Hashtable returns null
            // and nextCareerBackground becomes null.
            match.nextCareerBackground = (string)data["next_career_bg"];
        }

        TryStart();
    }

    public bool UnReady() {
        CheckCurrentState();
        // Once STARTING has been sent, readiness can no longer be withdrawn, and the false return
        // tells the caller so.
        if (meStarting) {
            return false;
        }

        meReady = false;
        meStarting = false;
        otherStarting = false;
        startingTime = 0;

        match.protocol.SendMessage("UNREADY", null, true);

        return true;
    }

    void UnReadyReceived(string data) {
        CheckCurrentState();
        if (otherStarting) {
            Debug.LogError("[MatchReadyState] ERROR! Unready received after other side started");
            return;
        }

        if (meStarting) {
            OnStartCancelled();
        }
        otherReady = false;
        meStarting = false;
        otherStarting = false;
        startingTime = 0;
    }

    void TryStart() {
        if (meReady && otherReady) {
            StartBattle();
        }
    }

    void StartBattle() {
        CheckCurrentState();
        meStarting = true;
        startingTime = Time.realtimeSinceStartup;

        match.protocol.SendMessage("STARTING", null, true);

        TryComplete();
    }
    void StartingReceived(string data) {
        CheckCurrentState();

        // A STARTING that arrives while either side is not ready is ignored.
        if (meReady && otherReady) {
            OnStarting();
            otherStarting = true;
            TryComplete();
        }
    }


    void TryComplete() {
        if (meStarting && otherStarting) {
            match.SwitchToState(this, match.RoundStartState);
            OnCompleted();
        }
    }

    public override void Update() {
        // A startingTime of 0 means no STARTING has been sent yet. With the 5-second timeout, a
        // STARTING sent at 100 s calls ForceDisconnect on the first Update after 105 s.
        if (meStarting && !otherStarting && startingTime != 0 && Time.realtimeSinceStartup - startingTime > kStartingTimeout) {
            match.DisconnectedState.ForceDisconnect();
        }
    }
}
