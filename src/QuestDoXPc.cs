/*
 * Turns the cumulative persistent score into a percent. Validation uses the floored value, while
 * the text and bar use the unrounded float so progress shows between whole percents.
 */
using UnityEngine;

public class QuestDoXPc : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("score");
	}
	
	public override int GetRealCurrentState ()
	{

		int score = QuestManager.instance.GetPersistantCounter("score");
		int scorepercent = Mathf.FloorToInt(GameManager.ScoreIntToPercent(score));
		return scorepercent; 
	}
	private float GetCurrentStateFloat()
	{
		return GameManager.ScoreIntToPercent(QuestManager.instance.GetPersistantCounter("score"));
	}
	public override string GetProgressionTXT()
	{
		// Not clamped, so the text can show a value past the objective.
		return GetCurrentStateFloat() + "/" + GetObjectiveForDisplay();
	}
	public override float GetProgressionPercent()
	{
		return GetCurrentStateFloat() / GetObjectiveForDisplay();
	}
}
