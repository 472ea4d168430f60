/*
 * Any nonzero stored ShopOpen value reads as state 1, and the quest is valid only when that state
 * equals the objective exactly; activation clears the stored value.
 */
using UnityEngine;

public class QuestOpenShop : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("ShopOpen");
	}

	public override int GetRealCurrentState ()
	{
		return (int)QuestManager.instance.GetData("ShopOpen") == 0 ? 0 : 1; 
	}

	public override bool IsValid ()
	{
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
		QuestManager.instance.DeleteData("ShopOpen");
	}
}
