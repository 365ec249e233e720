using System;

/// <summary>
/// Invite codes: a player's code is the member number in hex, eight digits at least. Entering a
/// friend's code sends that friend an invitation.
/// </summary>
public class InviteFriend
{
	static InviteFriend instance;

	public event Action OnUpdate;

	public static InviteFriend Instance
	{
		get {
			if (instance == null)
			{
				instance = new InviteFriend();
			}
			return instance;
		}
	}

	public string GetCode()
	{
		return CD.core.memberNo.ToString("X8");
	}

	public void ReportFriendCode(string code)
	{
		string memberNo = Convert.ToInt64(code, 16).ToString();
		ControlDialogAddFriends.InviteFriendInfo sendData = new ControlDialogAddFriends.InviteFriendInfo(string.Empty, string.Empty, memberNo, 0);
		ServerQuery.SuccessAction<ControlDialogAddFriends.InviteResponse> onSuccess = (response, async) => {
			if (OnUpdate != null)
			{
				OnUpdate();
			}
		};
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(ServerGameSettings.getInviteFriendUrl(), onSuccess, MiniJSON.JsonEncode(sendData)));
	}
}
