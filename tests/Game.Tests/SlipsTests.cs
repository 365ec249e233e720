/*
 * Checks single behaviours outside the screen tests: the bot's shield pacing, a disabled purchase
 * listener, and the nickname length check. The bot test drives frames at a fixed rate and counts
 * shield decisions. The other two build the start scene and profile through Scene first.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Lines that gave a wrong result, where no job's test shows them.
/// </summary>
public class SlipsTests
{
	/// <summary>
	/// Lance and ability decisions are left empty, so the only effect of MakeDecisions that is
	/// counted is shield decisions.
	/// </summary>
	class ShieldCountingBot : StrategyKnightServerAI
	{
		public int shieldDecisions;

		public ShieldCountingBot(Model.Opponent.AISkill skill) : base(skill)
		{
		}

		protected override void MakeDecisionLance()
		{
		}

		protected override void MakeDecisionShield()
		{
			shieldDecisions++;
		}

		protected override void MakeDecisionAbility()
		{
		}

		public void Decide()
		{
			MakeDecisions();
		}
	}

	[Fact]
	public void TheServersBotWaitsItsShieldFloorBetweenShieldDecisions()
	{
		Engine.Reset();
		// Each frame advances time by 1/20 s, so 20 frames cover one second, and a 0.5 s shield
		// floor allows two decisions in it.
		Time.captureFramerate = 20;
		ShieldCountingBot bot = new ShieldCountingBot(new Model.Opponent.AISkill { minShieldDecisionPeriod = 0.5f, minLanceDecisionPeriod = 0.05f, minAbilityDecisionPeriod = 0.05f });
		for (int frame = 0; frame < 20; frame++)
		{
			Engine.RunFrame();
			bot.Decide();
		}
		Assert.Equal(2, bot.shieldDecisions);
	}

	[Fact]
	public void ADisabledStoreKitListenerQueuesNoReceipt()
	{
		Scene.Start();
		Scene.Profile(1);
		StoreKit.GetInstance();
		// The Services object is switched off before the purchase event fires, so a receipt queued
		// now would come from a disabled listener.
		GameObject.Find("Services").SetActive(false);
		Prime31.StoreKitManager.purchaseSuccessfulEvent(new Prime31.StoreKitTransaction { productIdentifier = "gold", base64EncodedTransactionReceipt = "receipt" });
		Assert.True(new ReceiptQueue().IsEmpty());
	}

	[Fact]
	public void ANickTooShortAsksForTheNickAgain()
	{
		Scene.Start();
		Scene.Profile(1);
		DialogEditNick dialog = Scene.Dialog<DialogEditNick>();
		// A one-letter nick is too short and brings up the symbols refusal.
		dialog.OnEditNickConfirm(ServerJobsTests.Typed("a"));
		DialogMessageBox refusal = ServerJobsTests.Shown("settings_edit_nickname_symbols");
		refusal.OnDialogOk();
		Frames.Run(1);
		Assert.NotNull(ServerJobsTests.Shown("settings_edit_nickname"));
	}
}
