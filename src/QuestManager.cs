/*
 * Central store and scheduler for missions. After 50 games, DrawQuest restores up to three saved
 * quest prefabs from PlayerPrefs, replaces those validated on an earlier day and rewarded, and
 * fills free positions with random unused prefabs; slot indices follow the currentQuests order.
 * Gameplay code reports values through AddData, IncrementData, temporary data and persistent
 * counters. Only keys of current quests are kept, and each report rechecks every quest, showing a
 * popup for and validating any newly complete one. UnlockRewards later animates the slots that pay
 * the coins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour {

	public List<GameObject> UISlots;
	public List<GameObject> questPrefabs;

	public GameObject slotPrefab;
	public GameObject missionContainer;
	private bool initialised = false;

	public GameObject popupPrefab;
	public GameObject popupRecapPrefab;
	private GameObject currentQuestPopup = null;

	[HideInInspector]
	public static bool qenabled = false;

    public static QuestManager instance = null;

    public const int MAX_QUEST_COUNT = 3;
	private List<Quest> currentQuests = new List<Quest>();
	private List<QuestSlot> questSlots = new List<QuestSlot>();

	private Dictionary<string, object> dataStore = new Dictionary<string, object>();
	private Dictionary<string, int> tempIncrementableDataStore = new Dictionary<string, int>();
	/// <summary>
	/// Snapshot of the current quests' keys taken at the end of UpdateQuestsDatas; data calls drop
	/// any key not in it.
	/// </summary>
	private List<string> keyUsed = new List<string>();

	/// <summary>
	/// How many quests the latest DrawQuest drew fresh, shown on the new-mission badge.
	/// </summary>
	private int newMissions = 0;

	void Start () {

		instance = this;
		if(!qenabled) return;
		Initialisation();

    }
	void EnableQuestAtGame(){

	}
	/// <summary>
	/// Builds the slots once per session; below 50 games played the mission panel stays hidden and
	/// no slots are built. Later calls show the panel again if it was hidden, with fresh quests.
	/// </summary>
	public void Initialisation(){
		if (GameManager.instance.nbParties < 50) {
			missionContainer.SetActive(false);
			return;
		}
		if (initialised) {
			if (!missionContainer.activeSelf) {
				missionContainer.SetActive(true);
				UpdateQuestsDatas();
			}
			return;
		}
		initialised = true;
		int questId = 0;
		missionContainer.SetActive(true);
		foreach(GameObject uiSlot in UISlots)
		{
			GameObject questSlot = Instantiate(slotPrefab);

			questSlot.transform.parent = uiSlot.transform;
			questSlot.transform.localPosition = Vector3.zero;
			questSlot.transform.localScale = new Vector3(1,1,1);
			// Each slot is bound to its list position, which GetQuest resolves against
			// currentQuests.
			questSlot.GetComponent<QuestSlot>().AttachQuest(questId);
			questSlots.Add(questSlot.GetComponent<QuestSlot>());
			questId++;
		}

		UpdateQuestsDatas();
	}

	public void ToggleEnable(bool enable)
	{
		qenabled = enable;
		if(!qenabled){
			missionContainer.SetActive(false);
			return;
		}
		else
		{
			Initialisation();
		}
	}

	private void UpdateKeyUsed()
	{
		keyUsed.Clear();
		foreach(Quest quest in currentQuests)
		{
			foreach(string key in quest.keysToUse){
				keyUsed.Add(key);
			}
		}
	}

	private bool ShouldLogData(string key)
	{
		return keyUsed.Contains(key);
	}

	/// <summary>
	/// True when one of the current quests counts on key.
	/// </summary>
	public bool IsKeyUsedByCurrentQuests(string key)
	{
		// Reads currentQuests directly, unlike ShouldLogData, which uses the snapshot.
		return currentQuests.Exists(quest => quest.keysToUse.Contains(key));
	}

	public void UpdateQuestsDatas(){
		if(!qenabled) return;
		if (GameManager.instance.nbParties < 50) {
			return;
		}
		DrawQuest();
		UpdateQuestSlots();
		if (newMissions > 0) {
			UIManager.instance.missionNew.SetActive (true);
			UIManager.instance.missionNew.GetComponent<Animator> ().ResetTrigger ("Hide");
			UIManager.instance.missionNew.GetComponent<Animator> ().SetTrigger ("Show");
			UIManager.instance.missionNew.GetComponentInChildren<Text> ().text = newMissions.ToString ();
		} else {
			UIManager.instance.missionNew.SetActive (false);
		}
		// Rebuilt last so the snapshot includes quests drawn just above.
		UpdateKeyUsed();
    }


	
	private void DrawQuest()
	{
		List<int> savedQuestIds = new List<int>();
		for (int i = 0; i < MAX_QUEST_COUNT; ++i) {
			savedQuestIds.Add(PlayerPrefs.GetInt("Saved_currentQuest_" + i, -1));
		}

		if (currentQuests.Count == 0) {
			// initialisation
			for (int i=0; i<savedQuestIds.Count; i++) {
				// On the first load, saved quests are rebuilt without Activate, so their stored
				// progress and flags survive.
				if (savedQuestIds[i] == -1) continue;
                
				GameObject quest = Instantiate (questPrefabs [savedQuestIds [i]]);
				quest.transform.parent = this.transform;
				Quest qComponent = quest.GetComponent<Quest> ();
				currentQuests.Add (qComponent);
			}		
		}

		List<int> removedIndices = new List<int>();
        
		Quest[] questArray = currentQuests.ToArray();
		for (int i = 0; i < questArray.Length; i++)
		{
			Quest quest = questArray[i];
			// The id saved at this position is recorded so it is kept out of this draw.
			if (quest.ShouldBeReplaced() && quest.isAlreadyValidated()) {
				currentQuests.Remove(quest);
				removedIndices.Add(savedQuestIds[i]);
				savedQuestIds[i] = -1;
				Destroy(quest.gameObject);
			}
		}

		// remove all unfilled slots
		savedQuestIds.RemoveAll(i => i == -1);
		
		// Example: saved [4, 7, 2] with quest 4 replaced becomes [7, 2], then one prefab other
		// than 2, 4 and 7 is drawn and the result is saved as [7, 2, 9].
		List<int> availableIndices = new List<int>();
		for (int i = 0; i < questPrefabs.Count; i++) {
			if (savedQuestIds.Contains(i) || removedIndices.Contains(i)) {
				continue;
			}
			availableIndices.Add(i);
		}
		
		newMissions = 0;
		int loopSafety = 0;

		// Stops at three quests, when no unused prefab is left, or after 100 draws.
		while (currentQuests.Count < MAX_QUEST_COUNT && availableIndices.Count > 0 && loopSafety < 100) {
			int randomElementIndex = availableIndices[UnityEngine.Random.Range(0, availableIndices.Count)];

			GameObject quest = Instantiate(questPrefabs[randomElementIndex]);
			quest.transform.parent = this.transform;
			Quest qComponent  = quest.GetComponent<Quest>();
			// Called before the quest joins currentQuests, so its own keys do not count as in use
			// and are reset unless another current quest shares them.
			qComponent.Activate();	
			currentQuests.Add(qComponent);
			savedQuestIds.Add(randomElementIndex);
			availableIndices.Remove(randomElementIndex);
			loopSafety++;
			newMissions++;
		}

		// Padded with -1 so all three saved positions are overwritten, clearing any left from a
		// larger earlier set.
		while(savedQuestIds.Count < MAX_QUEST_COUNT) {
			savedQuestIds.Add(-1);
		}

		for (int i = 0; i < savedQuestIds.Count; ++i) {
			PlayerPrefs.SetInt("Saved_currentQuest_" + i, savedQuestIds[i]);	
		}
		PlayerPrefs.Save();
	}
	
	
	
	public void UpdateQuestSlots()
	{
		foreach (QuestSlot slot in questSlots)
		{
			slot.PopulateDatas();
		}
	}

	public Quest GetQuest(int id)
	{		
		// Null for an empty position; slots and popups rely on this.
		if(id<0 || id>=currentQuests.Count)
		{
			return null; 
		}
		
		return currentQuests[id];
	}


	public void CheckCurrentQuestResolved()
	{
		int i = 0;
		foreach (Quest quest in currentQuests)
		{
			// Index i is the quest's position and is passed on to the popup; each new popup
			// destroys the last one, so when several quests complete together only the final popup
			// stays.
			if (quest.IsValid() && !quest.isAlreadyValidated())
			{
				DisplayQuestValide(i);
				quest.Validate();
				AnalyticsManager.LogGAetMX("QuestValidated_" + quest.sId, 1f);
			}
			i++;
		}
		UpdateQuestSlots();
    }

	public void DisplayQuestRecap()
	{
		bool showPopup = false;
		foreach (Quest quest in currentQuests)
		{
			if (!quest.isAlreadyValidated()) {
				showPopup = true;
				break;
			}
		}
		if (!showPopup) return;

		if (currentQuestPopup != null) Destroy(currentQuestPopup);
		currentQuestPopup = Instantiate(popupRecapPrefab);
		currentQuestPopup.transform.parent = UIManager.instance.Canvas.transform;
		currentQuestPopup.transform.localScale = new Vector3(1, 1, 1);
		
		currentQuestPopup.GetComponent<QuestRecapPopup>().ShowPopup();
	}
	public void ForceHideQuestRecap(){
		if(currentQuestPopup!=null)Destroy(currentQuestPopup);
	}
	
	public void DisplayQuestValide(int questId)
	{
		if (currentQuestPopup != null) Destroy(currentQuestPopup);
		currentQuestPopup = Instantiate(popupPrefab);
		currentQuestPopup.transform.parent = UIManager.instance.Canvas.transform;
		currentQuestPopup.transform.localScale = new Vector3(1, 1, 1);

		currentQuestPopup.GetComponent<QuestValidPopup>().ShowPopup(questId);
	}

	
	public void AddData(string key, System.Object value)
	{
		if(!ShouldLogData(key)) return;

		// Kept in memory only, not in PlayerPrefs.
		dataStore["Quest_"+key] = value;

		CheckCurrentQuestResolved();
	}
	
	public void IncrementData(string key, int value)
	{
		if(!ShouldLogData(key)) return;

		if(!dataStore.ContainsKey("Quest_"+key))
		{
			dataStore["Quest_"+key] = value;
		}
		else
		{
			dataStore["Quest_"+key] = (int)dataStore["Quest_"+key] + value;
		}

		CheckCurrentQuestResolved();
	}
	
	public System.Object GetData(string key)
	{
		if(!dataStore.ContainsKey("Quest_"+key))
		{
			// Missing keys read as a boxed 0, so quests can cast the result to int before any data
			// arrives.
			return 0;
		}
		
		return dataStore["Quest_"+key];
	}

	public void DeleteData(string key)
	{
		if(dataStore.ContainsKey("Quest_"+key))
		{
			dataStore.Remove("Quest_"+key);
		}
	}

	public void IncrementTemporaryData(string key, int value)
	{
		// Accumulates without persisting or checking quests; SaveTemporaryData commits the total.
		if(!ShouldLogData(key)) return;

		if(tempIncrementableDataStore.ContainsKey(key))
		{
			tempIncrementableDataStore[key] += value;
		}
		else
		{
			tempIncrementableDataStore.Add(key, value);
		}
	}

	
	public void SaveTemporaryData(string key)
	{
		if(tempIncrementableDataStore.ContainsKey(key))
		{
			// The total is committed only if the key is still in use at that moment; the temporary
			// entry is removed either way.
			IncrementPersistantCounter(key,tempIncrementableDataStore[key]);
			tempIncrementableDataStore.Remove(key);
			CheckCurrentQuestResolved();
		}
	}
	
	public void IncrementPersistantCounter(string key, int value)
	{
		if(!ShouldLogData(key)) return;

		int currentValue = 0;
		// Uses the same Quest_ prefix as dataStore, but lives in a separate store, PlayerPrefs.
		if(PlayerPrefs.HasKey("Quest_"+key))
		{
			currentValue = PlayerPrefs.GetInt("Quest_"+key);
		}
		PlayerPrefs.SetInt("Quest_"+key, currentValue+value);
		CheckCurrentQuestResolved();
    }

	
	public int GetPersistantCounter(string key)
	{
		int currentValue = 0;
		if(PlayerPrefs.HasKey("Quest_"+key))
		{
			currentValue = PlayerPrefs.GetInt("Quest_"+key);
		}
		return currentValue;
	}

	public void ReinitPersistantCounter(string key)
	{
		// Has no key-in-use check, so this always zeroes the counter.
		PlayerPrefs.SetInt("Quest_"+key, 0);
	}


	public bool HasQuestsToReward()
	{
		foreach (Quest quest in currentQuests)
		{
			if (quest.isAlreadyValidated() && !quest.HasBeenRewarded()) {
				return true;
			}
		}
		return false;
	}

	public void UnlockRewards()
	{
		int numAnimatedSlots = 0;
		for (int i=0; i<currentQuests.Count; ++i) {
			Quest quest = currentQuests[i];
			if (quest.isAlreadyValidated() && !quest.HasBeenRewarded()) {
				// Relies on slot i showing quest i; the count staggers the animations at 0.5 s,
				// 1.1 s and 1.7 s.
				questSlots[i].ValidateQuest(numAnimatedSlots);
				numAnimatedSlots++;
			}
		}
	}


	public void TEST_RedrawQuests()
	{
		for (int i=0; i<MAX_QUEST_COUNT; ++i) {
			// Clearing the saved ids and current quests makes the next DrawQuest draw and Activate
			// a full fresh set.
			PlayerPrefs.SetInt("Saved_currentQuest_" + i, -1);
		}
		PlayerPrefs.Save();

		for (int i=0; i<currentQuests.Count; ++i) {
			Destroy(currentQuests[i].gameObject);
		}
		currentQuests.Clear();
		UpdateQuestsDatas();
	}
}
