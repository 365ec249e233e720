/// <summary>
/// A sprite that effects move, scale and fade as a whole (the weather overlays).
/// </summary>
public class SpriteAdvanced : Sprite
{
}
