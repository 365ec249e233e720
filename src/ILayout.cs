/// <summary>
/// Places its items.
/// </summary>
public interface ILayout
{
	void Refresh();
}
