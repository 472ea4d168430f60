/*
 * Valid when the coin total stored in memory for the last game reaches the objective; the slot
 * shows only 0/1.
 */
using UnityEngine;

public class QuestEarnXCoinsAtOnce : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("GameEndCoins");
	}

	public override int GetRealCurrentState ()
	{
		return (int)QuestManager.instance.GetData("GameEndCoins"); 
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
