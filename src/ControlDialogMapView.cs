/*
 * Drives the campaign map screen: it places a hero marker, castle buttons and a portal inside a
 * horizontally scrolling view, and animates the hero between stages. Init must run before anything
 * else; it derives the stage index within the current cycle, the first absolute tournament of that
 * cycle and the highest unlocked stage. LoadAreas then builds map areas from prefabs, each of
 * which creates its five castle buttons from the static position tables. Taps on castles or the
 * portal share the inAction and lastSelectFrame guards, which let only one move animate at a time;
 * the portal's passed state is persisted in a "MapView" preferences node.
 */
using System.Collections;
using UnityEngine;
using Model;
using static Model.Abilities;

public class ControlDialogMapView : ControlDialog
{
    const float kCastlePositionZ = -2f;
    const float kHeroPositionZ = -5f;

    public TopBar topbarPrefab;
    private TopBar topbar;
    public ControlDialogScrollView mapScrollView;
    public UIButtonCustom heroPrefab;
    public MapCastle castleButtonPrefab;
    public MapCastle castleBoss1ButtonPrefab;
    public MapCastle castleBoss2ButtonPrefab;
    public MapCastle castleBoss3ButtonPrefab;
    public MapCastle castleBoss4ButtonPrefab;
    public MapCastle castleBoss5ButtonPrefab;
    public MapCastle castleBoss6ButtonPrefab;
    public MapCastle castleBoss7ButtonPrefab;
    public MapCastle castleBoss8ButtonPrefab;
    public UIButton3D portalPrefab;
    private UIButton3D portal;
    /// <summary>
    /// Stage number at which the portal sits; area 8 covers stages 41 to 45 and is the area that
    /// creates the portal.
    /// </summary>
    private int portalIndex = 41;

    public Clouds cloudsPrefab;
    private Clouds clouds;

    public UIButtonCustom[] mapAreaPrefabs;
    public AudioClip hitAudio;

    /// <summary>
    /// Stage index inside the current cycle, from 1 up; firstTournamentIndex added to it gives the
    /// absolute tournament.
    /// </summary>
    private int tournamentIndex;
    private int firstTournamentIndex;
    /// <summary>
    /// Highest stage, relative to firstTournamentIndex, that can be played; castles above it are
    /// built as locked, and the castle equal to it is flagged as the current one.
    /// </summary>
    private int maxAvailableTournament;
    public UIButton buttonPrev;
    public UIButton buttonNext;

    private Ability[] tournamentRewards;

    protected UIButtonCustom hero;
    protected UIButtonCustom[] mapAreas;
    /// <summary>
    /// Indexed by stage number, so slot 0 is never filled by CreateCastleButtons (it starts at
    /// stage 1).
    /// </summary>
    protected MapCastle[] castles = new MapCastle[castlePositions.Length];

    protected GameObject music;

    private MapCaptureStatus mapCaptureStatus;

    /// <summary>
    /// Portal and hero-at-portal positions are used as they stand, with no 4322 shift added.
    /// </summary>
    static Vector2 portalPos = new Vector2(3948f, 13.69169f);
    static Vector2 heroPortalPos = new Vector2(3932.7f, 28f);
    /// <summary>
    /// Values assigned to mapScrollView.minOffset; the passed value is the more negative of the two
    /// and takes effect once the portal is reached.
    /// </summary>
    int portalPassedOffset = -5855;
    int portalNotPassedOffset = -3760;
    static string portalKey = "portalPassed";

    /// <summary>
    /// Read once, when the component instance is constructed, so CD.player must already be
    /// available at that point.
    /// </summary>
    bool _portalPassed = GetPrefs().GetBool(portalKey);
    /// <summary>
    /// The setter writes and saves preferences only when the value actually changes; the getter
    /// just returns the cached field.
    /// </summary>
    bool portalPassed { get { Debug.Log("Get portal passed - " + _portalPassed); return _portalPassed; }
                        set { if (_portalPassed != value) { _portalPassed = value; var prefs = GetPrefs(); prefs.SetBool(portalKey, value); prefs.Save(); } Debug.Log("Set portal passed - " + _portalPassed); } }

