/*
 * Renders one leaderboard row: position, medal, name, rating, level, country flag and class icon.
 * Init picks the medal state from the position, fills the labels, and loads the flag and class
 * textures from Resources. It then destroys whichever of the campaign or PvP icons, and whichever
 * of the neutral or player bars, does not apply. The PlayerInfo overload marks the row as the
 * player's when the memberNo matches, and removes the avatar panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControlStatisticsLine : MonoBehaviour {

  public ISpriteLabel name;

  public SpriteLabel rating;
  public SpriteLabel level;
  public SpriteLabel pos;
  
  public Sprite flag;
  public Sprite klass;
  public SpriteLabel rank;

  public GameObject neutralBar;
  public GameObject playerBar;

  public GameObject campainIcon;
  public GameObject pvpIcon;

  public UIButtonCustom medal;

  public GameObject avatarIconPanel;
  public Sprite avatarIcon;
  public SpriteText realName;

  /// <summary>
  /// Stored from PlayerInfo as "[#" + info.color + "]".
  /// </summary>
  string color = "[#000000]";

  public void Init(ControlDialogPrizeOfflineList.PlayerInfo info, bool isCampaign) {
    color  = "[#" + info.color + "]";
    Init(info.position, info.name, info.level, info.rating,
         info.country, info.career, info.rank, isCampaign, info.memberNo == CD.player.personalSettings.GetMemberNo());
    DestroyImmediate(avatarIconPanel);
  }

  void Start() {
    
  }

  IEnumerator SetPhoto(string url) {
    CachedUrl imageNormal = new CachedUrl(this);
    yield return StartCoroutine(imageNormal.LoadCachedUrl(url));
    Utils.UpdateSpriteFromCachedUrl(avatarIcon, imageNormal);
    // Scales the avatar so its width becomes 21; for a width of 42 the scale is halved.
    avatarIcon.transform.localScale *= 21 / avatarIcon.xy_width;
  }

  public void Init(int pos, string name, int level, int rating,
                   string country, string klass, string rank, bool isCampaign, bool isPlayer = false) {

    // Position 1 maps to NORMAL, 2 to OVER, 3 to ACTIVE, and every other position to DISABLED.
    UIButton.CONTROL_STATE state = UIButton.CONTROL_STATE.DISABLED;
    if (pos == 1) {
      state = UIButton.CONTROL_STATE.NORMAL;
    }
    if (pos == 2) {
      state = UIButton.CONTROL_STATE.OVER;
    }
    if (pos == 3) {
      state = UIButton.CONTROL_STATE.ACTIVE;
    }
    medal.defaultControlState = state;
    medal.SetControlState(state);

    // "N0" adds group separators and no decimals, so 12345 shows as "12,345" in an English
    // culture.
    this.pos.Text = pos.ToString("N0");
    SetName(name);
    this.rating.Text = rating.ToString("N0");
    this.level.Text = level.ToString("N0");
    SetRank(string.Empty);
    SetCountry(country);
    SetClass(klass);
    if (isCampaign) {
      DestroyImmediate(pvpIcon);
    } else {
      DestroyImmediate(campainIcon);
    }
    
    if (isPlayer) {
      DestroyImmediate(neutralBar);
    } else {
      DestroyImmediate(playerBar);
    }
  }

  public void SetName(string name) {
    this.name.Text = name;
  }
  public void SetRank(string rank) {
    this.rank.Text = rank;
    // Any non-empty rank shifts the name down 3 units, and each such call shifts it again.
    if (rank != string.Empty) {
      name.transform.localPosition -= new Vector3(0, 3, 0);
    }
  }

  public void SetClass(string klass) {
    if (!string.IsNullOrEmpty(klass)) {
      klass = klass.ToLower();
    }
    // "Knight" loads "Textures/Icons/Classes/knight_brown"; a null or empty class looks up just
    // "_brown".
    SetSprite(this.klass, klass + "_brown", "Textures/Icons/Classes/");
  }

  void SetCountry(string country) {
    if (!string.IsNullOrEmpty(country)) {
      country = country.ToLower();
    }
    SetSprite(flag, country, "Textures/flags_icons/");
  }

  /// <summary>
  /// When the texture is missing the sprite keeps its current look. Otherwise the material is
  /// copied first so that other sprites sharing it do not change, and LateUpdate is called to
  /// refresh the sprite.
  /// </summary>
  private void SetSprite(Sprite sprite, string res, string prefix) {
    Texture texture = (Texture2D)Resources.Load(prefix + res);
    if (texture == null) {
      return;
    }
    sprite.material = (Material)Instantiate(sprite.material);
    sprite.material.mainTexture = texture;
    sprite.LateUpdate();
  }
}
