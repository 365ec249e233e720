/*
 * Fills a friend's profile panel from PlayerStats: combat stats when attributes are present,
 * level, name, class label, a four-line info block, title, head model and amulets. The amulets are
 * filled by a separate coroutine, so they can appear after Init returns. SetHead destroys the
 * previous head first, so calling Init again leaves only one head.
 */
using UnityEngine;

public partial class FriendStatsBar : MonoBehaviour
{
	public Stats stats;
	public Layout amulets;
	public SpriteText lbClass;
	public SpriteText level;
	public SpriteLabelTtf infoFriend;

	public ISpriteLabel Name;
	public Sprite amuletPrefab;
	public SpriteText title;
	public KnightHead knightHead;
	public GameObject buttonFace;

	private KnightHead head;

	public void Init(ControlDialogFriendProfile.PlayerStats friendInfo)
	{
		var knight = friendInfo.knight;
		var attributes = friendInfo.attributes;
        // Without attributes the stats block keeps its previous values.
        if (attributes != null)
		{
			stats.shortFormat = true;
			stats.attackMin = attributes.attackMin;
			stats.attackMax = attributes.attackMax;
			stats.block = attributes.armor;
			stats.hp = attributes.hp;
			stats.crit = attributes.crit;
			stats.durability = attributes.durability;
		}
		level.Text = knight.level.ToString();
		// The title and the space after it are stripped from the name: title "Baron" and name
		// "Baron Knight1" show "Knight1". An empty title is skipped.
		if(knight.name.Contains(friendInfo.title) && friendInfo.title != string.Empty) {
			Name.Text = knight.name.Replace(friendInfo.title + " ", string.Empty);
		} else {
			Name.Text = knight.name;
		}
		lbClass.Text = Locale.T("knight__" + knight.career);
		
		//info
		infoFriend.Text = friendInfo.wins + "\n" + friendInfo.loses + "\n" + friendInfo.campaignStars + "\n" + friendInfo.ratingPVP;
		title.Text = friendInfo.title == string.Empty ? Locale.T("no_title_caption") : friendInfo.title;

		SetHead (knight);
		StartCoroutine(ShowAmulets(knight));
	}

	private void SetHead(Model.Opponent knight)
	{
		if (head != null)
		{
			Destroy(head.gameObject);
		}
		head = (KnightHead) Instantiate (knightHead);
		head.PutHelm (false);
		head.SetFace ((KnightHead.FaceType)knight.face, true);
		Utils.ChangeLayersRecursively(head.transform, "EZGui");
		Utils.SetParent(head.transform, buttonFace.transform);
	}
}
