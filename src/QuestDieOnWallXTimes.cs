/*
 * Counts wall deaths in a persistent counter that is zeroed each time this quest is drawn fresh.
 */
using UnityEngine;

public class QuestDieOnWallXTimes : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("wall_death");
	}

	public override int GetRealCurrentState ()
	{
		int realState = QuestManager.instance.GetPersistantCounter("wall_death");
		return realState;
	}
	public override void OnQuestActivate ()
	{
		QuestManager.instance.ReinitPersistantCounter("wall_death");
	}

}
