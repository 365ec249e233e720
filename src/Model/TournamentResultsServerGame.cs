/*
 * Holds the outcome of a server-run battle as reported in a RoundFinishResult, turning the
 * result's old and new values into deltas and exposing them through getters. The constructors that
 * take a result run Init to fill the fields. The rating-only constructor skips Init, so its win
 * flags stay false and its prizes stay zero. The constructor that takes only the result leaves the
 * battle null, and GetStars handles that case by returning 0.
 */
using System.Collections.Generic;
using static Model.Abilities;

namespace Model
{
	public class TournamentResultsServerGame : ITournamentResults
	{
		protected BattleResults _lastBattle;
		protected RoundFinishResult _roundFinishResult;
		protected int ratingDelta;
		protected int rating;
		protected Title title;
		protected bool tournamentCompleted;
		protected int expGained;
		protected int level;
		protected int levelDelta;
		protected int hpDelta;
		protected int additionalMagic;
		protected float goldBoost;
		protected Brag brag;
		private bool isLeftKnightWin;
		private bool isRightKnightWin;

		public List<Ability> usedAbilites = new List<Ability>();
		/// <summary>
		/// Start at zero so results built without data report no prize.
		/// </summary>
		protected Price prize = Price.zero;
		protected Price bonusPrize = Price.zero;

		public TournamentResultsServerGame(BattleResults battleResults, int rating, int ratingDelta)
		{
			_lastBattle = battleResults;
			this.rating = rating;
			this.ratingDelta = ratingDelta;
		}

		public TournamentResultsServerGame(BattleResults battleResults, RoundFinishResult data)
		{
			_lastBattle = battleResults;
			_roundFinishResult = data;
			Init(data);
		}

		public TournamentResultsServerGame(RoundFinishResult data)
		{
			Init(data);
		}

		public bool isAbilitiesUsed()
		{
			return usedAbilites.Count != 0;
		}

		public BattleResults lastBattle
		{
			get
			{
				return _lastBattle;
			}
		}

		public RoundFinishResult roundFinishResult
		{
			get
			{
				return _roundFinishResult;
			}
		}

		private void Init(RoundFinishResult data)
		{
			// A null result leaves every field at its default.
			if (data == null)
			{
				return;
			}

			// A draw sets both win flags, so both knights count as winners.
			isLeftKnightWin = data.result == "WON" || data.result == "DRAW";
			isRightKnightWin = data.result == "LOSE" || data.result == "DRAW";

			rating = data.newRating;
			// Raises the global max only when the latest rating is higher.
			if (rating > Statistics.Instance.maxPVPRating)
			{
				Statistics.Instance.maxPVPRating = rating;
			}
			// Example: an old rating of 1200 and a new one of 1230 give a delta of 30; gold,
			// crystals, experience and level below follow the same new-minus-old rule.
			ratingDelta = data.newRating - data.oldRating;

			prize = new Price(data.newGold - data.oldGold, data.newCrystals - data.oldCrystals);
			// Only the additional gold forms the bonus; it carries no crystals.
			bonusPrize = new Price(data.additionalGold, 0);

			expGained = data.newExperience - data.oldExperience;
			level = data.newLevel;
			levelDelta = data.newLevel - data.oldLevel;

			title = data.newTitle;
			hpDelta = data.additionalHp;
			additionalMagic = data.additionalMagic;
			goldBoost = data.goldBoost;
			brag = data.brag;
			tournamentCompleted = data.tournamentFinished;
		}

		public bool IsLeftKnightWin()
		{
			return isLeftKnightWin;
		}

		public bool IsRightKnightWin()
		{
			return isRightKnightWin;
		}

		public bool IsTournamentComplete()
		{
			return tournamentCompleted;
		}

		public int GetRating()
		{
			return rating;
		}

		public int GetRatingDelta()
		{
			return ratingDelta;
		}

		public Price GetPrize()
		{
			return prize;
		}

		public Price GetBonusPrize()
		{
			return bonusPrize;
		}

		public int GetLevel()
		{
			return level;
		}

		public int GetLevelDelta()
		{
			return levelDelta;
		}

		public int GetHpDelta()
		{
			return hpDelta;
		}

		public int GetExp()
		{
			return expGained;
		}

		public int GetStars()
		{
			if (lastBattle != null)
			{
				return lastBattle.GetStars();
			}
			return 0;
		}

		public int GetAdditionalMagic()
		{
			return additionalMagic;
		}

		public float GetGoldBoost()
		{
			return goldBoost;
		}

		public Title GetTitle()
		{
			return title;
		}

		public Brag GetBrag()
		{
			return brag;
		}
	}
}
