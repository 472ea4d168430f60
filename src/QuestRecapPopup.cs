/*
 * Popup listing the still-open quests one card at a time, then hiding itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class QuestRecapPopup : MonoBehaviour {

	[System.Serializable]
	public class Slot
	{
		public GameObject slot;
		public Image icon;
		public Text description;
	}
	public Slot[] slots;
	public Transform container;

	private Sequence currentSequence;

	public void ShowPopup()
	{
		int shownCount = 0;
		for (int i = 0; i < slots.Length; ++i) {
			Quest quest = QuestManager.instance.GetQuest(i);
			// Example with three slots and only quest 0 validated: slots[2] is hidden, and quests
			// 1 and 2 fill slots[0] and slots[1].
			if (quest == null || quest.isAlreadyValidated()) 
			{
				// Filled cards close up, so each skipped quest hides one of the last slots.
				slots[slots.Length - 1 - (i - shownCount)].slot.SetActive(false);
			} 
			else 
			{
				slots[shownCount].slot.SetActive(true);
				slots[shownCount].description.text = quest.GetDescription();
				slots[shownCount].icon.sprite = quest.GetSprite();
				shownCount++;
			}
		}

		GetComponent<Animator>().SetTrigger("Show");
		container.localPosition = Vector3.zero;
		currentSequence = DOTween.Sequence();
		for(int i=0; i<shownCount-1; i++) {
			// Every second the strip slides one 385-unit card to the left, shownCount-1 times, so
			// each open quest is centred in turn.
			currentSequence.AppendInterval(1).Append(container.DOLocalMoveX(-(i+1)*385, 0.2f));
		}

		currentSequence.AppendInterval(1).AppendCallback(() => 
        {
            GetComponent<Animator>().SetTrigger("Hide");
            Destroy(this.gameObject, 1);
            
        });
	}

	public void HidePopup()
	{
		if (currentSequence != null) {
			// Killing the sequence without completing it skips its hide callback, so the hide is
			// done here instead.
			currentSequence.Kill(false);
			GetComponent<Animator>().SetTrigger("Hide");
			Destroy(this.gameObject, 1);
		}
	}
}
