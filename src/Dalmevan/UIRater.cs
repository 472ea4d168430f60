/*
 * Builds and animates the rating panel: Show spawns five star prefabs in a centred row and scales
 * the panel up with DOTween. TurnOnStarsTo lights the chosen stars, locks all of them and, for a
 * grade of 4 or 5, reveals the store button. Start hides the panel at zero scale, and Close
 * shrinks it again.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Dalmevan
{
	public class UIRater : MonoBehaviour {

		public GameObject starPrefab, starContainer, greyScale;
		public static UIRater instance;
		public GameObject closeButton;
		public GameObject rateButton;

		public Text descriptionText;
		public Text thanksText;
		public Text thanksTextStore;

		List<Star> stars = new List<Star>();

		private void Start()
		{
			instance = this;
			greyScale.SetActive(false);
			transform.localScale = Vector3.zero;
		}

		public void Show()
		{
			// Both buttons start hidden; TurnOnStarsTo shows rateButton again for a grade of 4 or
			// 5.
			closeButton.SetActive(false);

			rateButton.SetActive(false);

			greyScale.SetActive(true);
			thanksText.enabled = false;
			thanksTextStore.enabled = false;
			descriptionText.enabled = true;
			float starWidth = starPrefab.GetComponent<RectTransform>().rect.width;
			float starHeight = starPrefab.GetComponent<RectTransform>().rect.height;
			// Centres five stars on zero: with starWidth 100, startPos is -200, so x runs -200,
			// -100, 0, 100, 200.
			float startPos = -(5f - 1f) * starWidth / 2f;


			float y = starHeight/4f;
			
			// Each call replaces the stars of an earlier showing, so TurnOnStarsTo's indices 0-4
			// are the five shown.
			foreach (Star old in stars) Destroy(old.gameObject);
			stars.Clear();
			for (int i = 0; i < 5; i++)
			{
				float x = startPos + i * starWidth;
				GameObject star = Instantiate(starPrefab);
				star.transform.parent = starContainer.transform;
				star.transform.localScale = new Vector3(1, 1, 1);
				star.transform.localPosition = new Vector3(x, y, 0);
				// Values 1-5 become the grades passed to Rater.SelectStar on click.
				star.GetComponent<Star>().SetValue(i + 1);
				stars.Add(star.GetComponent<Star>());
			}

			transform.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.InOutBounce);
		}

		public void Close()
		{
			greyScale.SetActive(false);
			transform.DOScale(new Vector3(0, 0, 0), .2f);
		}

		public void TurnOnStarsTo(int to)
		{
			// Needs Show to have filled the list with five stars first; indices below to are lit,
			// so to=3 lights 0-2, and all five are disabled.
			for (int i = 0; i < 5; ++i)
			{
				if (i < to)
				{
					stars[i].TurnOn();
				}
				stars[i].DisableClick();
			}
			descriptionText.enabled = false;
		
			if (to >= 4)
			{
				rateButton.SetActive(true);
				thanksTextStore.enabled = true;
				// Disabling the backdrop's Button component stops it reacting to clicks after a
				// high grade.
				greyScale.GetComponent<Button>().enabled = false;
			}
		}
	}
}
