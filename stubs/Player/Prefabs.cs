// The start's part of the engine: no prefab files exist, so this holds what the game's prefabs hold beyond blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static class Prefabs
	{
		// By "Class.field": the class that a prefab field declared with a base class carries, the length of an array that the
		// code indexes by a fixed count (or the class of each slot's prefab, null for an empty slot), or the value of a field (the handler's name that a prefab wires as eventName; null for a field that the prefab leaves empty).
		// By "Class.part", where the class has no such field: a child part of the prefab carrying that class ("a/b": b under the
		// part a, and the object of the field b where there is one). A first-scene prefab field's
		// prefab is named after the field, so "field.part" is a part of that one prefab; so is a blank part, whose entry
		// by its name comes before its class's ("abilityButton.eventName": the display parts of the bar's ability button keep none).
		static readonly Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "ControlNavigationDialog.profileDialogPrefab", typeof(ControlDialogProfileSelector) },
			{ "ControlNavigationDialog.pvpDialogPrefab", typeof(Lobby) },
			{ "survivalDialogPrefab.survival", typeof(ControlDialogSurvival) },
			{ "ControlDialogShopsModal.armorShopPrefab", typeof(ControlDialogArmorShopModal) },
			{ "ControlDialogShopsModal.magicShopPrefab", typeof(ControlDialogMagicShopSelector) },
			{ "ControlDialogShopsModal.buffShopPrefab", typeof(DialogServerShopModal) },
			{ "ControlDialogMenuLine.settingsPrefab", typeof(ControlDialogSettings) },
			{ "ControlDialogProfileSelector.careerMenuPrefab", typeof(ControlDialogCareerMenuServer) },
			{ "ControlDialogBattleServerGame.roundPrefab", typeof(ControlDialogRoundServerGame) },
			{ "ControlDialogRoundServerGame.fightersPrefab", typeof(ControlDialogFightersServerGame) },
			{ "ControlDialogMapView.eventName", "OnTournamentSelected" },
			{ "ControlDialogMapView.mapAreaPrefabs", 12 },
			{ "WeatherEffectWind.garbageEmmiter", 3 },
			{ "ControlDialogTournamentView.eventName", "OnRivalSelected" },
			{ "ControlDialogTournamentSurvivalView.eventName", "OnRivalSelected" },
			{ "ControlDialogFighters.eventName", "OnRoundFinished" },
			{ "ControlDialogPrizeGameServer.eventName", "OnDialogPrizeClosing" },
			{ "ControlDialogTutorial.startTutorials", 5 },
			{ "ControlDialogTutorial.endTutorials", new[] { typeof(TutorialPart2), null, null, null, null } },
			{ "ControlDialogServerStatisticsView.sword", 2 },
			{ "ControlDialogPrize.stars", 3 },
			{ "ControlDialogPrize.magicShopPrefab", typeof(ControlDialogMagicShop) },
			{ "DialogServerShopModal.tabs", 2 },
			{ "DialogServerShopModal.panels", 2 },
			{ "ControlDialogSettings.registerAndRecovery", typeof(ControlDialogRegisterAndRecovery) },
			{ "KnightHead.face", typeof(UIStateToggleBtn) },
			{ "ControlDialogTitles.tabs", 4 },
			{ "ControlDialogGatchaSelector.sparks", 10 },
			{ "ControlDialogGatchaSelector.box", 3 },
			{ "ControlDialogGatchaSelector.dust", 6 },
			{ "ControlDialogGatchaSelector.coverChest", 3 },
			{ "DialogConfirmation.eventName", "OnConfirm" },
			{ "friendRewardTutorPrefab.tutorKeys", new[] { "friend_reward" } },
			{ "ControlDialogPrize.eventName", "OnDialogPrizeClosing" },
			{ "ControlDialogPrize.achievementsLayer/Picture", typeof(Transform) },
			{ "ControlDialogPrize.achievementsLayer/Title", typeof(SpriteLabel) },
			{ "ControlDialogPrize.achievementsLayer/Description", typeof(SpriteLabel) },
			{ "ControlDialogPrize.prizeLayer/hint", typeof(SpriteText) },
			{ "ControlDialogMapView.events", typeof(ControlDialogEvents) },
			{ "ControlDialogPrizeTournament.stars", 3 },
			{ "ControlServerShopItem.eventName", "OnItemSelected" },
			{ "ControlServerShopItem.label", null },
			{ "ControlDialogSettings.localeButton", typeof(UIButtonCustom) },
			{ "ControlDialogSettings.localeButton/localeName", typeof(SpriteLabel) },
			{ "Control.handler", null },
			{ "ControlDialogHint.eventName", "OnHintClose" },
			{ "ControlDialogHint.btnOk", typeof(ControlButtonDialogEvent) },
			{ "btnOk.eventName", "OnDialogOk" },
			{ "ControlButtonAbility.eventName", "OnUseAbility" },
			{ "abilityButton.eventName", "" },
			{ "image.eventName", "" },
			{ "ControlShieldButton.tutorialTarget", typeof(TutorialTarget) },
			{ "ControlDialogPrizeTournament.eventName", "MoveToNextTournament" },
			{ "healthBottleButton.eventName", "OnHealthBottleUsed" },
			{ "SelectFaceButton.eventName", "OnSelectFace" },
			{ "prizeOfflineListPrefab.eventNameCancel", "OnCloseOfflineResultsDialog" },
		};

		// The entries of a component's prefab (by the name of the prefab that holds it) and of its class and base classes, the nearest first.
		public static IEnumerable<KeyValuePair<string, object>> Of(Component component)
		{
			// A rider's prefab holds its art.
			if (component is Knight rider)
				Art.Rider(rider);
			var names = new List<string> { component.name };
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				names.Add(type.Name);
			var given = new HashSet<string>();
			foreach (string name in names)
				foreach (KeyValuePair<string, object> entry in data)
					if (entry.Key.StartsWith(name + ".") && given.Add(entry.Key.Substring(name.Length + 1)))
						yield return new KeyValuePair<string, object>(entry.Key.Substring(name.Length + 1), entry.Value);
		}
	}
}
