/*
 * Side-by-side comparison of the player and a friend. Init takes the server's Info, builds a
 * knight model for each side and fills each stats bar. When a comparison widget is assigned, it
 * receives the friend's attributes minus the local player's current stats. Start colours the
 * friend's flag red and the player's green.
 */
using UnityEngine;

public class ControlDialogFriendProfile : ControlDialog
{
	public class Info
	{
		public PlayerStats player;
		public PlayerStats friend;
	}
	
	public class PlayerStats
	{
		public Model.Opponent knight;
		public Model.PlayerProfile.Attributes attributes;
		public string title;
		public int wins;
		public int loses;
		public int campaignStars;
		public int ratingPVP;
		public string league;
	}

	public KnightView knightViewFriend;
	public KnightView knightViewPlayer;

	public GameObject flagFriend;
	public GameObject flagPlayer;

	public FriendStatsBar friendStats;
	public FriendStatsBar playerStats;
	public StatsCompareBetween statsCompare;

	PlayerStats friendProfile;
	PlayerStats playerProfile;
	Model.Knight knightFriend;
	Model.Knight knightPlayer;

	public override void Start()
	{
		Utils.SetMaterialColor(flagFriend, new Color32(255, 0, 27, 255));
		Utils.SetMaterialColor(flagPlayer, new Color32(0, 165, 55, 255));
	}

	public void Init(Info info)
	{		
		friendProfile = info.friend;
		playerProfile = info.player;
		knightFriend = friendProfile.knight.GetKnight();
		knightPlayer = playerProfile.knight.GetKnight();
		
		InitView();
		
	}
	
	void InitView()
	{
		// Old children are removed first, so a repeated Init does not stack a second knight.
		knightViewFriend.transform.DestroyAllChildren();
		knightViewFriend.Create(knightFriend);
		Utils.ChangeLayersRecursively(knightViewFriend.transform, "Gui");
		
		knightViewPlayer.transform.DestroyAllChildren();
		knightViewPlayer.Create(knightPlayer);
		Utils.ChangeLayersRecursively(knightViewPlayer.transform, "Gui");

		friendStats.Init(friendProfile);
		playerStats.Init(playerProfile);

		if (statsCompare != null)
		{
			// Each value is the friend's attribute minus CD.player.stats: a friend hp of 500
			// against a player hp of 450 gives +50.
			statsCompare.crit = friendProfile.attributes.crit - CD.player.stats.crit;
			statsCompare.attack = friendProfile.attributes.attackMax - CD.player.stats.attackMax;
			statsCompare.block = friendProfile.attributes.armor - CD.player.stats.armor;
			statsCompare.hp = friendProfile.attributes.hp - CD.player.stats.hp;
		}
	}

	
	
}
