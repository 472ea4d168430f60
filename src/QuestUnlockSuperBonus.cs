/// <summary>
/// Quest progress is the persistent SuperBonusUnlocked counter read from QuestManager.
/// </summary>
public class QuestUnlockSuperBonus : Quest
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("SuperBonusUnlocked");
    }

    public override int GetRealCurrentState()
    {
        return QuestManager.instance.GetPersistantCounter("SuperBonusUnlocked");
    }
}
