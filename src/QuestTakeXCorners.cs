/*
 * Quest whose state is the corner_taken value from QuestManager, shown as a single step that reads
 * 1 when IsValid holds and 0 otherwise.
 */
using UnityEngine;

public class QuestTakeXCorners : Quest 
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("corner_taken");
    }

    public override int GetRealCurrentState()
    {
        int corner = (int)QuestManager.instance.GetData("corner_taken");
        return corner;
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
