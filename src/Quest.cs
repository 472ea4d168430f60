/*
 * Base behaviour for one mission. Subclasses choose which data keys they watch and how progress is
 * read. This class turns that progress into display text and bar fill, and keeps validated and
 * rewarded flags in PlayerPrefs under a per-quest sId. The manager instantiates a prefab, where
 * Awake builds sId and keys. It calls Activate only on fresh draws, checks IsValid and then calls
 * Validate, and later calls UnlockReward. ShouldBeReplaced tells the manager when a finished quest
 * may be swapped out.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Quest : MonoBehaviour 
{
	public int objective;
	public int reward;
	
	[HideInInspector]
	public string sId = string.Empty;

	[HideInInspector]
	public List<string> keysToUse = new List<string>();

	
	
	void Awake ()
	{
		// Built from the type name plus the objective, so the same quest type with different
		// objectives keeps separate flags; objective 5 on QuestKillXPlayer gives
		// "QuestKillXPlayer5".
		sId = this.GetType().ToString();
		sId += GetObjective();

		SetKeysToUse();
	}

	public virtual void SetKeysToUse ()
	{
		
	}
	
	public virtual bool IsValid()
	{
		return GetCurrentState() >= GetObjective();
	}
	
	public virtual int GetCurrentState()
	{
		// Once validated, progress is pinned at the objective even if the watched data later
		// changes.
		if (isAlreadyValidated()) { return GetObjective(); }
		return GetRealCurrentState();
	}
	
	public virtual int GetRealCurrentState()
	{
		return 1;
	}

	public virtual int GetObjective()
	{
		return objective;
	}

	public virtual int GetObjectiveForDisplay()
	{
		return objective;
	}

	public virtual int GetCurrentStateForDisplay()
	{
		// Clamped so overshoot shows as complete: state 7 with objective 5 gives "5/5".
		return Mathf.Min(GetCurrentState(), GetObjectiveForDisplay());
	}

	public virtual string GetProgressionTXT()
	{
		return GetCurrentStateForDisplay() + "/" + GetObjectiveForDisplay();
	}

	public virtual float GetProgressionPercent()
	{
		return (float)GetCurrentStateForDisplay() / GetObjectiveForDisplay();
	}


	public virtual string GetDescription()
	{
		return GetComponent<Text>().text.Replace("{OBJECTIVE}", GetObjective().ToString());
	}

	public Sprite GetSprite()
	{
		return GetComponent<SpriteRenderer>().sprite;
	}

	/// <summary>
	/// Clears flags and data for this sId and its keys so a redrawn quest starts fresh; keys that
	/// the other current quests use are kept.
	/// </summary>
	public void Activate()
    {

        if (PlayerPrefs.HasKey(sId + "_validated"))
        {

            PlayerPrefs.DeleteKey(sId + "_validated");

        }

        if (PlayerPrefs.HasKey(sId + "_rewarded"))
        {

            PlayerPrefs.DeleteKey(sId + "_rewarded");

        }

		foreach(string key in keysToUse){
			
			// A key that another current quest counts on keeps its progress.
			if (QuestManager.instance.IsKeyUsedByCurrentQuests(key)) continue;

			QuestManager.instance.ReinitPersistantCounter(key);
			
			QuestManager.instance.DeleteData(key);

		}

		OnQuestActivate();

    }

	public virtual void OnQuestActivate()
    {



    }

    public bool ShouldBeReplaced()
    {

        if (PlayerPrefs.HasKey(sId + "_validated"))
        {

            // The stored date differs from today's only when validation happened on an earlier
            // calendar day, so a quest finished today stays until tomorrow, and even then only
            // once it has been rewarded.
            if (!PlayerPrefs.GetString(sId + "_validated").Equals(System.DateTime.Now.ToShortDateString()))
            {

                if (PlayerPrefs.HasKey(sId + "_rewarded"))
                {

                    return true;

                }

            }

        }

        return false;

    }

	public void Validate()
	{
        if (!isAlreadyValidated())
        {
		    string date = System.DateTime.Now.ToShortDateString();
		    // The flag's value is the date string that ShouldBeReplaced compares against.
		    PlayerPrefs.SetString(sId + "_validated", date);
            OnQuestValidate();

        }
		
	}

	public bool isAlreadyValidated()
	{
		return PlayerPrefs.HasKey((sId + "_validated"));
	}

	public virtual void OnQuestValidate()
	{
		
	}
	
	public void UnlockReward()
	{
		if(!PlayerPrefs.HasKey(sId + "_rewarded"))
		{
			// The flag is set before paying, and the HasKey check makes repeated calls pay only
			// once.
			PlayerPrefs.SetInt(sId + "_rewarded", 1);
            GameManager.instance.AddCoinsWithAnimation(reward);
		}
	}

	public bool HasBeenRewarded()
    {

        return PlayerPrefs.HasKey(sId + "_rewarded");
		
	}
}
