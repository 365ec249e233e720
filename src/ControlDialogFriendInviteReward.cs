/*
 * Shows the invite rewards, their descriptions and the invited-friends count, refreshing through
 * Sync on each CD.updatePlayer event. The handler is removed both on close and on destroy.
 */
using UnityEngine;

public class ControlDialogFriendInviteReward : ControlDialog 
{
	public Price[] rewards;
	public SpriteLabel[] descriptions;
	public SpriteLabel total;
	public GameObject[] labels;
	
	public override void Start()
	{
		CD.updatePlayer += Sync;
		Sync();
	}
	
	private void Sync()
	{
		// rewards and descriptions are filled by position, so each must be at least as long as the
		// player's matching list. Entry 3 keeps its crystal label colour.
		int i = 0;
		foreach (Lobby.Reward reward in CD.player.friends.inviteRewards)
		{
			rewards[i].SetPrice(reward);
			if (rewards[i].crystalsLabel.renderer != null && i != 3)
			{
				rewards[i].crystalsLabel.renderer.material.color = new Color(0.7921569f, 0f, 0f, 1);
			}
			i++;
		}
		
		i = 0;
		foreach (string description in CD.player.friends.inviteRewardsDescriptions)
		{
			descriptions[i].Text = description;
			i++;
		}
		int invitedFriends = CD.player.friends.invited;
		for (int j = 0; j < 3; j++)
		{
			// The thresholds are 10, 50 and 100 invited friends for labels 0, 1 and 2.
			labels[j].SetActive(invitedFriends >= (j > 0 ? 10*((j*5)): 10 ) );
		}
		
		total.Text = Locale.T("invite_amount", CD.player.friends.invited);
	}
	
	protected override void OnDialogClose()
	{
		base.OnDialogClose();
		CD.updatePlayer -= Sync;
	}
	
	private void OnDestroy()
	{
		CD.updatePlayer -= Sync;
	}
}
