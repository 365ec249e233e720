/*
 * Holds the outcome of one round as received from the server: paired old and new values for
 * rating, experience, gold, crystals and level, plus extras, with Brag naming an opponent.
 */
using System;
using static Model.Abilities;

namespace Model
{
	public class Brag
	{
		public string opponentId;
		public string opponentName;
	}
	public class RoundFinishResult 
	{
		/// <summary>
		/// The server sends "WON", "LOSE" or "DRAW"; TournamentResultsServerGame compares against
		/// these exact strings.
		/// </summary>
		public string result;
		/// <summary>
		/// TournamentResultsServerGame turns each old and new pair into a delta. For example,
		/// oldRating 1200 and newRating 1215 give a rating delta of 15.
		/// </summary>
		public int oldRating;
		public int newRating;
		public int oldExperience;
		public int newExperience;
		public int oldGold;
		public int newGold;
		public int oldCrystals;
		public int newCrystals;
		public int oldLevel;
		public int newLevel;
		public DailyPrize bonus;
		public bool tournamentFinished;
		public bool newMagicSlot;
		public Title newTitle;
		public int additionalGold;
		public int additionalMagic;
		public int additionalHp;
		public Brag brag;
		public float goldBoost;
		public Lobby.Reward reward;
		public String roundLog;
		public  Ability gainedAbility = new Ability();
	}
}