    /// <summary>
    /// Indexed by stage number, 61 entries (0 to 60); entries 41 to 60 mostly repeat entries 1 to
    /// 20 and are shifted right by 4322 when used, which places the second cycle past the portal.
    /// </summary>
    static Vector2[] castlePositions = new Vector2[] {
		new Vector2(-186.0f, 27.5f), new Vector2(-159.5f, -88.0f), new Vector2(3.5f, -83.5f),
		new Vector2(-34.0f, 85.0f), new Vector2(186.5f, 77.0f), new Vector2(166.5f, -48.0f),
		new Vector2(353.5f, 84.0f), new Vector2(511.0f, 32.0f), new Vector2(427.0f, -91.5f),
		new Vector2(668.5f, -57.5f), new Vector2(664.5f, 81.5f), new Vector2(867.0f, 98.5f),
		new Vector2(1147.0f, 88.5f), new Vector2(863.5f, -6.5f), new Vector2(1016.5f, -40.0f),
		new Vector2(1196.0f, -56.5f), new Vector2(1357.5f, -43.0f), new Vector2(1385.5f, 97.0f),
		new Vector2(1508.0f, 71.5f), new Vector2(1546.5f, -69.0f), new Vector2(1660.0f, 14.5f),
		new Vector2(1879.99f, -72.38239f), new Vector2(2027f, -104.7495f), new Vector2(2085.9f, -15.75349f),
		new Vector2(2147.6f, 63.06733f), new Vector2(2250f, 76.73466f), new Vector2(2309.6f, -19.14118f),
		new Vector2(2371f, -101.529f), new Vector2(2417.5f, 53.68008f), new Vector2(2475.8f, -41.10694f),
		new Vector2(2559.1f, -86.72661f), new Vector2(2730.523f, -66.92203f), new Vector2(2801.6f, 1f),
		new Vector2(2624.5f, 63f), new Vector2(2754.7f, 91f), new Vector2(2885f, 105.7236f),
		new Vector2(3066.6f, 39.2418f), new Vector2(3244.3f, -15.19276f), new Vector2(3339f, 75.2919f),
		new Vector2(3477.8f, 62.99788f), new Vector2(3594.198f, 79.78484f),
		new Vector2(-159.5f, -88f), new Vector2(3.5f, -83.5f), new Vector2(-34f, 85f), new Vector2(140f, 32f),
		new Vector2(166.5f, -48f), new Vector2(353.5f, 84f), new Vector2(511f, 32f), new Vector2(427f, -91.5f),
		new Vector2(668.5f, -57.5f), new Vector2(664.5f, 81.5f), new Vector2(867f, 98.5f), new Vector2(1147f, 88.5f),
		new Vector2(863.5f, -6.5f), new Vector2(1053.5f, -88.72467f), new Vector2(1196f, -56.5f), new Vector2(1357.5f, -43f),
		new Vector2(1385.5f, 97f), new Vector2(1508f, 71.5f), new Vector2(1546.5f, -69f), new Vector2(1660f, 14.5f),
	};

