/*
 * Picks which of the player's two stamina pools, PVE or PVP.
 */
namespace Model
{
	public enum StaminaType
	{
		PVE,
		PVP
	}
}
