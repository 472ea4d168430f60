/*
 * Valid once the last value stored under AvatarUsed is in the avatars list; the objective is fixed
 * at 1 and the slot shows 0/1.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDieWithAvatar : Quest {

	public List<string> avatars = new List<string>();

	public override void SetKeysToUse ()
	{
		keysToUse.Add("AvatarUsed");
	}

	public override int GetRealCurrentState ()
	{
		int realState = 0;
		object data = QuestManager.instance.GetData("AvatarUsed");
		// GetData returns a boxed 0 when nothing is stored, which fails the string test.
		if(data is string && avatars.Contains(data as string))
		{
			realState = 1; 
		}
		return realState; 
	}

	public override int GetObjective ()
	{
		return 1; 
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
