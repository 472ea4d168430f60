/*
 * Watches two in-memory values: the score percent must reach the objective while killsForPacifist
 * stays at or below zero.
 */
using UnityEngine;

public class QuestPacifist : Quest  
{ 
	public override void SetKeysToUse ()
	{
		keysToUse.Add("killsForPacifist");
		keysToUse.Add("scoreForPacifist");
	}
	
	public override int GetRealCurrentState ()
	{
		int score = (int)QuestManager.instance.GetData("scoreForPacifist");
		int scorepercent = Mathf.FloorToInt(GameManager.ScoreIntToPercent(score));
		return scorepercent; 
	}
	
	public override bool IsValid()
	{
		// An absent kill count reads as 0, so a game with no recorded kills passes.
		return GetCurrentState() >= GetObjective() && (int)QuestManager.instance.GetData("killsForPacifist") <= 0;
	}

	public override int GetObjectiveForDisplay ()
	{
		return 1; 
	}

	public override int GetCurrentStateForDisplay ()
	{
		return IsValid() ? 1 : 0;
	}
}
