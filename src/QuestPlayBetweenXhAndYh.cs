/*
 * Quest completed by finishing a game during a randomly drawn hour of the day. The hour is drawn
 * once, stored in PlayerPrefs under QuestHour, and reused until activation deletes it so a new one
 * is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class QuestPlayBetweenXhAndYh : Quest 
{
    public override void SetKeysToUse()
    {
        keysToUse.Add("GameEndScore");
    }

    public override void OnQuestActivate()
    {
        if(PlayerPrefs.HasKey("QuestHour"))
            PlayerPrefs.DeleteKey("QuestHour");
    }

    private int GetHourObjective()
    {
        int hour;
        if (PlayerPrefs.HasKey("QuestHour"))
        {
            hour = PlayerPrefs.GetInt("QuestHour");
        }
        else
        {
            do
            {
                // Range with int arguments excludes the upper bound, giving hours 8 to 21; the
                // loop rerolls whenever the draw equals the current hour.
                hour = UnityEngine.Random.Range(8, 22);
            } while (hour == DateTime.Now.Hour);
            PlayerPrefs.SetInt("QuestHour", hour);
        }
        return hour;
    }

    public override string GetDescription()
    {
        // For hour 14, {X} becomes 14 and {Y} becomes 15.
        return GetComponent<Text>().text.Replace("{X}", GetHourObjective().ToString()).Replace("{Y}", (GetHourObjective() + 1).ToString());
    }

    public override int GetRealCurrentState()
    {
        return DateTime.Now.Hour;
    }

    public override bool IsValid()
    {
         // The hour must match and GameEndScore must be nonzero.
         return (GetRealCurrentState() == GetHourObjective() && (int)(QuestManager.instance.GetData("GameEndScore")) != 0);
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
