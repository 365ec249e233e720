/*
 * Reads and writes per-tournament captured flags in the "Map"/"captured" preferences node, keyed
 * by tournament index as text, through one lazily created shared instance.
 */
using System;


public class CaptureStatusHelper
{
    private static CaptureStatusHelper _instance;
    
    private static readonly string prefsKey = "Map";
    private static readonly string nodeKey = "captured";
    // String constants and node structure as required by preferences

    private Preferences prefs = CD.player.personalSettings.GetPrefs().GetNode(prefsKey).GetNode(nodeKey);

    public static CaptureStatusHelper Instance 
    {
        get
        {
            // Created on first access; later calls return the same object.
            if (_instance == null)
            {
                _instance = new CaptureStatusHelper();
            }
            return _instance;
        }
    }

    public bool GetCaptureStatus(int tournamentIndex)
    {
        if (Model.Tournament.IsVampireLands(tournamentIndex))
        {
            int eventCount = 1;
            // The default equals eventCount, so an index with no stored value reads as captured.
            int captured = prefs.GetInt(tournamentIndex.ToString(), eventCount);
            return (captured == eventCount);
        }
        // Indices outside vampire lands always report false.
        return false;
    }


    public void SetCaptureStatus(int tournamentIndex, bool captured)
    {
        if (Model.Tournament.IsVampireLands(tournamentIndex))
        {
            // Other indices are ignored without writing.
            prefs.SetBool(tournamentIndex.ToString(), captured);
        }
    }

    public void Save()
    {
        prefs.Save();
    }
}
