/*
 * Fills the player stats bar from CD.player: attack, armor, hp and crit with their set bonuses,
 * plus name, class, rank, title, level, a face portrait and the amulet list. It refreshes once in
 * Start and again on each CD.updatePlayer event, subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using Model;

public partial class PlayerStatsBar : MonoBehaviour
{
    public Stats stats;
    public StatBonus attBonus;
    public StatBonus armBonus;
    public StatBonus hpBonus;
    public StatBonus critBonus;
    public Layout amulets;
    public Sprite amuletPrefab;
    public ISpriteLabel lbName;
    public SpriteText lbClass;
    public SpriteText rank;
    public SpriteText title;
    public SpriteText level;
    public KnightHead knightHead;
    public GameObject buttonFace;
    private KnightHead head;
    public ControlDialog statsInfo;

    void Awake()
    {
        CD.updatePlayer += OnUpdateProfile;
    }

    void Start()
    {
        OnUpdateProfile();
    }
    void OnDestroy()
    {
        CD.updatePlayer -= OnUpdateProfile;
    }

    void OnUpdateProfile()
    {
        PlayerProfile player = CD.player;
        Opponent knight = player.knight;
        PlayerProfile.Attributes atts = CD.player.stats;

        // When the attributes are null, the stats and set bonuses keep their previous values.
        if (atts != null)
        {
            stats.shortFormat = true;
            stats.attackMin = atts.attackMin;
            stats.attackMax = atts.attackMax;
            stats.block = atts.armor;
            stats.hp = atts.hp;
            stats.crit = atts.crit;
            attBonus.bonus = atts.setBonus.attack;
            armBonus.bonus = atts.setBonus.armor;
            hpBonus.bonus = atts.setBonus.hp;
            critBonus.bonus = atts.setBonus.crit;
        }

        if (lbName != null)
        {
            lbName.Text = player.name;
        }

        // The class name is looked up under the localisation key "knight__" followed by the
        // career.
        lbClass.Text = Locale.T("knight__" + knight.career);

        if (rank != null)
        {
            rank.Text = knight.rank;
        }

        title.Text = (player.title == null) ? Locale.T("no_title_caption") : player.title.caption;

        SetHead(player.knight);

        if ((amulets != null) && (amuletPrefab != null))
        {
            // Stops every coroutine on this component, so an earlier amulet display cannot keep
            // running beside the new one.
            StopAllCoroutines();
            StartCoroutine(ShowAmulets(knight));
        }

        if (level != null)
        {
            level.Text = CD.player.knight.level.ToString();
        }
    }

    void SetHead(Opponent knight)
    {
        // The previous portrait is destroyed, so repeated updates do not leave several heads under
        // buttonFace.
        if (head != null)
            Destroy(head.gameObject);

        head = (KnightHead) Instantiate(knightHead);
        // The head is shown without its helm, with the face index taken from knight.face, on the
        // EZGui layer.
        head.PutHelm(false);
        head.SetFace((KnightHead.FaceType) knight.face, true);
        Utils.ChangeLayersRecursively(head.transform, "EZGui");

        Utils.SetParent(head.transform, buttonFace.transform);
    }


    void OnInfo()
    {
        var copy = (ControlDialog) Instantiate(statsInfo);
        copy.transform.parent = transform;
    }
}
