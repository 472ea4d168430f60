/*
 * Each star button carries its grade, shown as text, and forwards clicks to Rater until it is
 * disabled; TurnOn and TurnOff swap its sprite and opacity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dalmevan
{
	public class Star : MonoBehaviour {

		public Sprite starOn, starOff;
		public Text starValueText;

		private int starValue = 0;

		private bool disable = false;

		public void SetValue(int i)
		{
			starValue = i;
			starValueText.text = i.ToString();
		}

		public void TurnOn()
		{
			Color currentColor = GetComponent<Image>().color;
			// Alpha 1 shows a lit star at full opacity, against 0.5 in TurnOff.
			GetComponent<Image>().color = new Color(currentColor.r, currentColor.g, currentColor.b, 1);
			GetComponent<Image>().sprite = starOn;
		}

		public void TurnOff()
		{
			Color currentColor = GetComponent<Image>().color;
			GetComponent<Image>().color = new Color(currentColor.r, currentColor.g, currentColor.b, 0.5f);
			GetComponent<Image>().sprite = starOff;
		}

		public void OnClick()
		{
			// Once UIRater calls DisableClick after a grade is picked, further clicks are ignored.
			if(!disable)
				Rater.instance.SelectStar(starValue);
		}

		public void DisableClick()
		{
			disable = true;
			starValueText.enabled = false;
		}
	}
}
