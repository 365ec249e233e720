/*
 * Plain data holder for a finished battle's result, opponent, record and tournament ids, and a
 * handled flag.
 */
namespace Model
{
	public class OfflineResult
	{
		public RoundFinishResult result;
		
		public Opponent opponent;
		
		public long battleRecordId;
		public bool handled;
		
		public long memberNo;
		public string playerId;
		public long tournamentId;
		
		public OfflineResult()
		{
		}
	}
}
