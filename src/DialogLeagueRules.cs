using System.Collections.Generic;

/// <summary>
/// League rules box: one line per league with the places that go up, the places that go down and
/// the gold prize.
/// </summary>
public class DialogLeagueRules : DialogMessageBox
{
	public SpriteLabel[] top;
	public SpriteLabel[] bottom;
	public Price[] prizes;

	public void Init(List<Lobby.LeagueInfo> leagueInfos)
	{
		for (int i = 0; i < leagueInfos.Count; i++)
		{
			top[i].Text = leagueInfos[i].topFrom + "-" + leagueInfos[i].topTo;
			bottom[i].Text = leagueInfos[i].bottomFrom + "-" + leagueInfos[i].bottomTo;
			prizes[i].SetPrice(leagueInfos[i].gold, 0);
		}
	}
}
