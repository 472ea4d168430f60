/*
 * Shows the icon and description of the quest at the given position, then destroys itself after
 * four seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestValidPopup : MonoBehaviour {

	public Image icon;
	public Text description;

	public void ShowPopup(int questId)
	{
		Quest quest = QuestManager.instance.GetQuest(questId);
		Debug.Log("Getting quest " + questId);
		description.text = quest.GetDescription();

		icon.sprite = quest.GetSprite();
		GetComponent<Animator>().SetTrigger("Show");

		Destroy(this.gameObject, 4);
	}
}
