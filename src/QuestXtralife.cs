/*
 * Quest progress is the persistent nbXtralife counter read from QuestManager.
 */
using UnityEngine;

public class QuestXtralife : Quest 
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("nbXtralife");
    }

    public override int GetRealCurrentState()
    {
        return QuestManager.instance.GetPersistantCounter("nbXtralife");
    }
}
