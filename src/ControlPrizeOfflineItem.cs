/*
 * Fills and drives one row of the offline battle results list. Init decodes the stored result,
 * fills the rating, delta, prize and opponent labels, and builds the opponent's head. It removes
 * the win or lose bar that does not apply and the attack buttons that do not apply. It also
 * prepares lineFriend and friendTournament, which the fight handlers use later. OnInspect fetches
 * the opponent's profile and opens it in a dialog. OnNonSyncFight checks readiness and PvP
 * stamina, reports the revenge to the server, and starts a non-sync friend battle when the server
 * answers. OnSyncFight starts a sync battle directly.
 */
using UnityEngine;

public class ControlPrizeOfflineItem : Control {
  public bool handled = false;

  public ISpriteLabel name;
  public SpriteLabel info;

  public SpriteLabel descr;
  public SpriteLabel rating;
  public SpriteLabel delta;
  public SpriteLabel number;

  public Price prize;
  public GameObject loseBar;
  public GameObject wonBar;

  public UIButton arrow;

  public GameObject attackButton;


  public GameObject  attackOfflineButton;

  public KnightHead knightHead;
  public GameObject buttonFace;
  private KnightHead head;
  
  /// <summary>
  /// Kept from Init so OnInspect and OnNonSyncFight can read memberNo and battleRecordId.
  /// </summary>
  private Model.OfflineResult result ;
  private Lobby.Tournament friendTournament;
  private long tournamentId;
  private FriendInfo lineFriend;
  /// <summary>
  /// Chooses, for unhandled rows, which of the two attack buttons Init keeps.
  /// </summary>
  private bool isOnline;
  public ControlDialogFriendProfile friendProfilePrefab;
  /// <summary>
  /// Set after a successful revenge report so later clicks on OnNonSyncFight do nothing.
  /// </summary>
  private bool isRevenaged = false;

  /// <summary>
  /// Fills one offline battle row. rowNumber is the 1-based index shown before the name. Set handled
  /// before calling, because it decides which attack buttons survive.
  /// </summary>
  public void Init(Model.OfflineResult result, int rowNumber) {
    this.result = result;

    // A bare tournament that carries only the id, enough for OnNonSyncFriendBattle.
    friendTournament = new Lobby.Tournament();
    friendTournament.tournament = new Lobby.TournamentInfo();
    friendTournament.tournament.id = result.tournamentId;

    Model.TournamentResultsServerGame res = new Model.TournamentResultsServerGame(result.result);
    bool won = res.IsLeftKnightWin();

    number.Text = rowNumber.ToString() + ".";
    // For rating 1500 and delta 12 the labels read "1500(" and "+12)"; for a delta of -5 they read
    // "-5)", because negatives already carry their sign.
    rating.Text = (res.GetRating()).ToString() + "(";
    delta.Text = (res.GetRatingDelta() < 0 ? string.Empty : "+") + res.GetRatingDelta().ToString() + ")";
    // The arrow is in its normal state for a delta of zero or more, and disabled for a loss.
    arrow.SetControlState(res.GetRatingDelta() >= 0 ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);

    Model.Price reward = res.GetPrize();
    Model.Price bonusReward = res.GetBonusPrize();
    int goldBonus = (int)res.GetGoldBoost();

    prize.SetPrice(reward);

    // The prize is still shown, but any crystals in it are logged as an error.
    if (reward.crystals != 0) {
      Debug.LogError("No need give price for this");
    }

    if (result.opponent != null) {
      if (result.opponent.name != null) {
        // Names under 10 characters show as they are; longer ones are split on spaces with one
        // word per line, so "Sir Lancelot Lake" becomes "Sir\nLancelot\nLake\n".
        if (result.opponent.name.Length < 10) {
          name.Text = result.opponent.name;
        } else {
          string[] words = result.opponent.name.Split(' ');
          name.Text = string.Empty;
          foreach (string word in words) {
            name.Text += word + "\n";
          }
        }
        if (info != null) {
          info.Text = result.opponent.career + " " + result.opponent.level + Locale.T("level_short_name");
        }
      }
      SetHead(result.opponent);
    }
    descr.Text = Locale.T(won ? "offline_win_info" : "offline_lose_info", string.Empty);

    // Only the bar that matches the outcome survives.
    if (won) {
      Destroy(loseBar);
    } else {
      Destroy(wonBar);
    }

    lineFriend = new FriendInfo();
    lineFriend.id = result.playerId;
    lineFriend.memberNo = result.memberNo;

    // A handled row loses both attack buttons; otherwise isOnline decides which one is removed.
    if (!handled) {
      if (isOnline) {
        Destroy(attackOfflineButton);
      } else {
        Destroy(attackButton);
      }
    } else {
      Destroy(attackOfflineButton);
      Destroy(attackButton);
    }
  }

