/// <summary>
/// Progress of one objective in one battle, sent to the server with the battle's result.
/// </summary>
public class QuestObjective
{
    public string id;
    public int count;
}
