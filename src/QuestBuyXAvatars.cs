/*
 * Compares the persistent avatar-purchase counter to the objective.
 */
using UnityEngine;

public class QuestBuyXAvatars : Quest  {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("AvatarBuy");
	}

	public override int GetRealCurrentState ()
	{
		return QuestManager.instance.GetPersistantCounter("AvatarBuy");
	}
	public override void OnQuestActivate ()
	{
		// Resets the counter even when another current quest uses the key.
		QuestManager.instance.ReinitPersistantCounter("AvatarBuy");
	}
}
