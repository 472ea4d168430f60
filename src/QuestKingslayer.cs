/*
 * Reads a KingSlayer value kept only in memory; the objective is fixed at 1 and the slot shows 0
 * or 1.
 */
using UnityEngine;

public class QuestKingslayer : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("KingSlayer");
	}

	public override int GetRealCurrentState ()
	{
		int kills = (int)QuestManager.instance.GetData("KingSlayer");
		return kills; 
	}

	public override int GetObjective ()
	{
		return 1; 
	}
	
	public override int GetCurrentStateForDisplay ()
	{
		return IsValid() ? 1 : 0;
    }

    
}
