using System.Collections.Generic;

/// <summary>
/// Adds up the objectives reached during one battle, one entry per objective id.
/// </summary>
public class QuestObjectivesChecker
{
    private List<QuestObjective> _objectives = new List<QuestObjective>();

    public List<QuestObjective> objectives
    {
        get { return _objectives; }
    }

    public void updateObjective(string objectiveId, int amount)
    {
        QuestObjective objective = _objectives.Find(o => o.id == objectiveId);
        if (objective == null)
        {
            objective = new QuestObjective();
            objective.id = objectiveId;
            _objectives.Add(objective);
        }
        objective.count += amount;
    }
}
