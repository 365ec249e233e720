/*
 * Notices go in through AddToQueue on the singleton, which is made on first use and survives level
 * loads. Update shows the next notice only when no dialog is current. Because a destroyed Unity
 * object compares equal to null, closing the shown dialog lets the next one through. Show picks a
 * prefab for each notice type, decodes additionalData with MiniJSON into the data type of that
 * view, and inits the view. Types without a case get the plain DialogIngameNotification.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of in-game notices: shows one at a time, with the view that fits its type, and the next
/// once the current one is gone.
/// </summary>
public class IngameNotifications : MonoBehaviour
{
	static IngameNotifications instance;

	Queue<IngameNotification> queue = new Queue<IngameNotification>();
	/// <summary>
	/// Null while nothing is shown; it is set only in Update.
	/// </summary>
	DialogIngameNotification current;

	public static IngameNotifications Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("IngameNotifications").AddComponent<IngameNotifications>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public void AddToQueue(IngameNotification notification)
	{
		queue.Enqueue(notification);
	}

	void Update()
	{
		// At most one notice is taken from the queue per frame.
		if (current == null && queue.Count > 0)
			current = Show(queue.Dequeue());
	}

	/// <summary>
	/// Item, match and friend notices carry their data as JSON in additionalData.
	/// </summary>
	DialogIngameNotification Show(IngameNotification n)
	{
		switch (n.notificationType)
		{
			case IngameNotification.Type.BEST_ARMOR:
				var armorItem = MiniJSON.JsonDecode<Model.GoodsProvider.Item>(new Model.GoodsProvider.Item(), n.additionalData);
				var armor = Create<DialogBestArmorNotification>();
				// Armour notices pick their shop tab from the armour of the decoded item, not from
				// the notice type.
				armor.Init(n.message, n.imgUrl, GetArmorAction(armorItem.armor), armorItem);
				return armor;
			case IngameNotification.Type.BEST_MAGIC:
				var magic = Create<DialogBestShopItemBuyNotification>();
				magic.Init(n.message, n.imgUrl, IngameNotification.Action.MagicShop, MiniJSON.JsonDecode<Model.MagicShopProvider.Item>(new Model.MagicShopProvider.Item(), n.additionalData));
				return magic;
			case IngameNotification.Type.BEST_AMULET:
			case IngameNotification.Type.BEST_GOLD:
				var amulet = Create<DialogBestShopItemBuyNotification>();
				// BEST_GOLD opens the gold shop and BEST_AMULET the amulet shop; both decode a
				// server shop item.
				IngameNotification.Action action = n.notificationType == IngameNotification.Type.BEST_GOLD ? IngameNotification.Action.GoldShop : IngameNotification.Action.AmuletShop;
				amulet.Init(n.message, n.imgUrl, action, MiniJSON.JsonDecode<ServerShopProvider.Item>(new ServerShopProvider.Item(), n.additionalData));
				return amulet;
			case IngameNotification.Type.QUEST:
				var quest = Create<DialogQuestNotification>();
				// A quest notice with empty additionalData gets a null prize instead of a decode.
				quest.Init(n, string.IsNullOrEmpty(n.additionalData) ? null : MiniJSON.JsonDecode<QuestPrize>(new QuestPrize(), n.additionalData));
				return quest;
			case IngameNotification.Type.FRIENDS_FIGHT:
				var fight = Create<DialogFriendFightNotification>();
				fight.Init(n.message, n.imgUrl, IngameNotification.Action.Match, MiniJSON.JsonDecode<ControlDialogServerGameRoot.MatchMaker>(new ControlDialogServerGameRoot.MatchMaker(), n.additionalData));
				return fight;
			case IngameNotification.Type.FRIEND_INVITE:
				var invitation = Create<DialogFriendsInvitationNotification>();
				// Invitation and addition share one dialog and one data type; they differ only in
				// the init call.
				invitation.InitInvitation(n.message, IngameNotification.Action.FriendsList, MiniJSON.JsonDecode<DialogFriendsInvitationNotification.InviteInfo>(new DialogFriendsInvitationNotification.InviteInfo(), n.additionalData));
				return invitation;
			case IngameNotification.Type.FRIEND_ADDED:
				var addition = Create<DialogFriendsInvitationNotification>();
				addition.InitAddition(n.message, IngameNotification.Action.FriendsList, MiniJSON.JsonDecode<DialogFriendsInvitationNotification.InviteInfo>(new DialogFriendsInvitationNotification.InviteInfo(), n.additionalData));
				return addition;
		}
		// Reached by every type without a case above.
		var notice = Create<DialogIngameNotification>();
		notice.Init(n);
		return notice;
	}

	/// <summary>
	/// The shop tab follows the armour type; body armour opens on the armour tab.
	/// </summary>
	static IngameNotification.Action GetArmorAction(Model.Armor armor)
	{
		switch (armor.armorType)
		{
			case Model.Armor.Type.Lance:
				return IngameNotification.Action.LanceShop;
			case Model.Armor.Type.Horse:
				return IngameNotification.Action.HorseShop;
			case Model.Armor.Type.Shield:
				return IngameNotification.Action.ShieldShop;
		}
		// Any armour type other than lance, horse and shield falls through to here.
		return IngameNotification.Action.ArmorShop;
	}

	static T Create<T>() where T : DialogIngameNotification
	{
		// The prefab is found by type name under Gui/Dialogs, so each dialog prefab must be named
		// after its class, for example Gui/Dialogs/DialogQuestNotification.
		return ((GameObject)Instantiate(Resources.Load("Gui/Dialogs/" + typeof(T).Name))).GetComponent<T>();
	}
}
