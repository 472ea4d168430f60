/*
 * Compares the persistent games-played counter to the objective.
 */
using UnityEngine;

public class QuestNbParties : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("nbParties");
	}

	public override int GetRealCurrentState ()
	{
		return QuestManager.instance.GetPersistantCounter("nbParties");
	}
}