    /// <summary>
    /// Same indexing and same 4322 shift above index 40 as castlePositions;
    /// HeroPosByTournamentIndex reads it.
    /// </summary>
    static Vector2[] heroPositions = new Vector2[] {
		new Vector2(-159f, 51f),  new Vector2(-159.5f, -62f), new Vector2(2.5f, -57.5f),
		new Vector2(-35.5f, 111f), new Vector2(185.5f, 104f), new Vector2(132.5f, -70f),
		new Vector2(352.5f, 110.5f), new Vector2(510.5f, 58f), new Vector2(426.0f, -65.5f),
		new Vector2(667f, -31.5f ), new Vector2(700f, 69.5f), new Vector2(866f, 124.5f),
		new Vector2(1145.5f, 114f), new Vector2(860f, 20f), new Vector2(1013.5f, -12f),
		new Vector2(1166f, -71.5f), new Vector2(1356.5f, -16f), new Vector2(1381.5f, 124.5f),
		new Vector2(1500.5f, 97.5f), new Vector2(1542f, -43.5f), new Vector2(1642.5f, -1f),
		new Vector2(1877.637f, -48.92265f), new Vector2(2024.822f, -79.52069f), new Vector2(2083.476f, 8.455612f),
		new Vector2(2145.123f, 87.96838f), new Vector2(2237.095f, 83.81607f), new Vector2(2307.114f, 5.615784f),
		new Vector2(2368.556f, -76.5076f), new Vector2(2415.071f, 78.5878f), new Vector2(2473.337f, -15.35211f),
		new Vector2(2533.742f, -90.37869f), new Vector2(2728.023f, -42.84088f), new Vector2(2799.153f, 25.36479f),
		new Vector2(2622f, 85.99144f), new Vector2(2752f, 114.2391f), new Vector2(2853.832f, 103.6746f),
		new Vector2(3064.175f, 62.82695f), new Vector2(3241.787f, 9.463989f), new Vector2(3336.439f, 99.44756f),
		new Vector2(3475.368f, 88.52126f), new Vector2(3577.283f, 74.86955f),
		new Vector2(-159.5f, -62f), new Vector2(2.5f, -57.5f), new Vector2(-35.5f, 111f), new Vector2(140f, 55f),
		new Vector2(132.5f, -70f), new Vector2(352.5f, 110.5f), new Vector2(510.5f, 58f), new Vector2(426.0f, -65.5f),
		new Vector2(667f, -31.5f ), new Vector2(700f, 69.5f), new Vector2(866f, 124.5f), new Vector2(1145.5f, 114f), 
		new Vector2(860f, 20f), new Vector2(1055f, -65.3f), new Vector2(1166f, -71.5f), new Vector2(1356.5f, -16f),
		new Vector2(1381.5f, 124.5f), new Vector2(1500.5f, 97.5f), new Vector2(1542f, -43.5f), new Vector2(1642.5f, -1f),

	};

