/// <summary>
/// Sound clips played through the knight's sound animation; the names are the clip names.
/// </summary>
public enum SoundViewClip
{
	horseStopAudio,
	horseIdleAudio,
	horseRunAudio,
	knightSaluteAudio
}
