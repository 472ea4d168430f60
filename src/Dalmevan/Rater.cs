/*
 * Drives a star-rating prompt: a star click reaches SelectStar, which records the grade and has
 * UIRater light the stars. A grade below 4 switches to the reason selector, whose choice is logged
 * to analytics before the thanks panel shows. A grade of 4 or 5 leads on to the store page, which
 * marks this version as rated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dalmevan
{
	public class Rater : MonoBehaviour
	{
		public static Rater instance;
		public GameObject raterPopup;
		public GameObject reviewPopup;
		public GameObject thankPopup;

		private int note;
		public string iOSApplicationId = "0000000000";
		public string androidApplicationId = "com.example.game";

		private void Start()
		{
			// Keeps the first instance; any later one destroys its own object, so instance stays
			// pointing at the first.
			if (instance)
			{
				Destroy(gameObject);
				return;
			}
			instance = this;
		}

		public void Show()
		{
			UIRater.instance.Show();
		}

		public void SelectStar(int grade)
		{
			note = grade;
			UIRater.instance.TurnOnStarsTo(grade);
			Debug.Log(grade);
			// Grades 1-3 set BadReview, after which HasAlreadyRatedThisVersion returns false, and
			// swap to the reason selector; 4 and 5 leave the store button that UIRater shows.
			if (grade < 4)
			{
				PlayerPrefs.SetInt("BadReview", 1);
				ShowSelector();
			}
		}

		public void OpenRatingPage()
		{
			Debug.Log("OpenRatingPage");
			if(!Application.isEditor)
				Application.OpenURL("market://details?id=" + androidApplicationId);
			Debug.Log("Opening store");
			// The key includes Application.version, so version 1.2 writes HasRated1.2 and a later
			// version is asked again.
			PlayerPrefs.SetInt("HasRated"+Application.version, 1);
			Close();
		}

		public static bool HasAlreadyRatedThisVersion()
		{
			// Only the key's presence is checked, not its value.
			if (PlayerPrefs.HasKey("BadReview"))
				return false;
			bool rated = false;
			if (PlayerPrefs.HasKey("HasRated"+Application.version) && PlayerPrefs.GetInt("HasRated"+Application.version) == 1)
				rated = true;
			return rated;
		}

		public void Close()
		{
			Destroy(gameObject);
		}

		IEnumerator DelayedDestroy()
		{
			yield return new WaitForSeconds(1);
			Destroy(gameObject);
		}

		public void LogReview(string reason)
		{
			AnalyticsManager.LogRaterBadReview(note, reason);
			ShowThanks();
		}

		public void LogOtherReason(string text)
		{
			AnalyticsManager.LogRaterBadReview(note, "Other");
			ShowThanks();
		}

		public void ShowSelector()
		{
			raterPopup.SetActive(false);
			reviewPopup.SetActive(true);
			thankPopup.SetActive(false);
		}

		public void ShowThanks()
		{
			raterPopup.SetActive(false);	
			reviewPopup.SetActive(false);
			thankPopup.SetActive(true);
		}
	}
}
