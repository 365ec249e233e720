/*
 * Plain record for one friend or ranking entry; strings default to empty and numbers to zero so
 * unset fields are never null, and readyToBattle starts true.
 */
using UnityEngine;

public class FriendInfo
{
    public string name = string.Empty;
    public string id = string.Empty;
    public string country = string.Empty;
    public string career = string.Empty;
    public string rank = string.Empty;
    public int level = 0;
    public string color = string.Empty;
	public int position = 0;
    public int rating = 0;
    public int wins = 0;
    public int loses = 0;
    public long memberNo = 0;
    public long remainTime = 0;
    public bool isPlayer = false;
    public bool isOnline = false;
    private long _memberNo = 0;
    public bool readyToBattle = true;
    public int league = 0;
    public int face;
    public int hair;

    /// <summary>
    /// Returns the isOnline field unchanged.
    /// </summary>
    public bool isOnlineHSP()
    {
        return isOnline;
    }
}
