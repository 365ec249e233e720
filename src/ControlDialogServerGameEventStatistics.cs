/*
 * Overrides the cached description file name with a pve_stats pattern containing one format
 * placeholder.
 */
using UnityEngine;

public class ControlDialogServerGameEventStatistics : ControlServerStatistics {

   
    public override string GetCachedDescFileName()
    {
        return "pve_stats{0}.json";
    }
}
