/*
 * Holds the ids of acknowledged events and a prize list cached in player prefs. CanShow marks a
 * prize as shown on the first ask and refuses later asks until Remove.
 */
using System.Collections.Generic;

namespace Model {
	public class EventIds {
		public List<string> ids = new List<string>();
	}

	public class Prizes {
		public List<Lobby.Prize> prizes = new List<Lobby.Prize>();
		protected List<Lobby.Prize> showedPrizes = new List<Lobby.Prize>();
		
		public bool CanShow(Lobby.Prize p)
		{
			if (showedPrizes.Contains(p))
				return false;
			else {
				showedPrizes.Add(p);
				return true;
			}
		}

		public void Remove(Lobby.Prize p)
		{
			showedPrizes.Remove(p);
		}
		
	}
}
