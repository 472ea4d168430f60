/*
 * Quest progress is the persistent stealedZones counter, converted to a percentage by
 * GameManager.ScoreIntToPercent.
 */
using UnityEngine;

public class QuestStealXZone : Quest 
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("stealedZones");
    }

    public override int GetRealCurrentState()
    {
        int nb = QuestManager.instance.GetPersistantCounter("stealedZones");
        // Floored for the integer state, while the progress text and bar use the unfloored value.
        int pc = Mathf.FloorToInt(GameManager.ScoreIntToPercent(nb));
        return pc;
    }

    float GetCurrentStateFloat()
    {
        return GameManager.ScoreIntToPercent(QuestManager.instance.GetPersistantCounter("stealedZones"));
    }

    public override string GetProgressionTXT()
    {
        return GetCurrentStateFloat() + "/" + (GetObjectiveForDisplay());
    }

    public override float GetProgressionPercent()
    {
        // Progress as a fraction of the display objective.
        return GetCurrentStateFloat() / GetObjectiveForDisplay();
    }
}
