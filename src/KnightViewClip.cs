/// <summary>
/// Animation clips of the knight's view; the names are the clip names.
/// </summary>
public enum KnightViewClip
{
	stop,
	salut,
	idle,
	dismount_stop,
	dismount_idle,
	run
}