  /// <summary>
  /// Replaces any earlier head with a fresh helmless copy of the prefab in the opponent's face,
  /// moved into the EZGui layer and parented under buttonFace.
  /// </summary>
  private void SetHead(Model.Opponent knight) {
    if (head != null) {
      Destroy(head.gameObject);
    }
    head = (KnightHead)Instantiate(knightHead);
    head.PutHelm(false);
    head.SetFace((KnightHead.FaceType)knight.face, true);
    Utils.ChangeLayersRecursively(head.transform, "EZGui");
    Utils.SetParent(head.transform, buttonFace.transform);
  }

  private void OnInspect() {
    // Runs only on a successful response, and places the profile under CD at local z -70.
    ServerQuery.SuccessAction<ControlDialogFriendProfile.Info> successAction = delegate(ControlDialogFriendProfile.Info response, ControlDialogAsync asyncDialog) {
      ControlDialogFriendProfile profile = MonoBeahaviourExtension.Instantiate<ControlDialogFriendProfile>(friendProfilePrefab);
      profile.transform.parent = CD.Get.gameObject.transform;
      profile.transform.localPosition = new Vector3(0, 0, -70);
      profile.Init(response);
    };
    string url = ServerGameSettings.getFriendInfoUrl(result.memberNo.ToString());
    StartCoroutine(CD.serverQuery.GetResponse(url, successAction));
  }

  void OnNonSyncFight() {
    Debug.Log("ControlPrizeOfflineItem: OnNonSyncFight");
    if (isRevenaged) {
      return;
    }
    if (!lineFriend.readyToBattle) {
      DialogMessageBox.ShowMessage(Locale.T("friends_not_ready_to_battle"));
      return;
    }

    // With expired PvP stamina the click opens the refill flow instead of reporting anything.
    if (CD.player.staminaPvp.isExpired()) {
      CD.RefillEnergy(Model.StaminaType.PVP);
      return;
    }
    ServerQuery.SuccessAction<ControlPrizeOfflineItem.RevenageResponse> successAction = delegate(ControlPrizeOfflineItem.RevenageResponse response, ControlDialogAsync asyncDialog) {
        // The button is removed only if it still exists, and that is also when isRevenaged becomes
        // true.
        if (attackOfflineButton != null) {
          Destroy(attackOfflineButton);
          isRevenaged = true;
        }
        CD.serverGame.OnNonSyncFriendBattle(friendTournament, lineFriend);
    };
    string url = ServerGameSettings.getReportRevenageUrl(result.battleRecordId);
    StartCoroutine(CD.serverQuery.GetResponse(url, successAction));
  }

  void OnSyncFight() {
    Debug.Log("ControlPrizeOfflineItem: OnSyncFight");
    CD.serverGame.OnSyncFriendBattle(lineFriend);
  }

  /// <summary>
  /// Response body for the revenge report; the success handler does not read it.
  /// </summary>
  public class RevenageResponse {
    public string result;
  }
}
