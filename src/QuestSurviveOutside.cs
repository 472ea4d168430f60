/*
 * Quest registers the StartTimeHorsZone and SecondsHorsZone keys and reports SecondsHorsZone as
 * its state; the display shows only done (1) or not done (0).
 */
using UnityEngine;

public class QuestSurviveOutside : Quest 
{

    public override void SetKeysToUse()
    {
        keysToUse.Add("StartTimeHorsZone");
        keysToUse.Add("SecondsHorsZone");
    }

    public override int GetRealCurrentState()
    {
        int seconds = (int)QuestManager.instance.GetData("SecondsHorsZone");
        return seconds;
    }

    public override int GetObjectiveForDisplay()
    {
        return 1;
    }

    public override int GetCurrentStateForDisplay()
    {
        return IsValid() ? 1 : 0;
    }
}
