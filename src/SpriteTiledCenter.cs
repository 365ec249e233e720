/// <summary>
/// A resizable frame (hint backgrounds, tutorial frames): the nine-slice mesh of
/// UIButtonCustomTiledCenter, rebuilt for the width and height it is given.
/// </summary>
public class SpriteTiledCenter : UIButtonCustomTiledCenter
{
	/// <summary>
	/// Rebuilds the mesh for the current width and height.
	/// </summary>
	public void Refresh()
	{
		Init();
	}
}
