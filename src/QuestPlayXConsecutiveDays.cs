/// <summary>
/// Quest progress is the persistent DayPlayed counter read from QuestManager.
/// </summary>
public class QuestPlayXConsecutiveDays : Quest
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("DayPlayed");
    }

    public override int GetRealCurrentState()
    {
        return QuestManager.instance.GetPersistantCounter("DayPlayed");
    }
}
