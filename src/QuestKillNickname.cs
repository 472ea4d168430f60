/*
 * Valid once the last stored nickname matches objectivestr exactly; the integer objective feeds
 * sId but not this check.
 */
using UnityEngine;

public class QuestKillNickname : Quest {
	
	public string objectivestr; 
	
	public override void SetKeysToUse ()
	{
		keysToUse.Add("lastNicknameUsed");
	}

	public override int GetRealCurrentState ()
	{
		// Routes through IsValid, so progress is 1 on a match or after validation and 0 otherwise.
		return GetCurrentStateForDisplay();

	}

	public string GetCurrentStateString()
	{
		object data = QuestManager.instance.GetData("lastNicknameUsed");
		if(data is string)
		{
			return data as string;
		}
		return string.Empty;
	}

	public string GetObjectiveString()
	{
		return objectivestr;
	}

	public override bool IsValid ()
	{
		return isAlreadyValidated() || GetCurrentStateString() == GetObjectiveString();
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
