/// <summary>
/// Switches for the features added in updates. Static constructors read them, so they are fixed
/// values. FightOnClients is the LAN fight between two clients, which the server game does not
/// carry; every other feature is on.
/// </summary>
public static class FeatureUpdateManager
{
	public static readonly bool Chartboost = true;
	public static readonly bool DamageByWeather = true;
	public static readonly bool FightOnClients = false;
	public static readonly bool Gatcha = true;
	public static readonly bool MastersTutorials = true;
	public static readonly bool NewBlockSystem = true;
	public static readonly bool NewMaps = true;
	public static readonly bool Quests = true;
	public static readonly bool SamuraiAndNinjaClasses = true;
}
