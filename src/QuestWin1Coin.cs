/*
 * Quest tracking EarnedCoins since activation, shown as a single step.
 */
using UnityEngine;

public class QuestWin1Coin : Quest
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("EarnedCoins");
    }

    public override int GetRealCurrentState()
    {
        return (int)(QuestManager.instance.GetData("EarnedCoins"));
    }

  

    public override bool IsValid()
    {
        // Exact equality, so a state above the objective does not count as valid.
        return (GetCurrentState() == GetObjective());
    }

    public override int GetObjectiveForDisplay()
    {
        return 1;
    }

    public override int GetCurrentStateForDisplay()
    {
        
        return IsValid() ? 1 : 0;
    }

    public override void OnQuestActivate()
    {
        // Clears earlier coins so counting starts at activation.
        QuestManager.instance.DeleteData("EarnedCoins");
    }
}
