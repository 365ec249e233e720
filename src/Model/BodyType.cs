namespace Model
{
	/// <summary>
	/// Parts of the bare body under the armour; the names are texture names.
	/// </summary>
	public enum BodyType
	{
		Head,
		Chest,
		Arms,
		Legs
	}
}
