/// <summary>
/// A frame animation that a screen starts when it shows it (the map portal).
/// </summary>
public class AnimationByFrame : AnimatedTexture
{
	public void DrawAninimation()
	{
		Play();
	}
}
