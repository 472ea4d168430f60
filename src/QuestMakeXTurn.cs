/*
 * Valid when the in-memory NbTurnTail count reaches the objective; the slot shows 0/1 rather than
 * the count.
 */
using UnityEngine;

public class QuestMakeXTurn : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("NbTurnTail");
	}

	public override int GetRealCurrentState ()
	{
		int nbTurn = (int)QuestManager.instance.GetData("NbTurnTail");
		return nbTurn; 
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
