/// <summary>
/// The light drawn around a highlighted tutorial target, sized like the frame around it.
/// </summary>
public class LightAreaSprite : SpriteTiledCenter
{
}
