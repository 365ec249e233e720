/*
 * Serializable record for one notification: message, optional image URL, kind, a free-form
 * additionalData string and the action its button triggers. GoodsAdviser fills additionalData with
 * a JSON-encoded shop item and compares its hash. DialogIngameNotification decodes it as
 * EffectData to read playEffect.
 */
using System;

[Serializable]
public class IngameNotification
{
    public string message;
    public Type notificationType;
	public string imgUrl = string.Empty;
    public string additionalData;
    public Action action;

    public IngameNotification()
    {
    }

    public IngameNotification(string message, string imgUrl, Type notificationType, string additionalData = "", Action action = Action.None)
    {
        this.message = message;
        this.imgUrl = imgUrl;
        this.notificationType = notificationType;
        this.additionalData = additionalData;
        this.action = action;
    }

    public enum Type
    {
        DEFAULT,
        QUEST,
        BEST_ARMOR,
        BEST_AMULET,
        BEST_MAGIC,
        BEST_GOLD,
        EMPTY_MAGIC,
        FRIENDS_FIGHT,
        FRIENDS_ONLINE,
        FRIEND_INVITE,
        FRIEND_ADDED
    }

    public enum Action
    {
		ArmorShop,//Armor type depends on item
		WeaponShop,
		HorseShop,
		LanceShop,
		ShieldShop,
        MagicShop,
        AmuletShop,
        Quests,
        GoldShop,
        Match,
        FriendsList,
        AddFriends,
        None
    }

    public class EffectData
    {
        /// <summary>
        /// Read from additionalData when present; it adds effectSound after the show sound.
        /// </summary>
        public bool playEffect;
    }
}
