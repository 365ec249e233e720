/*
 * Decides which one-off tutorial overlay to show over the dialog currently on screen, and stores
 * the player's tutorial progress flags in the personal preferences. Awake builds, once, a table
 * that maps each dialog type to its candidate tutorials, sorted by priority. Each scene change
 * picks the dialog types for that screen and runs CheckAll. CheckAll calls Check on each dialog it
 * finds, and Check shows the first candidate whose level, shown-state, predicate and target checks
 * pass. Only one tutorial is active at a time: activeTutorial blocks further checks until it is
 * cleared, and the AllTutorialShown flag disables the whole system.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Predicate for one tutorial condition. Several predicates below also change dialog state,
	/// such as the selected tab or group, when they return true, so that the tutorial opens on the
	/// right view.
	/// </summary>
	public delegate bool CheckTutorial();
	public delegate void ActTutorial(); // Если функция не nullptr, то будут действия 
	/// <summary>
	/// One candidate tutorial: the prefab to instantiate, the minimum player level, the sort
	/// priority, and optional predicate and action delegates.
	/// </summary>
	private class TutorialCondition
	{
		/// <summary>
		/// Minimum player experience level; Check and ForceShowTutorial skip the condition while
		/// the level is below this.
		/// </summary>
		public int level;
		/// <summary>
		/// Sort key within a dialog's list; lower values are tried first.
		/// </summary>
		public int priority;
		/// <summary>
		/// When true, the condition is shown at once and none of the level, shown-state or
		/// predicate checks run.
		/// </summary>
		public bool isRepeatable;
		public TutorialBase tutorPrefab;
		public CheckTutorial NeedShow;
		public ActTutorial Action;
		
		public TutorialCondition(int _level, int _priority, bool _isRepeatable, 
		                         TutorialBase _tutorPrefab, CheckTutorial _NeedShow = null, ActTutorial _Action = null)
		{
			level = _level;
			priority = _priority;
			isRepeatable = _isRepeatable;
			tutorPrefab = _tutorPrefab;
			NeedShow = _NeedShow;
			Action = _Action;
		}
	}

	public TutorialBase mapTutorPrefab;
	public TutorialBase goToMapTutorPrefab;
	public TutorialBase titleMapTutorPrefab;
	public TutorialBase pvpMapTutorPrefab;
	public TutorialBase pvpMapTutorPrefab1;
	public TutorialBase pvpMapTutorPrefab2;
	
	public TutorialBase magicMapTutorPrefab;
	public TutorialBase prizeMapTutorPrefab;
	public TutorialBase armorMapTutorPrefab;
	public TutorialBase friendsMapTutorPrefab;
	public TutorialBase profileViewTutorPrefab;
	public TutorialBase titlesProfTutorPrefab;
	public TutorialBase experienceProfTutorPrefab;
	public TutorialBase doSomethingProfTutorPrefab;
	public TutorialBase magicShopProfTutorPrefab;	
	public TutorialBase armorShopProfTutorPrefab;	
	public TutorialBase changeClassProfTutorPrefab;	
	public TutorialBase buyOneMoreAbilityTutorPrefab;
	public TutorialBase titlesInnerTutorPrefab;
	public TutorialBase pvpStartTutorPrefab;
	public TutorialBase pvpPrizeTutorPrefab;
	public TutorialBase pvpOfflineTutorPrefab;
    public TutorialBase buyAbilityTutorPrefab;
    public TutorialBase dragAbilityTutorPrefab;
    public TutorialBase amountAbilityTutorPrefab;
    public TutorialBase dragAndDropAbilityTutorPrefab;
    public TutorialBase dragAbilityIntoEmtySlotPrefab;
	public TutorialBase buyArmorTutorPrefab;
	public TutorialBase nextRivalTutorPrefab;
	public TutorialBase friendRewardTutorPrefab;
	public TutorialBase friendBattleTutorPrefab;
	
	public TutorialBase amuletShopTutorPrefab;
	public TutorialBase amuletMagicTutorPrefab;
	public GameObject horseGuidePrefab;
	
	/// <summary>
	/// Set in Awake, so GetInstance returns null before the first TutorialManager wakes, and
	/// returns the latest one if several exist.
	/// </summary>
	protected static TutorialManager instance;
	/// <summary>
	/// Non-null while a tutorial instance is on screen; Check and ForceShowTutorial refuse to show
	/// another until it is cleared.
	/// </summary>
	public TutorialBase activeTutorial;
	/// <summary>
	/// Dialog the next ShowTutorial call attaches to; Check and ForceShowTutorial set it first.
	/// </summary>
	private ControlDialog currentDialog;
	
	// Храним все ситуации, которые могут наступить, для показа туториала
	private Dictionary<Type, List<TutorialCondition>> conditions = new Dictionary<Type, List<TutorialCondition>>();
	// Храним все туториалы, которые могут быть вызваны принудительно по его имени
	private List<TutorialCondition> forcedConditions     = new List<TutorialCondition>();
	// Храним все Диалоги, поведение которых может породить Условие и Запустить Туториал
	private List<Type>              suitableDialogs      = new List<Type>();
	
	public bool TutorShown 
	{ 
		get { return activeTutorial != null; } 
	}
	
	/// <summary>
	/// Builds the per-dialog condition lists and the forced list. It copies the prefab field values
	/// into the conditions at Awake time, so a prefab field changed later is not picked up.
	/// </summary>
	private void CreateConditions()
	{
		// mapTutorPrefab
		List<TutorialCondition> mapTutorConditions = new List<TutorialCondition>();
		mapTutorConditions.Add(new TutorialCondition(2, 2, false, this.mapTutorPrefab, CheckMapTutorial));
		mapTutorConditions.Add(new TutorialCondition(2, 0, false, this.profileViewTutorPrefab, CheckSecondTournamentWin));
		mapTutorConditions.Add(new TutorialCondition(2, 5, false, this.titleMapTutorPrefab, CheckTitlePvpTutorial));
		mapTutorConditions.Add(new TutorialCondition(2, 3, false, this.magicMapTutorPrefab, CheckMagicMapTutorial));
		mapTutorConditions.Add(new TutorialCondition(3, 2, false, this.pvpMapTutorPrefab2, CheckPvpMapTutorial));
		// Sorts ascending by priority. For example, the map list's priorities 2,0,5,3,2 give the
		// order 0 (profile view), the two 2s, 3, then 5. List.Sort is not stable, so the two equal
		// priorities may come in either order.
		mapTutorConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
        conditions.Add(typeof(ControlDialogMapView), mapTutorConditions);
		
		// ---------------------------------------------------------------------
		// Type profileViewTutorConditions
		List<TutorialCondition> profileViewTutorConditions = new List<TutorialCondition>();        
		profileViewTutorConditions.Add(new TutorialCondition(2, 1, false, titlesProfTutorPrefab, CheckTitlePvpTutorial));         
		profileViewTutorConditions.Add(new TutorialCondition(2, 2, false, experienceProfTutorPrefab, CheckExperienceTutorial));    
		// Reuses the map magic check and also requires the profile tutorial flag.
		profileViewTutorConditions.Add(new TutorialCondition(2, 3, false, magicShopProfTutorPrefab, delegate { return CheckMagicMapTutorial() && IsProfileTutorialShown(); } ));    
		profileViewTutorConditions.Add(new TutorialCondition(2, 14, false, amuletShopTutorPrefab, CheckAmuletTutorial));     
		profileViewTutorConditions.Add(new TutorialCondition(10, 1, false, changeClassProfTutorPrefab, IsProfileTutorialShown));     
		profileViewTutorConditions.Add(new TutorialCondition(2, 15, false, buyOneMoreAbilityTutorPrefab, CheckMagicSlotTutorial));  
		profileViewTutorConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
		
		conditions.Add(typeof(ControlDialogProfileView), profileViewTutorConditions);
		
		// MagicMapTutorial
		List<TutorialCondition> magicMapTutorConditions = new List<TutorialCondition>();
		magicMapTutorConditions.Add(new TutorialCondition(2, 1, false, amuletMagicTutorPrefab, CheckAmuletTutorialOpen));    
		magicMapTutorConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
        conditions.Add(typeof(DialogServerShopModal), magicMapTutorConditions);

		List<TutorialCondition> titlesConditions = new List<TutorialCondition>();
		titlesConditions.Add(new TutorialCondition(1, 0, false, titlesInnerTutorPrefab, CheckTitlePvpTutorial)); 
		titlesConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
		conditions.Add(typeof(ControlDialogTitles), titlesConditions);

		// ServerStatisticsTutorial
		List<TutorialCondition> pvpConditions = new List<TutorialCondition>();
		pvpConditions.Add(new TutorialCondition(1, 0, false, pvpStartTutorPrefab, delegate { return !CD.player.personalSettings.IsFirstPvpWin(); })); 
		pvpConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
        conditions.Add(typeof(ControlDialogServerStatisticsView), pvpConditions);
		        		
        // type ControlDialogAbilitiesGroupContainer
        List<TutorialCondition> abilitiesConditions = new List<TutorialCondition>();
		abilitiesConditions.Add(new TutorialCondition(1, 1, false, amountAbilityTutorPrefab, CheckMagicShop));         
		abilitiesConditions.Add(new TutorialCondition(2, 4, false, dragAbilityTutorPrefab, CheckMagicDragTutorial));         
		abilitiesConditions.Add(new TutorialCondition(1, 2, false, dragAbilityIntoEmtySlotPrefab, CheckMagicSlotEmty));      
		abilitiesConditions.Add(new TutorialCondition(2, 3, false, dragAndDropAbilityTutorPrefab, CheckMagicAddMagicTutorial));   
		
       	abilitiesConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
        conditions.Add(typeof(ControlDialogAbilitiesGroupContainer), abilitiesConditions);

		// ControlDialogArmorShop
		List<TutorialCondition> armorConditions = new List<TutorialCondition>();
		// The armor and friends lists stay empty, so Check finds no candidate for these dialogs
		// and only marks them visited.
		armorConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
        conditions.Add(typeof(ControlDialogArmorShopModal), armorConditions);

		// ControlDialogFriends
		List<TutorialCondition> friendsConditions = new List<TutorialCondition>();
		friendsConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
		conditions.Add(typeof(ControlDialogFriendsDetail), friendsConditions);
		
		// ControlDialogMenuLine -- SOCIAL PRIZE
		List<TutorialCondition> prizeConditions = new List<TutorialCondition>();
		prizeConditions.Add(new TutorialCondition(2, 1, false, friendRewardTutorPrefab, 
               delegate()
               {
                   // The reward tutorial is offered only when no message box exists in the scene.
                   DialogMessageBox[] messageBoxes = FindObjectsOfType(typeof(DialogMessageBox)) as DialogMessageBox[];
                   return (messageBoxes.Length == 0);
               }      
        ));         
        prizeConditions.Add(new TutorialCondition(2, 2, false, pvpMapTutorPrefab, CheckPvpMapTutorial));    
		prizeConditions.Add(new TutorialCondition(3, 0, false, pvpMapTutorPrefab1, CheckPvpMapTutorial2));          
		prizeConditions.Sort(delegate(TutorialCondition x, TutorialCondition y) { return x.priority - y.priority; } );
		conditions.Add(typeof(ControlDialogMenuLine), prizeConditions);

		// нужно контроллировать, чтобы всплывающие подсказки
		// показывались с соблюдением определенной последовательности			
		forcedConditions.Add(new TutorialCondition(1, 0, false, nextRivalTutorPrefab, CheckIsThisFirstTournament));			
	}
	
	public static TutorialManager GetInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// Every Is/Set pair below reads or writes one integer flag in the player's preferences; 1
	/// means set, and any other value counts as unset. Each setter saves the preferences
	/// immediately.
	/// </summary>
	public static bool IsMagicBougthOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("IsMagicBougthOnce") == 1);
	}
	
	public static void SetMagicBougthOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("IsMagicBougthOnce", 1);
		pref.Save();
	}
	
	public static bool IsArmorBougthOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("IsArmorBougthOnce") == 1);
	}

	public static bool IsUsingAddMagic()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("UsingAddMagic") == 1);
	}

	
	public static void SetArmorBougthOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("IsArmorBougthOnce", 1);
		pref.Save();		
	}	
	
	public static void SetTitleOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("IsTitleSetOnce", 1);
		pref.Save();		
	}
	
	public static void SetUsingAddMagic()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("UsingAddMagic", 1);
		pref.Save();		
	}
	
	public static bool IsAmuletBougthOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("IsAmuletBougthOnce") == 1);
	}

	public static bool IsTitleSetOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("IsTitleSetOnce") == 1);
	}
		
	public static void SetAmuletBougthOnce()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("IsAmuletBougthOnce", 1);
		pref.Save();				
	}	
	
	public static bool IsDialogVisited(string name)
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("IsDialogVisited_" + name) == 1);
	}
	
	/// <summary>
	/// The key is built from the dialog's type name; Check passes type.ToString().
	/// </summary>
	public static void SetDialogVisited(string name, bool visited)
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("IsDialogVisited_" + name, visited?1:0);
		pref.Save();
	}
	
// BATTLE_TUTORIAL
	public static bool IsBattleTutorialShown()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("BattleTutorialShown") == 1);
	}

	public static void SetBattleTutorialShown()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("BattleTutorialShown", 1);
		pref.Save();
	}

	public static bool IsAllTutorialShown()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("AllTutorialShown") == 1);
	}

	public static bool IsProfileTutorialShown()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		return (pref.GetInt("ProfileTutorialShown") == 1);
	}
	
	public static void SetProfileTutorialShown()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("ProfileTutorialShown", 1);
		pref.Save();
	}


	public static void SetAllTutorialShown()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		pref.SetInt("AllTutorialShown", 1);
		pref.Save();
	}

	/// <summary>
	/// A level above 5 sets AllTutorialShown on its own, whatever isTutorialPassed is. Once that
	/// flag is set, CheckAll, Check and ForceShowTutorial return without showing anything.
	/// </summary>
	public static void UpdateTutorialState(bool isTutorialPassed)
	{
		if (isTutorialPassed)
		{
			SetBattleTutorialShown();
			CD.player.personalSettings.SetIntroPlayed();
			CD.player.personalSettings.SetCompleteFirstStart();
		}
		if ((CD.player.experience.level > 5))
		{
			SetAllTutorialShown();
		}
	}
	
	private void Awake()
	{
		// Builds the conditions here rather than in Start, so that the table exists before any
		// Start-time scene-change callback can reach Check.
		instance = this;
		CreateConditions();
	}
	
	private void Start()
	{
		// Paired with the unsubscribe in OnDestroy, so a destroyed manager is not called on later
		// scene changes.
		CD.onSceneChanged += OnActiveSceneChange;
	}
	
	private void OnDestroy()
	{
		CD.onSceneChanged -= OnActiveSceneChange;
	}
	
	/// <summary>
	/// Replaces the list of dialog types to inspect with those for the new screen, then checks them
	/// right away. The tournament types added here have no entry in conditions, so Check returns
	/// early for them. Unlisted screen types leave the list empty.
	/// </summary>
	public void OnActiveSceneChange(ScreenType type)
	{
		suitableDialogs.Clear();
        
		switch (type)
        {
            case ScreenType.pve: suitableDialogs.Add(typeof(ControlDialogMapView)); break;
            case ScreenType.pveTournament: 
				suitableDialogs.Add(typeof(ControlDialogTournament)); 
				suitableDialogs.Add(typeof(ControlDialogTournamentView)); 
				break;
            case ScreenType.pvp: suitableDialogs.Add(typeof(ControlDialogServerStatisticsView)); break;
			case ScreenType.profile: suitableDialogs.Add(typeof(ControlDialogProfileView)); break;
			case ScreenType.menu: suitableDialogs.Add(typeof(ControlDialogMenuLine)); break;
			case ScreenType.friends: suitableDialogs.Add(typeof(ControlDialogFriendsDetail)); break;
			case ScreenType.armorShop: suitableDialogs.Add(typeof(ControlDialogArmorShopModal)); break;
			case ScreenType.amuletShop: suitableDialogs.Add(typeof(DialogServerShopModal)); break;
			case ScreenType.magicShop: suitableDialogs.Add(typeof(ControlDialogAbilitiesGroupContainer)); break;
            case ScreenType.title: suitableDialogs.Add(typeof(ControlDialogTitles)); break;
            default: break;
        }
		
		CheckAll();
	}
	
	public void CheckAll()
	{
		if (IsAllTutorialShown())
			return;
		
		for (int i = 0; i < suitableDialogs.Count; ++i)
		{
			// Takes only the first object found of each type.
			var foundObject = FindObjectOfType(suitableDialogs[i]);
			if (foundObject != null)
			{
				Check(foundObject as ControlDialog);
			}
		}
	}
	
	/// <summary>
	/// Walks the dialog's sorted conditions and shows at most one tutorial. A non-repeatable
	/// condition is skipped when its prefab is missing, already shown, or above the player's level,
	/// or when its predicate returns false. Skipped conditions fall through to the next one. The
	/// dialog is marked visited unless the target check returns early.
	/// </summary>
	public void Check(ControlDialog dlg)
	{
		if (dlg == null)
			return;
		if (IsAllTutorialShown())
			return;
		if (activeTutorial != null)
			return;
		
		currentDialog = dlg;
		var type = dlg.GetType();
		// In a battle scene only the abilities container and titles dialogs may show tutorials.
		if (CD.HasBattleScene() && (type != typeof(ControlDialogAbilitiesGroupContainer))
			&& (type != typeof(ControlDialogTitles)))
		{
			// В battle сцене нельзя показывать туториалы.
			return;
		}
		
		if (!conditions.ContainsKey(type))
			return;
		
		foreach (var tc in conditions[type])
		{
			if (tc.isRepeatable)
			{
				ShowTutorial(tc);
				break;
			}

			if (tc.tutorPrefab != null && !tc.tutorPrefab.IsTutorialShown() && CD.player.experience.level >= tc.level)
			{
				// Если для туториала нужны цели и они не появились на диалоге, то туториал не показываем
				if (tc.NeedShow == null || (tc.NeedShow != null && tc.NeedShow.Invoke()))
				{
					var targets = FindObjectsOfType(typeof(TutorialTarget));
					foreach (TutorialTarget target in targets)
					{
						// A prefab without tutorKeys needs no targets, so the target scan stops
						// and the tutorial is shown.
						if (tc.tutorPrefab.tutorKeys == null || tc.tutorPrefab.tutorKeys.Length == 0)
							break;
						
						var curTarg = target.GetComponent<TutorialTarget>();
						// If any scene target whose key matches one of the prefab's keys reports
						// that it is not available, the whole check is abandoned, and no later
						// condition is tried.
						if (curTarg != null && Array.Exists(tc.tutorPrefab.tutorKeys, x => x == curTarg.tutorKey) && !curTarg.IsAvailable())
							return;
					}
					
					ShowTutorial(tc);
					break;
				}
			}
		}

		SetDialogVisited(type.ToString(), true);
	}

	/// <summary>
	/// Same eligibility rules as Check, applied to the forced condition whose prefab name matches.
	/// It returns false when the system is disabled, a tutorial is active, no name matches, or a
	/// matching target is unavailable. Unlike Check, a prefab without keys makes it return false
	/// whenever any TutorialTarget exists.
	/// </summary>
	public bool ForceShowTutorial(ControlDialog dlg, string name)
	{
		if (IsAllTutorialShown())
			return false;		
		if (activeTutorial != null)
			return false;

		TutorialCondition tc = forcedConditions.Find((i) => { return i.tutorPrefab.name == name; });
		if (tc == null)
			return false;
		
		currentDialog = dlg;
		
		if (tc.isRepeatable)
		{
			ShowTutorial(tc);
			return true;
		}
		
		if (tc.tutorPrefab != null && !tc.tutorPrefab.IsTutorialShown() && CD.player.experience.level >= tc.level)
		{
			// Если для туториала нужны цели и они не появились на диалоге, то туториал не показываем
			if (tc.NeedShow == null || (tc.NeedShow != null && tc.NeedShow.Invoke()))
			{
				var targets = FindObjectsOfType(typeof(TutorialTarget));
				foreach (TutorialTarget target in targets)
				{
					if (tc.tutorPrefab.tutorKeys == null || tc.tutorPrefab.tutorKeys.Length == 0)
						return false;
					
					var curTarg = target.GetComponent<TutorialTarget>();
					if (curTarg != null && Array.Exists(tc.tutorPrefab.tutorKeys, x => x == curTarg.tutorKey) && !curTarg.IsAvailable())
						return false;
				}
				
				ShowTutorial(tc);
				return true;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Instantiates a copy of the prefab and records it as active before parenting, so TutorShown
	/// becomes true at once. The friend battle prefab is parented under CD.Get and gets no handler;
	/// every other tutorial is parented under currentDialog, whose GameObject becomes its handler.
	/// The optional Action runs last.
	/// </summary>
	private void ShowTutorial(TutorialCondition tc)
	{
		var tutorial = (TutorialBase)Instantiate(tc.tutorPrefab);
		activeTutorial = tutorial;
		if (tc.tutorPrefab != this.friendBattleTutorPrefab)
		{
			tutorial.handler = currentDialog.gameObject;
			Utils.SetParent(tutorial.transform, currentDialog.transform);
		}
		else
		{
			Utils.SetParent(tutorial.transform, CD.Get.transform);
		}
		
		if (tc.Action != null)
			tc.Action();
	}

	/// <summary>
	/// The horse guide is created without a parent, and only when IsHorseShown is 1 and
	/// PhoenixGuideShown is false.
	/// </summary>
	public void ShowHorseGuide()
	{
		Preferences pref = CD.player.personalSettings.GetPrefs();
		bool horseShown = (pref.GetInt("IsHorseShown") == 1 );
		bool guideShown = pref.GetBool("PhoenixGuideShown");
		
		if (horseShown && !guideShown)
			Instantiate(horseGuidePrefab);
	}

	/// <summary>
	/// Both flags start true and change only through their setters.
	/// </summary>
	private bool tournamentPrizeDialogIsShowing = true;
	private bool isAmuletShopClosed = true;
	
	public void SetTournamentPrizeDialogShowing(bool showing)
	{
		tournamentPrizeDialogIsShowing = showing;
	}
	public void SetAmuletShopClosed(bool closed)
	{
		isAmuletShopClosed = closed;
	}
	

	private bool CheckAmuletShopClosed()
	{
		return isAmuletShopClosed;
	}
	
	/// <summary>
	/// Returns the flag set by SetTournamentPrizeDialogShowing. Most map and profile predicates
	/// require it to be true.
	/// </summary>
	private bool CheckMapViewHasPrizePopup()
	{
		return tournamentPrizeDialogIsShowing;
	}
	private bool CheckMapTutorial()
	{
		return (CD.player.personalSettings.GetWonTournament() == 1) &&
				CheckMapViewHasPrizePopup();
	}
	
	private bool CheckMapPrize()
	{
		return (CD.player.personalSettings.GetTournament() > 1);
	}

	private bool CheckTitlePvpTutorial()
	{
		return !IsTitleSetOnce() && 
				CD.player.personalSettings.IsFirstPvpWin() && 
				IsProfileTutorialShown() && 
				CheckMapViewHasPrizePopup();
	}

	/// <summary>
	/// Counts the profile selector as an open popup only when its local z is above -500; for
	/// example, z = -1000 does not block, and z = 0 does. Also needs at least 3 won tournaments.
	/// </summary>
	private bool CheckPvpMapTutorial()
	{
		var messageBox = FindObjectOfType(typeof(DialogMessageBox)) as DialogMessageBox;
		var popup = FindObjectOfType(typeof(ControlDialogPrizeOfflineList)) as ControlDialogPrizeOfflineList;
		var profileSelector = FindObjectOfType(typeof(ControlDialogProfileSelector)) as ControlDialogProfileSelector;
		bool hasPopups = (messageBox != null || popup != null || (profileSelector != null && profileSelector.transform.localPosition.z > -500f));
		return (CD.player.personalSettings.GetWonTournament() >= 3 && !hasPopups && CheckMapViewHasPrizePopup());
	}

	/// <summary>
	/// Same popup test as CheckPvpMapTutorial, but without the prize-flag requirement. The logged
	/// value is only diagnostic and does not affect the result.
	/// </summary>
	private bool CheckPvpMapTutorial2()
	{
		var messageBox = FindObjectOfType(typeof(DialogMessageBox)) as DialogMessageBox;
		var popup = FindObjectOfType(typeof(ControlDialogPrizeOfflineList)) as ControlDialogPrizeOfflineList;
		var profileSelector = FindObjectOfType(typeof(ControlDialogProfileSelector)) as ControlDialogProfileSelector;
		bool hasPopups = (messageBox != null || popup != null || (profileSelector != null && profileSelector.transform.localPosition.z > -500f));
		Debug.LogWarning("CheckPvpMapTutorial2: " + (CD.player.personalSettings.GetWonTournament() == 6 && !hasPopups));
		return (CD.player.personalSettings.GetWonTournament() >= 3 && !hasPopups);
	}
	
	private bool CheckPveMapTutorial()
	{
		return (CD.player.personalSettings.GetWonTournament() == 1) && CheckMapViewHasPrizePopup();
	}

	/// <summary>
	/// Besides testing that magic was never bought, it selects group 0 and ability 0 in the
	/// abilities container, so the amount tutorial opens on the first ability.
	/// </summary>
	private bool CheckMagicShop()
	{
		bool neverBought = !IsMagicBougthOnce();
		ControlDialogAbilitiesGroupContainer dlg = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
		if (neverBought && (dlg != null))
		{
			dlg.SetActiveGroup(0);
			dlg.SelectAbility(0);
			return true;
		}
		return false;
	}

	private bool CheckMagicMapTutorial()
	{
		return !IsMagicBougthOnce() 
			&& CD.player.personalSettings.GetWonTournament() == 2
            && CheckMapViewHasPrizePopup(); 
	}

	/// <summary>
	/// True once magic was bought and the MagicShield ability sits at a position above 7.
	/// </summary>
	private bool CheckMagicSlotEmty()
	{
		return  IsMagicBougthOnce() &&
            CD.player.abilities.Exists(ability => (ability.name == "MagicShield" && ability.position > 7));
	}

	/// <summary>
	/// When the predicate passes, it saves the UsingAddMagic flag at once, before Check's target
	/// scan, so the flag stays set even if the target scan then aborts the tutorial.
	/// </summary>
	private bool CheckMagicAddMagicTutorial()
	{
		bool canShow = IsAmuletBougthOnce() && CheckAbilityShopContainsAll() && CD.player.knight.maxAbilities >= 2;
		if (canShow)
		{
			SetUsingAddMagic();
			return true;
		}
		return false;		
	}

	/// <summary>
	/// Needs at least two ability slots and abilities at positions 0 and 1 with a non-negative
	/// amount.
	/// </summary>
	private bool CheckMagicDragTutorial()
    {
        var abilities = CD.player.abilities;
		return ((CD.player.knight.maxAbilities >= 2) && 
			abilities.Exists((x) => x.position == 0 && x.amount >= 0) &&
    		abilities.Exists((x) => x.position == 1 && x.amount >= 0));
    }

	private bool CheckFriendsMapTutorial()
	{
		return (!CheckMapViewHasPrizePopup() && !IsDialogVisited(typeof(ControlDialogFriends).ToString()));
	}

	private bool CheckArmorShopTutor()
	{
		return CD.player.personalSettings.GetWonTournament() == 1 && CheckMapViewHasPrizePopup() && !IsArmorBougthOnce(); 
	}

	private bool CheckFirstTournamentWin()
	{
		return CD.player.personalSettings.GetWonTournament() == 1 && CheckMapViewHasPrizePopup(); 
	}	
	
	private bool CheckSecondTournamentWin()
	{
		return CD.player.personalSettings.GetWonTournament() == 2 && CheckMapViewHasPrizePopup(); 
	}	
	
	private bool CheckExperienceTutorial()
	{
		return IsMagicBougthOnce() && IsProfileTutorialShown();
	}	

	private bool CheckAmuletTutorial()
	{
		return !IsAmuletBougthOnce() && IsTitleSetOnce() && CD.player.crystals >= 3 && IsProfileTutorialShown(); 
	}		

	/// <summary>
	/// Exits early only when all three hold: the amulet was bought, crystals are below 3, and the
	/// first-win check fails. For example, a bought amulet with 5 crystals still continues. It then
	/// needs the shop dialog in the scene and switches it to tab 0.
	/// </summary>
	private bool CheckAmuletTutorialOpen()
	{	
		if (IsAmuletBougthOnce() && CD.player.crystals < 3 && !CheckFirstTournamentWin())
			return false;
		
		DialogServerShopModal shop = FindObjectOfType(typeof(DialogServerShopModal)) as DialogServerShopModal;
		if (shop == null)
			return false;
		
		shop.SelectTab(0);
		return true;
	}	

	/// <summary>
	/// On success it saves tab 1 for the abilities container before the tutorial shows.
	/// </summary>
	private bool CheckMagicSlotTutorial()
	{
		bool canShow = CD.player.knight.maxAbilities > 1 && IsAmuletBougthOnce() && IsProfileTutorialShown() && CheckFirstTournamentWin();
		if (canShow)
		{
			ControlDialogAbilitiesGroupContainer. SaveTab(1);
		}
		return canShow;
	}	

	/// <summary>
	/// Reports the shop as closed only when the knight has exactly one ability slot and no magic
	/// shop dialog exists; otherwise it returns true.
	/// </summary>
	private bool CheckAbilityShopOpen()
	{
		if ((CD.player.knight.maxAbilities == 1) && (FindObjectOfType(typeof(ControlDialogMagicShop)) == null))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks for a RepairAll ability beyond position 7 with a positive amount. On the first match
	/// with the abilities container present, it switches the container to group 1 and returns true.
	/// </summary>
	private bool CheckAbilityShopContainsAll()
	{
		if (!CheckAbilityShopOpen())
			return false;
		
		foreach (var element in CD.player.abilities)
		{
			if (element.name == "RepairAll" && element.position > 7 && element.amount > 0)
			{
				ControlDialogAbilitiesGroupContainer dlg = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
				if (dlg != null)
				{
					dlg.SetActiveGroup(1);
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// True only before the first tournament win; this gates the forced next-rival tutorial.
	/// </summary>
	private bool CheckIsThisFirstTournament()
	{
    	return CD.player.personalSettings.GetWonTournament() == 0;
	}
}
