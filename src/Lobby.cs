/*
 * Lobby screen that plays the "introPvp" dialog on first entry and afterwards shows a server
 * statistics view under itself. Start picks between these using IsIntroPvpPlayed. The intro moves
 * CD's object aside, and OnIntroPvpComplete moves it back, sets the flag and shows the statistics.
 * BringToFront refreshes an existing view without creating one. Nested types hold tournament,
 * league and prize data.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;


public class Lobby : ControlNavigationDialogItem
{
	public class LeagueInfo
	{
		public int gold;
		
		public int topFrom;
		public int topTo;
		public int bottomFrom;
		public int bottomTo;
	}
	
	public class TournamentDescription
	{
		public long id;
		public bool active;
		public string name;
		public string image;
		public string description;
		public long tournamentEndsInSec;
		public int league;
		public List<TournamentPrize> prizes;
		public List<LeagueInfo> leagueInfos;
	}
	
	public class TournamentInfo
	{
		public long id;
		public string start;
		public string end;
		public long tournamentDescriptionId;
	}
	
    public class Tournament
	{
		public TournamentInfo tournament;
		public TournamentDescription description;
		
		/// <summary>
		/// Set when the object is created, so IsEnded measures tournamentEndsInSec from creation.
		/// With 3600 it reports ended once more than an hour has passed.
		/// </summary>
		DateTime time = System.DateTime.Now;
		
		public bool IsEnded()
		{
			DateTime endTime = time + TimeSpan.FromSeconds(description.tournamentEndsInSec);
			
			if(endTime < System.DateTime.Now)
				return true;
			return false;
		}
    }

    public class Reward
    {
        public int gold;
        public int crystals;
    }
	
	public class TournamentPrize
	{
        /// <summary>
        /// Maps JSON keys to fields; each key here matches its field name.
        /// </summary>
        [JSProperty(Name = "topPosition")]
		public int topPosition;
		
		[JSProperty(Name = "topPercent")]
		public int topPercent;
		
		[JSProperty(Name = "goldPercent")]
		public int goldPercent;
		
		[JSProperty(Name = "gold")]
		public int gold;
		
		[JSProperty(Name = "crystals")]
		public int crystals;
		
		[JSProperty(Name = "experience")]
		public int experience;
		
		[JSProperty(Name = "imageUrl")]
		public string imageUrl = string.Empty;
		
		[JSProperty(Name = "x")]
		public float x;
		
		[JSProperty(Name = "y")]
		public float y;
		
		[JSProperty(Name = "z")]
		public float z;
	}
	
	public class Prize
	{
		public long givenPrizeId;
		
		public string feedCaption;
		public string feedMessage;
		public string message;
		public int place;
		
		public int gold;
		public int crystals;
		public int experience;
		public string imageUrl;
		
		public float x;
		public float y;
		public float z;
		
		public int levelUp;

		/// <summary>
		/// A prize counts as valid only if both message and imageUrl are non-empty.
		/// </summary>
		public bool isValid()
		{
			return (!String.IsNullOrEmpty(message)) && (!String.IsNullOrEmpty(imageUrl));
		}
	}
	
    /// <summary>
    /// Created on first demand and parented to this lobby.
    /// </summary>
    private ControlDialogServerStatisticsView statisticsView;
	public ControlDialogServerStatisticsView statisticsViewPrefab;

	public override void BringToFront()
    {
        base.BringToFront();
        if (CD.player.personalSettings.IsIntroPvpPlayed()){
            ShowStatisticsDialog(false);
	    }
	}

	void Start()
    {
        if (CD.player.personalSettings.IsIntroPvpPlayed()) {
            ShowStatisticsDialog(true);
        } else {
            LoadIntroPvp();
        }	    
    }

    void LoadIntroPvp()
    {
        CameraFade.Instance.FadeOutIn( () => {
            // Marks the intro as played when loading starts. The pvp flag that Start checks is set
            // only in OnIntroPvpComplete.
            CD.player.personalSettings.SetIntroPlayed();
            LoadDialogLevel("introPvp", dialog => {
                // Moves CD's object to z -10000 and the intro to z -10. OnIntroPvpComplete moves
                // CD back to the origin.
                CD.Get.transform.position = new Vector3(0, 0, -10000);
                dialog.transform.position = new Vector3(0, 0, -10);
            }, false);
        });
    }

    void OnIntroPvpComplete()
    {
        CD.Get.transform.position = Vector3.zero;
        CD.player.personalSettings.SetIntroPvpPlayed();
        ShowStatisticsDialog(true);
    }
	
	public void OnMainMenu()
	{
        Debug.LogError("[OnMainMenu]");
		Match.Instance.EndGame();
    }

	public void OnBack()
	{
		OnMainMenu();
	}

    void OnReturn()
    {
        Debug.LogError("On return");
        CloseCurrentDialog();
        ShowStatisticsDialog(false);
    }

    protected void ShowStatisticsDialog(bool createIfNotExist)
    {
        // With false, this only refreshes a view that already exists.
        if (statisticsView == null && createIfNotExist)
        {
            statisticsView = (ControlDialogServerStatisticsView)Instantiate(statisticsViewPrefab);
            statisticsView.transform.parent = this.transform;
        }

        if (statisticsView != null)
        {
            // Init runs before UpdateStatistics on every call.
            statisticsView.Init();
            statisticsView.UpdateStatistics();
        }
    }
}
