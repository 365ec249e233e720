/*
 * Runs the older configure handshake. On entry it clears the player's knight bonuses, picks a
 * random peer seed and career background, and sends them as a reliable CONFIGURE message with the
 * player's level, career and abilities, then marks its own side as sent. When the peer's CONFIGURE
 * arrives, it only marks the other side as sent. The base class moves to the ready state once both
 * flags are set.
 */
using UnityEngine;
using System.Collections;
using Model;

// Deprecated! Use MatchConfigureStateServerProtocol
public class MatchConfigureState : MatchConfigureStateBase 
{
	public const string VERSION = "1.0";
	
	float mySeed;
	string enemyDeviceId;
    const float kMaxLastGameMinutes = 20;

    public MatchConfigureState() {
    }
	
	public string EnemyDeviceId {get { return enemyDeviceId; }}
	
	public override void Enter() {
		base.Enter();
		
		mySeed = 0;
		SetMessageHandler("CONFIGURE", ConfigureReceived);
		
		Configure();
	}
	
	void Configure() {
		Model.Knight knight = Model.Knight.GetKnight();
		knight.bonusHp = 0;
        knight.bonusLanceDamage = 0;
		match.playerKnight = knight;
		match.peerType = Match.PeerType.Unknown;
		
        mySeed = Random.Range(0,1f);

        match.SetRandomNextCareerBackground();
        // After this, both fields hold the same value, so the current and next backgrounds start
        // out equal.
        match.careerBackground = match.nextCareerBackground;

        Hashtable data = new Hashtable();
		data["version"] = VERSION;
		data["peer_seed"] = mySeed;
        data["memberNo"] = match.uniqueId;
        data["name"] = match.playerName;
		data["level"] = match.playerKnight.knightLevel;
		data["career"] = match.playerKnight.career.name;
		data["abilities"] = match.playerKnight.GetAbilityNames();
        data["career_bg"] = match.careerBackground;

        Debug.LogError("Deprecared");
		match.protocol.SendMessage("CONFIGURE", data, true);
		
		base.Configure();
	}

	void ConfigureReceived(string data) {
		CheckCurrentState();
        Debug.LogError("DEPRECATED!!! use Hashtable; TODO make use string to json");
		
		otherSent = true;
		TryFinish();
	}
}
