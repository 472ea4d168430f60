/*
 * Toggles the review popup between the reason selector and a free-text field; sending the text
 * reports an Other reason through Rater.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dalmevan
{
	public class Review : MonoBehaviour
	{

		public GameObject selector;
		public GameObject input;
		public InputField inputField;

		private void Start()
		{
			selector.SetActive(true);
			input.SetActive(false);
		}

		public void ShowInput()
		{
			selector.SetActive(false);
			input.SetActive(true);
		}

		public void SendInput()
		{
			Rater.instance.LogOtherReason(inputField.text);
		}
	}	
}
