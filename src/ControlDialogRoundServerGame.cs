/*
 * Round dialog for server-run PVP battles. Pause and resume only show and hide the pause dialog,
 * and InitPVP defers to the base class.
 */
using UnityEngine;
using System.Collections.Generic;
public class ControlDialogRoundServerGame : ControlDialogRoundPVP
{
	public void Start()
	{
	}


    public override void InitPVP(Model.BattleKnight player, Model.BattleKnight rival, StrategyKnight leftStrategy, StrategyKnight rightStrategy, int leftScores, int rightScores, string career, bool salut, bool logBattle)
    {
        base.InitPVP(player, rival, leftStrategy, rightStrategy, leftScores, rightScores, career, salut, logBattle);
    }

	public override void OnResume()
	{
		HidePauseDialog();
	}
	
	public override void OnPause()
	{
		ShowPauseDialog();
	}
	
	protected void OnApplicationPause(bool focus)
	{
	}

    /// <summary>
    /// Reads both players' equipped amulets from the server protocol's configure response. It
    /// assumes ConfigureState is a MatchConfigureStateServerProtocol, and the cast throws
    /// otherwise.
    /// </summary>
    protected override void InitAmulets()
    {
        MatchConfigureStateServerProtocol state = (MatchConfigureStateServerProtocol)Match.Instance.ConfigureState;

        List<string> playerDressedAmulets = new List<string>();

        // With no response yet, both sides get empty amulet lists rather than null.
        if (state.response != null)
        {
            playerDressedAmulets = state.response.player.amulets;
        }

        List<string> opponentDressedAmulets = new List<string>();
        if (state.response != null)
        {
            opponentDressedAmulets = state.response.opponent.amulets;
        }
        // Amulet setup runs as a coroutine, so it finishes after InitAmulets returns.
        StartCoroutine(SetupAmulets(playerDressedAmulets, opponentDressedAmulets));
    }
}
