/*
 * Swipeable four-page tutorial: it picks the UI language, slides a strip of images to the current
 * page, and updates the page dots, captions and arrow brightness. Next and Previous, called from
 * buttons or swipes, change currentPage and redraw. Play unsubscribes from swipes, marks the
 * tutorial as seen and loads the main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using Lean.Touch;
using Lean.Localization;

public class TutoManager : MonoBehaviour
{
    public List<Sprite> tutorialSprites;

    int currentPage;

    /// <summary>
    /// Static, so the flag stays set for later scene loads in the same run.
    /// </summary>
    public static bool hasBeenSeen = false;

    public GameObject play;
    public GameObject imagesParent;
    public GameObject[] dotsActive;
    public GameObject[] texts;

    public Image leftArrowImage;
    public Image rightArrowImage;

    /// <summary>
    /// Local X of the image strip for pages 0 to 3. Next is bounded by dotsActive.Length, so more
    /// than four dots would index past this array.
    /// </summary>
    private int[] positions = { 0, -927, -1829, -2733 };

    // Start is called before the first frame update
    void Start()
    {
        string language = Application.systemLanguage.ToString();
        // Unity names Chinese variants such as ChineseSimplified and ChineseTraditional, so any of
        // them maps to Chinese.
        if (language.Contains("Chinese"))
            language = "Chinese";

        if (language == "French")
        {
            LeanLocalization.CurrentLanguage = "French";
        }
        else if (language == "Spanish")
        {
            LeanLocalization.CurrentLanguage = "Spanish";
        }
        else if (language == "Italian")
        {
            LeanLocalization.CurrentLanguage = "Italian";
        }
        else if (language == "Portuguese")
        {
            LeanLocalization.CurrentLanguage = "Portuguese";
        }
        else if (language == "Russian")
        {
            LeanLocalization.CurrentLanguage = "Russian";
        }
        else if (language == "German")
        {
            LeanLocalization.CurrentLanguage = "German";
        }
        else if (language == "Chinese")
        {
            LeanLocalization.CurrentLanguage = "Chinese";
        }
        else
        {
            // Unlisted system languages fall back to English.
            LeanLocalization.CurrentLanguage = "English";
        }


        ShowSprite();
        SetPageNumber();
        // The handler is removed again in Play; LeanTouch.OnFingerSwipe is static, so a lingering
        // subscription would call into this object after the scene unloads.
        LeanTouch.OnFingerSwipe += OnFingerSwipe;

        setDots();
    }
    private void ShowSprite()
    {
        imagesParent.transform.DOLocalMoveX(positions[currentPage], 0.3f);
    }

    private void SetPageNumber()
    {
    }

    private void setDots()
    {
        for (int i = 0; i < dotsActive.Length; i++)
        {
            if (i == currentPage)
                dotsActive[i].SetActive(true);
            else
                dotsActive[i].SetActive(false);
        }

        for (int i = 0; i < texts.Length; i++)
        {
            if (i == currentPage)
                texts[i].SetActive(true);
            else
                texts[i].SetActive(false);
        }

        // The arrows are dimmed on the first page and on page 3, the last.
        if (currentPage == 0)
            leftArrowImage.color = new Color(255, 255, 255, 0.33f);
        else
            leftArrowImage.color = new Color(255, 255, 255, 1);

        if (currentPage == 3)
            rightArrowImage.color = new Color(255, 255, 255, 0.33f);
        else
            rightArrowImage.color = new Color(255, 255, 255, 1);
    }

    public void Next()
    {
        if (currentPage + 1 < dotsActive.Length)
        {
            currentPage++;
            ShowSprite();
            setDots();
        }
    }

    public void Previous()
    {
        if (currentPage - 1 >= 0)
        {
            currentPage--;
            ShowSprite();
            setDots();

        }
    }


    public void Play()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;

        hasBeenSeen = true;
        SceneManager.LoadScene((int)Common.Scenes.Main);
    }

    public void OnFingerSwipe(LeanFinger finger)
    {
        // Did the finger swipe at least 20 screen pixels in any direction?
        Vector2 delta = finger.SwipeDelta;

        // Both axes are checked, so a short diagonal swipe still counts; after that, the
        // horizontal part must outweigh the vertical one, so mostly vertical swipes do nothing.
        if (Mathf.Abs(delta.x) >= 20 || Mathf.Abs(delta.y) >= 20)
        {
            // Left swipe?
            if (delta.x < -Mathf.Abs(delta.y))
            {
                Next();
            }

            // Right swipe?
            if (delta.x >  Mathf.Abs(delta.y))
            {
                Previous();
            }
        }
    }
}
