/// <summary>
/// A quest as the server sends it; MiniJSON fills these fields from the reply.
/// </summary>
public class QuestData
{
    public long id;
    public string description;
    public int progressVal;
    public int progressMax;
    public bool seen;
    public bool active;
    public bool abandoned;
    public bool exchanged;
    /// <summary>
    /// Milliseconds left before an exchanged quest can be abandoned again.
    /// </summary>
    public long exchangeCooldown;
    public string imgUrl;
    public QuestPrize prize;
}
