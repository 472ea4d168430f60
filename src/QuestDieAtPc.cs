/*
 * Valid only when a game's final score, as a floored percent, equals the objective exactly; the
 * slot shows 0/1.
 */
using UnityEngine;

public class QuestDieAtPc : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("GameEndScore");
	}

	public override int GetRealCurrentState ()
	{
		int score = (int)QuestManager.instance.GetData("GameEndScore");
		int scorepercent = Mathf.FloorToInt(GameManager.ScoreIntToPercent(score));
		
		return scorepercent; 
	}

	public override bool IsValid ()
	{
		// With objective 50, a score of 50.7% floors to 50 and passes, while 51.2% gives 51 and
		// fails.
		return GetCurrentState() == GetObjective();
	}
	
	public override int GetObjectiveForDisplay ()
	{
		return 1;
	}

	public override int GetCurrentStateForDisplay ()
	{
		return IsValid() ? 1 : 0;
	}
	public override void OnQuestActivate ()
	{
		QuestManager.instance.DeleteData("GameEndScore");
	}
}
