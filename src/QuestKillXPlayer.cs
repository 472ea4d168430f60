/*
 * Compares the persistent kill counter to the objective.
 */
using UnityEngine;

public class QuestKillXPlayer : Quest {
	
	public override void SetKeysToUse ()
	{
		keysToUse.Add("kills");
	}

	public override int GetRealCurrentState ()
	{
		int kills = QuestManager.instance.GetPersistantCounter("kills");
		return kills; 
	}
}
