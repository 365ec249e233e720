/*
 * Local player in an online match. Touch input flows through the inherited controllers into
 * MoveLanceTo and MoveShieldTo, which go to RoundState while the connection is up and fall back to
 * moving the knight directly after a disconnect. InitStrategy subscribes the knight to the round's
 * player-move events, and OnDestroy must remove the same handlers.
 */
using UnityEngine;

public class StrategyKnightPlayerLocalPVP : StrategyKnightPlayerTarget {

	public StrategyKnightPlayerLocalPVP(Model.Weather weather) : base(weather)
	{
		if(weather.weatherType == Model.Weather.WeatherType.Rain)
		{
			inertiaForLance = ((int)weather.strength + 1) / 3f;
			inertiaForShield = ((int)weather.strength + 1) / 3f;
		}
	}

	public override bool CanUseAbilities ()
	{
		// Abilities are allowed after a disconnect, or while the round state is the current one.
		return (Match.Instance.IsDisconected || Match.Instance.RoundState.IsCurrentState()) && base.CanUseAbilities ();
	}

	public override void InitStrategy(Knight knight){
		base.InitStrategy (knight);
		idleTime = 0.5f;
        // These handlers are the only shown path that moves this knight while connected, because
        // the overrides below then skip base.MoveLanceTo.
        Match.Instance.RoundState.OnPlayerMovedLance += knight.MoveLance;
        Match.Instance.RoundState.OnPlayerMovedShield += knight.MoveShield;
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
		Match.Instance.RoundState.OnPlayerMovedLance -= knight.MoveLance;
        Match.Instance.RoundState.OnPlayerMovedShield -= knight.MoveShield;
	}

    protected override void MoveLanceTo(float val)
    {
        if(Match.Instance.IsDisconected)
        {
            base.MoveLanceTo(val);
            return;
        }

        // While connected and the round state is not current, the move is dropped.
        if (Match.Instance.RoundState.IsCurrentState())
        {
            Match.Instance.RoundState.MoveLanceTo(val);
        }
    }

    protected override void MoveShieldTo(float val)
    {
        if (Match.Instance.IsDisconected)
        {
            base.MoveShieldTo(val);
            return;
        }

        if (Match.Instance.RoundState.IsCurrentState())
        {
            Match.Instance.RoundState.MoveShieldTo(val);
        }     
    }

	public override void Fight ()
	{
		base.Fight ();

        if(Match.Instance.IsDisconected)
        {
            return;
        }

		// After the fight starts, the knight's current lance direction and shield angle are sent
		// to the round so it begins from the knight's pose.
		Match.Instance.RoundState.MoveLanceTo(knight.GetLanceDirection());
		Match.Instance.RoundState.MoveShieldTo(knight.shieldAngle);

	}
}