    /// <summary>
    /// The top bar is created once here and parented under this dialog, so OnProfile and OnPvp can
    /// forward to it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        topbar = (TopBar)Instantiate(topbarPrefab);
        topbar.transform.parent = transform;
        Analytics.Instance.google.LogScreen("Campaign Map");
    }

    /// <summary>
    /// Example with N = Tournament.NumberOfTournaments: currentTournament N+3 gives tournamentIndex
    /// 3 and firstTournamentIndex N, and a campaign level of N+4 gives maxAvailableTournament 5. A
    /// currentTournament of N maps to index N, not 0.
    /// </summary>
    public void Init(int currentTournament, MapCaptureStatus status)
    {
        mapCaptureStatus = status;
        tournamentIndex = (currentTournament - 1) % Tournament.NumberOfTournaments + 1;
       
        firstTournamentIndex = currentTournament - tournamentIndex;
        maxAvailableTournament = CD.player.campaign.level + 1 - firstTournamentIndex;

        tournamentRewards = CD.player.campaign.rewards.ToArray();

        var tournament = Tournament.GetTournament(tournamentIndex);

        // On the first visit to stage 41 before the portal has been passed, the hero starts on
        // stage 40 and LoadAreas later plays the portal reveal.
        isPortal = tournamentIndex == portalIndex && portalPassed == false;
        Debug.Log("[MapView] Tournaments: current: " + currentTournament + " index " + tournamentIndex + " max " + maxAvailableTournament);
        Flurry.LogEvent("EnterTournament_" + tournament.GetLevel());

        CreateHero();

        // PlaceHero has to come first, because ScrollMapToCastle scrolls to the hero's current x
        // and not to the index it is given.
        PlaceHero(isPortal ? tournamentIndex - 1 : tournamentIndex);
        ScrollMapToCastle(tournamentIndex, false);
        
        // Areas and music are reused if Init runs again on the same instance.
        if (mapAreas == null)
        {
            mapAreas = new UIButtonCustom[mapAreaPrefabs.Length];
        }
        
        if (music == null)
        {
            var career = tournament.GetCareer();
            // The music prefab path is built from the career of the current tournament and is
            // loaded from Resources only once.
            var path = "Prefabs/Castles/" + career + "Music";
            music = (GameObject)Instantiate(Resources.Load(path));
            Utils.SetParent(music.transform, transform);
        }

        // Scrolling stays off until the fade callback in LoadAreas has built the visible areas.
        mapScrollView.userInteractionEnabled = false;
        StartCoroutine(LoadAreas(0.1f));
        ShowAppRatingDialog();
    }

    protected void ShowAppRatingDialog()
    {
        AppRating.Instance.ShowRatingRequest();
    }

    /// <summary>
    /// The area holding the hero and its two neighbours are built first and scrolling is
    /// re-enabled; only then are all other areas built. The delayBetweenLoadings argument is not
    /// read.
    /// </summary>
    IEnumerator LoadAreas(float delayBetweenLoadings)
    {
        Log.Message("start loading");
		CameraFade.Instance.FadeOutIn(() => {
			var area = AreaByTournament(tournamentIndex);
			InitArea(area);
			// Neighbours are bounded: area 0 has no left neighbour and the last area has no right
			// one.
			if (area > 0)
			{
				InitArea(area - 1);
			}
			if (area < mapAreas.Length - 1)
			{
				InitArea(area + 1);
			}
			mapScrollView.userInteractionEnabled = true;
			
			for (var i = 0; i < mapAreas.Length; i++)
            {
                if (i != area && i != area - 1 && i != area + 1)
                {
                    InitArea(i);
                }
            }
		});
        Log.Message("loaded");
        // The portal reveal runs only when Init set isPortal, i.e. on stage 41 with the portal not
        // yet passed.
        if (isPortal)
        {
            yield return StartCoroutine(MoveToPortal());
        }
        yield return 0;
    }

    /// <summary>
    /// Ignores taps while the map is being dragged, a second tap in the same frame, and any tap
    /// while a move is already running. castleButton.data must hold the stage number as an integer
    /// string, or int.Parse throws.
    /// </summary>
    void OnTournamentSelected(IUIObject control)
    {
		if (mapScrollView.isDragging)
		{
			return;
		}
		
		if (Time.frameCount == lastSelectFrame)
        {
            return;
        }
        if (inAction)
        {
            return;
        }
        inAction = true;
        lastSelectFrame = Time.frameCount;

        var castleButton = (UIButtonCustom) control;
        castleButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);

        StartCoroutine(SelectTournament(int.Parse(castleButton.data)));
    }
    /// <summary>
    /// Starts stage 2 directly, bypassing the drag, frame and inAction guards of
    /// OnTournamentSelected.
    /// </summary>
    void OnTournamentSelectedFromTutorial()
    {
        StartCoroutine(SelectTournament(2));
    }
    void OnProfile()
    {
        topbar.OnProfile();
    }

    void OnPvp()
    {
        topbar.OnPvp();
    }

    private void OnMainMenu()
    {
        CD.OnMenu();
    }

    /// <summary>
    /// All map preferences live under the "MapView" node of the player's personal settings.
    /// </summary>
    static Preferences GetPrefs()
    {
        var prefs = CD.player.personalSettings.GetPrefs();
        return prefs.GetNode("MapView");
    }

    /// <summary>
    /// inAction is cleared only after the hero move and a further 0.5 s wait, then the inherited
    /// eventName event is raised so the owner can open the selected stage.
    /// </summary>
    IEnumerator SelectTournament(int selectedIndex)
    {
        yield return StartCoroutine(MoveHero(selectedIndex));

        yield return new WaitForSeconds(0.5f);
        inAction = false;

        RaiseEvent(this, eventName);
    }

    /// <summary>
    /// The hero fades out over 0.1 s, waits delay, jumps to dest at z -5, is lifted 20 world units,
    /// then fades in and drops back over 0.3 s; the hit sound plays halfway, at 0.15 s, so the
    /// whole move takes delay plus 0.3 s.
    /// </summary>
    IEnumerator MoveHero(Vector2 dest, float delay = 0.2f)
    {
        iTween.FadeTo(hero.gameObject, 0f, 0.1f);
        yield return new WaitForSeconds(delay);

        hero.transform.localPosition = new Vector3(dest.x, dest.y, kHeroPositionZ);
        var pos = hero.transform.position;
        var liftedPos = pos;
        liftedPos.y += 20f;
        hero.transform.position = liftedPos;

        iTween.FadeTo(hero.gameObject, 1f, 0.3f);
        iTween.MoveTo(hero.gameObject, pos, 0.3f);
        yield return new WaitForSeconds(0.15f);

        AudioSource.PlayClipAtPoint(hitAudio, hero.transform.position);

        yield return new WaitForSeconds(0.15f);
    }
    /// <summary>
    /// tournamentIndex is updated before the animation starts. When forced, the map scrolls to the
    /// hero after another wait of delay.
    /// </summary>
    IEnumerator MoveHero(int selectedIndex, bool forced = false, float delay = 0.2f)
    {
        Debug.Log("Moving hero to " + selectedIndex);
        tournamentIndex = selectedIndex;

        yield return StartCoroutine(MoveHero((Vector2)HeroPosByTournamentIndex(selectedIndex), delay));

        if (forced)
        {
            yield return new WaitForSeconds(delay);
            ScrollMapToCastle(tournamentIndex, true);
        }
    }
    
    /// <summary>
    /// Scrolls to the portal, makes it invisible before activating it so it can fade in over 2 s,
    /// starts its frame animation, then moves the hero to the portal spot. It leaves portalPassed
    /// unchanged; that is set in DoPortal.
    /// </summary>
    IEnumerator MoveToPortal()
    {
        yield return new WaitForSeconds(1.2f);
        mapScrollView.Scroll(portal.transform.localPosition.x, true);
        iTween.FadeTo(portal.gameObject, 0, 0);
        portal.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        iTween.FadeTo(portal.gameObject, 1, 2f);
        portalAnimation.DrawAninimation();
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(MoveHero(heroPortalPos));
    }

    private void ScrollMapToCastle(int tournament, bool animated)
    {
        mapScrollView.Scroll(hero.transform.localPosition.x, animated);
    }

    private void PlaceHero(int tournamentIndex)
    {
        Debug.Log("Place hero " + tournamentIndex);
        hero.transform.localPosition = HeroPosByTournamentIndex(tournamentIndex);
    }

    /// <summary>
    /// Stages above 40 get an x shift of 4322; for example, stage 41 uses heroPositions[41] =
    /// (-159.5, -62) and returns (4162.5, -62, -5). An index outside 0 to 60 throws.
    /// </summary>
    private Vector3 HeroPosByTournamentIndex(int tournamentIndex)
    {
        var offset = 0f;
        if (tournamentIndex > 40)
        {
            offset = 4322f;
        }

        return new Vector3(heroPositions[tournamentIndex].x + offset, heroPositions[tournamentIndex].y, kHeroPositionZ);
    }

	/// <summary>
	/// Five stages per area: stages 1 to 5 give area 0, 6 to 10 area 1, and 41 to 45 area 8. Stage
	/// 0 is forced into area 0.
	/// </summary>
	int AreaByTournament(int tournament)
	{	
		var area = (tournament - 1) / 5;
        if (tournament == 0)
        {
            area = 0;
        }
		return area;
	}

    /// <summary>
    /// An area that already exists only has its castle buttons refreshed. A new area is
    /// instantiated from mapAreaPrefabs under the scroll contents, which assumes mapAreaPrefabs and
    /// mapAreas have the same length.
    /// </summary>
    void InitArea(int area)
    {
        if (mapAreas[area])
        {
            CreateCastleButtons(area);
            return;
        }

        // Load
        mapAreas[area] = (UIButtonCustom)Instantiate(mapAreaPrefabs[area]);
        Utils.SetParent(mapAreas[area].transform, mapScrollView.contents.transform);
        CreateCastleButtons(area);
        // Area 2's prefab holds path tweens that must be started by hand after instantiation.
        if (area == 2)
        {
            var movingOnTweens = mapAreas[area].GetComponentsInChildren<MovingOnPathTween>();
            if (movingOnTweens != null)
            {
                foreach (var item in movingOnTweens)
                {
                    item.MoveOnPath();
                }
            }
        }

        // The portal is created once, with this dialog as its callback target, so a tap reaches
        // OnPortal.
        if (area == 8 && portal == null)
        {
            portal = (UIButton3D)Instantiate(this.portalPrefab);
            portalAnimation = portal.GetComponentInChildren<AnimationByFrame>();
            portal.scriptWithMethodToInvoke = this;
            Utils.SetParent(portal.transform, mapScrollView.contents.transform);
            portal.transform.localPosition = new Vector3(portalPos.x, portalPos.y, kCastlePositionZ);
            // The portal is shown and the wider scroll limit set once the player is past stage 41,
            // or sits on it with the portal passed; otherwise it stays hidden with its animation
            // held back.
            if ((maxAvailableTournament > portalIndex) || (maxAvailableTournament == portalIndex && portalPassed == true))
            {
                portal.gameObject.SetActive(true);
                mapScrollView.minOffset = portalPassedOffset;
            }
            else
            {
                portalAnimation.animationOnStart = false;
                portal.gameObject.SetActive(false);
                mapScrollView.minOffset = portalNotPassedOffset;
            }
        }
    }

    /// <summary>
    /// The hero is created once and reused, then reset to the scroll-content origin; PlaceHero sets
    /// its real position afterwards.
    /// </summary>
    void CreateHero()
    {
        if (hero == null)
        {
            hero = (UIButtonCustom)Instantiate(heroPrefab);
        }
        Utils.SetParent(hero.transform, mapScrollView.contents.transform);
        hero.transform.localPosition = new Vector3(0, 0, kCastlePositionZ);
    }

    /// <summary>
    /// The hero is placed one stage back, never below 1, with no animation; tournamentIndex itself
    /// is left as is.
    /// </summary>
    public void MoveToPrevTournament()
    {
        var index = Mathf.Max(1, tournamentIndex - 1);
        PlaceHero(index);
        ScrollMapToCastle(index, false);
    }

    /// <summary>
    /// Animates the hero to the stage held in tournamentIndex and scrolls after it, then lets the
    /// tutorial react to this dialog.
    /// </summary>
    public void MoveToNextTournament()
    {
        Debug.Log("Moving to next tournament");
        StartCoroutine(MoveHero(tournamentIndex, true));
        TutorialManager.GetInstance().Check(this);
    }
    
    /// <summary>
    /// Covers stages area*5+1 to area*5+5, clamped when past castles.Length, so area 8 builds 41 to
    /// 45 and area 12 builds none. tournamentRewards[i - 1] requires at least one reward for each
    /// stage shown.
    /// </summary>
    void CreateCastleButtons(int area)
    {
        var firstStage = area * 5 + 1;

        var lastStage = area * 5 + 5;
        if (lastStage > castles.Length)
        {
            lastStage = castles.Length - 1;
        }
        for (var i = firstStage; i <= lastStage; i++)
        {
            // Locked stages get no Tournament object, which gives them zero stars.
            Tournament tournament = (i <= maxAvailableTournament) ? Tournament.GetTournament(firstTournamentIndex + i) : null;
            var level = Tournament.GetName(i);
            var stars = (tournament != null) ? tournament.GetStars() : 0;
            var awardsCaptured = mapCaptureStatus.GetStatus(i);
            if (castles[i])
            {
                castles[i].Init(level, i, stars, tournamentRewards[i - 1], i <= maxAvailableTournament, i == maxAvailableTournament, awardsCaptured);
                continue;
            }
            
            MapCastle castleButton = null;
            // Every fifth stage is a boss: 5, 10, 15 and 20 use boss prefabs 1 to 4, 25 to 40 use
            // 5 to 8, and 45 to 60 repeat 1 to 4 for the second cycle.
            if (i > 0 && i % 5 == 0)
            {               
                if (i == 25)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss5ButtonPrefab);
                }
                else if (i == 30)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss6ButtonPrefab);
                }
                else if (i == 35)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss7ButtonPrefab);
                }
                else if (i == 40)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss8ButtonPrefab);
                }
                else if (i == 45)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss1ButtonPrefab);
                }
                else if (i == 50)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss2ButtonPrefab);
                }
                else if (i == 55)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss3ButtonPrefab);
                }
                else if (i == 60)
                {
                    castleButton = (MapCastle) Instantiate(castleBoss4ButtonPrefab);
                }
                else if (i / 5 == 1)
                {
                    castleButton = (MapCastle)Instantiate(castleBoss1ButtonPrefab);
                }
                else if (i / 5 == 2)
                {
                    castleButton = (MapCastle)Instantiate(castleBoss2ButtonPrefab);
                }
                else if (i / 5 == 3)
                {
                    castleButton = (MapCastle)Instantiate(castleBoss3ButtonPrefab);
                }
                else
                {
                    castleButton = (MapCastle)Instantiate(castleBoss4ButtonPrefab);
                }
                
            }
            else
            {
                castleButton = (MapCastle) Instantiate(castleButtonPrefab);
                castleButton.gameObject.name = "MapCastle" + i;
            }            
            Utils.SetParent(castleButton.transform, mapScrollView.contents.transform);
            float offsetX = 0;
            // Same 4322 shift as the hero for stages beyond the portal.
            if (i > 40)
            {
                offsetX = 4322.0f;
            }
            castleButton.transform.localPosition = new Vector3(castlePositions[i].x + offsetX, castlePositions[i].y, kCastlePositionZ);
            // Ordinary castles sit at z -3 and bosses stay at -2, while the hero uses -5.
            if (i % 5 != 0)
            {
                castleButton.transform.localPosition += new Vector3(0f, 0f, -1f);
            }
     
            castleButton.castleButton.SetValueChangedDelegate(OnTournamentSelected);
            castleButton.Init(level, i, stars, tournamentRewards[i - 1], i <= maxAvailableTournament, i == maxAvailableTournament, awardsCaptured);

            if (castles[i] != null)
            {
                DestroyImmediate(castles[i]);
            }

            castles[i] = castleButton;
            
        }
    }

    /// <summary>
    /// Has no body.
    /// </summary>
    void CreateClouds()
    {
    }

    public MapCastle[] GetCastles()
    {
        return castles;
    }

    private bool isPortal = false;
    private AnimationByFrame portalAnimation;

    int lastSelectFrame;
    bool inAction;

    /// <summary>
    /// Uses the same guards and shared flags as OnTournamentSelected, so a portal tap and a castle
    /// tap cannot run together.
    /// </summary>
    void OnPortal()
    {
        Debug.Log("OnPortal");
        if (mapScrollView.isDragging)
        {
            return;
        }
        if (Time.frameCount == lastSelectFrame)
        {
            return;
        }
        if (inAction)
        {
            return;
        }
        inAction = true;
        lastSelectFrame = Time.frameCount;
        StartCoroutine(DoPortal());
    }

    /// <summary>
    /// The hero goes to the portal first if it is not already there, then the scroll limit is
    /// widened before the forced move to stage 41 so the scroll can reach it. portalPassed is saved
    /// only after the move completes.
    /// </summary>
    IEnumerator DoPortal()
    {
        if (hero.transform.localPosition.x != heroPortalPos.x)
        {
            yield return StartCoroutine(MoveHero(heroPortalPos));
        }
        mapScrollView.minOffset = portalPassedOffset;
        yield return StartCoroutine(MoveHero(portalIndex, true, 0.75f));
        inAction = false;
        portalPassed = true;
    }

    private void OnBack()
    {
        CD.OnMenu();
    }

    /// <summary>
    /// Right after Init this equals currentTournament, since firstTournamentIndex was derived as
    /// currentTournament minus tournamentIndex.
    /// </summary>
    public int GetTournamentIndex() {
        return firstTournamentIndex + tournamentIndex;
    }
}
