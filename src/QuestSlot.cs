/*
 * One mission card bound to a fixed position in the manager's current quest list. PopulateDatas
 * redraws the text, icon and bar from that quest. ValidateQuest plays a delayed completion
 * animation that ends by paying the reward. A quest that is validated but not yet rewarded keeps
 * the default look until that animation runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestSlot : MonoBehaviour {

	public Text description;
	public Text progression;
	public Text reward;
	public Image icon;
	public GameObject progressionBar;

	public int questId;

	public GameObject tick;

	public GameObject coin;
	public GameObject[] movingCoins;
	public Transform referenceCoin;

	public Sprite blueBar;
	public Sprite greenBar;

	public GameObject greyFilter;
	public GameObject greenFilter;

	public Color progressionColorDefault;
	public Color progressionColorComplete;
	public Color rewardColor;

	public void AttachQuest(int _questId)
	{
		questId = _questId;
	}

	public void PopulateDatas()
	{
		Quest quest = QuestManager.instance.GetQuest(questId);
		
		if(quest == null)
		{
			// No quest at this position, such as an empty saved slot, hides the card.
			gameObject.SetActive(false);
			return; 
		}
		
		gameObject.SetActive(true);

		description.text = quest.GetDescription();
		progression.text = quest.GetProgressionTXT();
		reward.text = quest.reward.ToString();

		icon.sprite = quest.GetSprite();		

		float progressionPercent = quest.GetProgressionPercent();
		// Clamped because an anchorMax beyond 1 would stretch the bar past its parent.
		progressionPercent = Mathf.Min(progressionPercent, 1);		
		progressionBar.GetComponent<RectTransform>().anchorMax = new Vector2(progressionPercent, 1);

		foreach (GameObject movingCoin in movingCoins) {
			movingCoin.SetActive(false);
		}

		if (quest.isAlreadyValidated() && quest.HasBeenRewarded())
		{
			reward.color = rewardColor;
			progression.color = progressionColorComplete;
			progressionBar.GetComponent<Image>().sprite = greenBar;
			greyFilter.SetActive(true);
			tick.SetActive(true);
			coin.SetActive(false);
		}
		else
		{
			reward.color = Color.white;
			progression.color = progressionColorDefault;
			progressionBar.GetComponent<Image>().sprite = blueBar;
			greyFilter.SetActive(false); 
			tick.SetActive(false);
			coin.SetActive(true);	
		}
	}

	public void ValidateQuest(int delay)
	{
		// Each card waits 0.5 s plus 0.6 s per earlier card, so the third animated card starts at
		// 1.7 s.
		DOTween.Sequence().AppendInterval(0.5f + delay * 0.6f).AppendCallback(AnimateValidateQuest);
	}

	public void AnimateValidateQuest()
	{
		reward.color = rewardColor;
		progression.color = progressionColorComplete;
		progressionBar.GetComponent<Image>().sprite = greenBar;
		coin.SetActive(false);
		greyFilter.SetActive(false);
		tick.SetActive(true);

		tick.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
		tick.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack);
		DOTween.Sequence().AppendInterval(0.15f).AppendCallback(() => {
			greenFilter.SetActive(true);
		}).AppendInterval(0.1f).AppendCallback(() => {
			greenFilter.SetActive(false);
		});

		DOTween.Sequence().AppendInterval(0.07f)
		.Append(transform.DOScale(0.95f, 0.2f).SetEase(Ease.InBack))
		.Append(transform.DOScale(1, 0.2f));
		DOTween.Sequence().AppendInterval(1.2f)
				.AppendCallback(() => {
					// The reward is paid 1.2 s in, after the tick and flash; UnlockReward sets the
					// rewarded flag, so a later PopulateDatas shows the finished look.
					QuestManager.instance.GetQuest(questId).UnlockReward();
					greyFilter.SetActive(true); 
				});
		for (int i=0; i<movingCoins.Length; ++i) {
			GameObject movingCoin = movingCoins[i];
			movingCoin.SetActive(true);
			movingCoin.transform.localPosition = Vector3.zero;
			// Coin i leaves at 0.5 + 0.1i s and reaches referenceCoin 0.4 s later, staying at
			// double size for its first 0.3 s; the appended callback hides it after its last
			// tween.
			DOTween.Sequence()
					.Insert(0.5f+i*0.1f, movingCoin.transform.DOMove(referenceCoin.position, 0.4f))
					.Insert(0.5f+i*0.1f, movingCoin.transform.DOScale(2, 0.05f))
					.Insert(0.5f+i*0.1f+0.3f, movingCoin.transform.DOScale(1, 0.05f))
					.AppendCallback(() => {
						movingCoin.SetActive(false);
					})
					;
		}
	}

}
