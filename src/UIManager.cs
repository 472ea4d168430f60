/*
 * Runs the game's menu and in-game UI: the main/failure menu, the control picker, the shop and
 * purchase popups, the extra-life and multiplier popups, and the mission panel. Start stores the
 * component in the static instance, which ShowMenu and OpenCloseMission also call through.
 * ShowMenu swaps the in-game widgets for the menu and refreshes the avatar, coins, quests, rater,
 * best-score bar and mode buttons from GameManager, QuestManager, ModeManager and PlayerPrefs.
 * HideMenu reverses it for play, re-enabling the vignette that ShowMenu turns off. Flags such as
 * popupExtraLifeOpen, subMenusShown and missionOpened record what is open, so paired show/hide
 * calls fire each animation trigger once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour {

    public GameObject scoreObject;

    public GameObject controlLeft;
    public GameObject controlRight;

    public GameObject controlMenu;

    // Menu
    public GameObject menu;
    /// <summary>
    /// Set only in Start, so it is null until the first UIManager has started; a later-started
    /// UIManager replaces it.
    /// </summary>
    public static UIManager instance;
    public GameObject swipeContainer;
    public GameObject leftPadContainer;
    public GameObject rightPadContainer;
    /// <summary>
    /// Gap in local units between the end of the best-score bar and the percentage text.
    /// </summary>
    private static float bestScoreTextMargin = 5;

    public RectTransform highScoreBar;
    public Text highScoreText;

    //En jeu
    public GameObject heart;
    public GameObject extraLifePopup;
    public GameObject extraLifePopupRoot;
    public GameObject extraLifeBackground;  // for the dark background
    /// <summary>
    /// True while the extra-life popup is shown; it keeps the bounce and close triggers firing only
    /// on real state changes.
    /// </summary>
    bool popupExtraLifeOpen;
    public GameObject coinMenu;
    /// <summary>
    /// Starts false, so the first ToggleSubMenus call fires "Open"; each call flips it.
    /// </summary>
    bool subMenusShown;
    public Animator subMenusAnimator;
    public Text NbCoinsTxt;

    public GameObject currentAvatar;

    public GameObject InventoryPopupPrefab;
    public GameObject boutiquePopupPrefab;
    public GameObject confirmAchatPopupPrefab;
    public GameObject Canvas;

    private GameObject inventoryPopup;
    /// <summary>
    /// The live shop popup. HideBoutique clears this at once, while the object itself lingers 0.2 s
    /// for its close animation.
    /// </summary>
    private GameObject boutiquePopup;
    /// <summary>
    /// At most one confirmation is kept; a new showing destroys the previous one.
    /// </summary>
    private GameObject confirmAchatPopup;

    public GameObject rater;
    
    public GameObject multiplierPopup;
    /// <summary>
    /// Handle to the running auto-hide countdown, kept so a new showing or a forced hide can stop
    /// it.
    /// </summary>
    private Coroutine multiplierHideCoroutine;

    public InventoryController currentInventory;

    public GameObject menuBackground;
    public Sprite fondNormal;
    public Sprite fondHard;
    public Sprite fondInsane;

    public GameObject buttonNormal;
    public GameObject buttonHard;
    public GameObject buttonInsane;

    public GameObject adsFree;

    public GameObject mission;
    public GameObject missionNew;
    public GameObject missionChevronG;
    public GameObject missionChevronD;
    /// <summary>
    /// Mirrors the mission Animator's "open" bool; only OpenCloseMission changes it.
    /// </summary>
    bool missionOpened = false;

    public GameObject raterPrefab;

    /// <summary>
    /// On during play (HideMenu) and off while the menu is shown (end of ShowMenu).
    /// </summary>
    public VignetteAndChromaticAberration vignetteEffect;

    void Start()
    {
        instance = this;
        // ShowMenu hides this root again, so the extra-life popup never carries over from a
        // previous run.
        extraLifePopupRoot.SetActive(false);
    }

    /// <summary>
    /// The ids follow ShowControlMenu: 1 shows the right pad and 2 the left pad, while 0 (swipe) or
    /// any other id shows neither.
    /// </summary>
    public void showControl(int id)
    {
        if (id == 1)
        {
            controlRight.SetActive(true);
        }

        if (id == 2)
        {
            controlLeft.SetActive(true);
        }
    }

    public void ShowScores()
    {
        scoreObject.SetActive(true);
        // The score object is activated before GameManager refreshes it, so the new value is
        // written into a visible object.
        GameManager.instance.UpdateScore();
    }

    public void HideMenu() {
        // Collapses the best-score bar to zero width, so the next ShowMenu tween grows it again
        // from empty.
        highScoreBar.sizeDelta = new Vector2 (0, highScoreBar.sizeDelta.y);
        menu.SetActive(false);
        HideCoinMenu();
        vignetteEffect.enabled = true;
    } 

    /// <summary>
    /// Hides the pads, the score and GameManager's diamond and kill counters; ShowMenu calls this
    /// when the menu replaces the game.
    /// </summary>
    public void DisableGameUI() {
        controlLeft.SetActive(false);
        controlRight.SetActive(false);
        scoreObject.SetActive(false);
        GameManager.instance.DiamondCounterObject.SetActive(false);
        GameManager.instance.killCounterObject.SetActive(false);
    }
    
    public void ShowCoinMenu() {
        coinMenu.SetActive(true);
    } 
    
    public void HideCoinMenu() {
        coinMenu.SetActive(false);
    }

    /// <summary>
    /// Builds the menu or failure screen. savedNickname fills the Nickname field when not empty,
    /// and the literal "ShowRater" forces the rater. lastScore gates the rater, and bestScore
    /// drives the top progress bar. The steps run in this order: avatar, extra-life popup, coin
    /// menu, quests, rater, nickname, score bar, mode buttons, and finally the vignette is turned
    /// off.
    /// </summary>
    public void ShowMenu (string savedNickname, int lastScore, int bestScore, string lastKill, string bestKill)
    {
        // For the failure screen : 
        if (AdManager.instance != null)
        {
            AdManager.instance.HideBanner();
        }

        DisplayCurrentAvatar();
        extraLifePopupRoot.SetActive(false);
        
        
        ShowCoinMenu();
        
        menu.SetActive(true);
        
        UpdateCoinsCounter();

        DisableGameUI();

        // With quests disabled the mission panel is hidden; otherwise quest data are reinitialised
        // and refreshed before rewards are checked.
        if (!QuestManager.qenabled)
        {
            mission.SetActive(false);
        }
        else if (QuestManager.instance != null)
        {
            QuestManager.instance.Initialisation();
            QuestManager.instance.UpdateQuestsDatas();

            if (QuestManager.instance.HasQuestsToReward())
            {
                // This toggles the panel, so a panel left open is closed first; opening it
                // unlocks the pending rewards.
                if (missionOpened) instance.OpenCloseMission();
                instance.OpenCloseMission();
            }
        }


        // RATER 
        if (GameManager.instance.ShouldShowRater())
        {
            // The rater is created once, parented to the canvas, stretched to fill it with zero
            // offsets and set to unit scale; later calls reuse Rater.instance.
            if (!Dalmevan.Rater.instance)
            {
                GameObject newRater = Instantiate(raterPrefab);
                newRater.transform.parent = Canvas.transform;
                newRater.transform.position = Vector3.zero;
                newRater.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                newRater.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                newRater.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                newRater.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            Debug.Log("MENU LastScore : " + lastScore);


            // && binds tighter than ||, so this reads (rater exists and lastScore >= 500) or
            // nickname is "ShowRater". For example, lastScore 400 with nickname "Bob" shows the
            // rater button instead.
            if (Dalmevan.Rater.instance && lastScore >= 500 || (savedNickname == "ShowRater"))
            {
                Dalmevan.Rater.instance.Show();
                rater.SetActive(false);
            }
            else
            {
                rater.SetActive(true);
            }

        }
        else
        {
            rater.SetActive(false);
        }
        
        if (QuestManager.instance != null)
        {
            // Slots refresh whenever a QuestManager exists, even when quests are disabled.
            QuestManager.instance.UpdateQuestSlots();
        }
        

        // SET NICKNAME in the InputField
        if (savedNickname != string.Empty)
        {
            // GameObject.Find only sees active objects, so an object named "Nickname" with an
            // InputField must be active at this point.
            GameObject.Find("Nickname").GetComponent<InputField>().text = savedNickname;
        }
        
        //SET BESTSCORE IN SCOREBAR
        
        float nbRealPourcents = GameManager.ScoreIntToPercent(bestScore);
        // The percentage is capped at 100, so the bar never exceeds its full width.
        nbRealPourcents = Mathf.Min(100, nbRealPourcents);

        // "F2" gives two decimals, and values under 10 get a leading zero: 7.5 becomes "07.50" and
        // is shown as "07.50%".
        string newText = nbRealPourcents.ToString("F2");
        if (nbRealPourcents < 10)
        {
            newText = "0" + newText;
        }

        highScoreText.text = newText + "%";
        
        
        // 346.7 is the bar width at 100%, so 50% gives 173.35.
        float highbar_newWidth = 346.7f * (nbRealPourcents / 100f);
        
        Vector3 highScoreText_newPosition = new Vector3(bestScoreTextMargin + highbar_newWidth, highScoreText.transform.localPosition.y, highScoreText.transform.localPosition.z);
        Vector2 newSizeTo = new Vector2(highbar_newWidth, highScoreBar.sizeDelta.y);
        // Tweens only the width over 1 s, from the current size (zero after HideMenu) to the new
        // width, keeping the height.
        DOTween.To(() => highScoreBar.sizeDelta, sizeDelta => highScoreBar.sizeDelta = sizeDelta, newSizeTo, 1f);
        
        // MODE
        buttonNormal.GetComponent<Image>().color = new Color(0, 0, 0, 0.4f);
        // All three buttons are dimmed to 0.4 alpha first; the current mode's button is then
        // raised to 0.6 below.
        buttonHard.GetComponent<Image>().color   = new Color(0, 0, 0, 0.4f);
        buttonInsane.GetComponent<Image>().color = new Color(0, 0, 0, 0.4f);

        buttonNormal.GetComponentInChildren<Text>(true).color = new Color(255, 255, 255, 0.4f);
        buttonHard.GetComponentInChildren<Text>(true).color   = new Color(255, 255, 255, 0.4f);
        buttonInsane.GetComponentInChildren<Text>(true).color = new Color(255, 255, 255, 0.4f);

        // The mode picks the background sprite and the highlighted button; any mode other than
        // HARD or INSANE is treated as normal.
        if (ModeManager.GetMode() == ModeManager.HARD_MODE)
        {
            menuBackground.GetComponent<Image>().sprite = fondHard;
            buttonHard.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            buttonHard.GetComponentInChildren<Text>(true).color = new Color(255, 255, 255, 0.6f);
        }
        else if (ModeManager.GetMode() == ModeManager.INSANE_MODE)
        {
            menuBackground.GetComponent<Image>().sprite = fondInsane;
            buttonInsane.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            buttonInsane.GetComponentInChildren<Text>(true).color = new Color(255, 255, 255, 0.6f);
        }
        else
        {
            menuBackground.GetComponent<Image>().sprite = fondNormal;
            buttonNormal.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            buttonNormal.GetComponentInChildren<Text>(true).color = new Color(255, 255, 255, 0.6f);
        }
        
        
        // Update mode progress bars
        float nbPourcentsNormal = 0;
        if (PlayerPrefs.HasKey("bestScorePC"))
        {
            // A stored percentage under "bestScorePC" wins over converting GameManager's best
            // score.
            nbPourcentsNormal = PlayerPrefs.GetFloat("bestScorePC");
        }
        else
        {
            nbPourcentsNormal = GameManager.ScoreIntToPercent(GameManager.instance.bestScore);
        }
        // Sets the fill's anchorMax to (fraction capped at 1, 0.06); for example, 42% gives (0.42,
        // 0.06).
        buttonNormal.transform.FindChild("Barre").GetComponent<RectTransform>()
            .anchorMax = new Vector2(Mathf.Min(1, nbPourcentsNormal/ 100), 0.06f);
        
        // The hard and insane fills are emptied first and refilled below only when the mode is
        // accessible, so a locked mode shows an empty bar.
        buttonHard.transform.FindChild("Barre").GetComponent<RectTransform>()
            .anchorMax = new Vector2(0, 0);
        
        
        buttonInsane.transform.FindChild("Barre").GetComponent<RectTransform>()
            .anchorMax = new Vector2(0, 0);

        if (ModeManager.instance.CanAccessMode(ModeManager.HARD_MODE))
        {
            // Hides the padlock of an accessible mode; the Hard and Insane blocks follow the same
            // pattern as the normal bar.
            buttonHard.transform.FindChild("Lock").gameObject.SetActive(false);

            float nbPourcentsHard = 0;
            if (PlayerPrefs.HasKey("bestScore_hardPC"))
            {
                nbPourcentsHard = PlayerPrefs.GetFloat("bestScore_hardPC");
            }
            else
            {
                nbPourcentsHard = GameManager.ScoreIntToPercent(GameManager.instance.bestScore_hard);
            }
            buttonHard.transform.FindChild("Barre").GetComponent<RectTransform>()
                .anchorMax = new Vector2(Mathf.Min(1, nbPourcentsHard/ 100), 0.06f);
        }
        
        if (ModeManager.instance.CanAccessMode(ModeManager.INSANE_MODE))
        {
            buttonInsane.transform.FindChild("Lock").gameObject.SetActive(false);

            float nbPourcentsInsane = 0;
            if (PlayerPrefs.HasKey("bestScore_insanePC"))
            {
                nbPourcentsInsane = PlayerPrefs.GetFloat("bestScore_insanePC");
            }
            else
            {
                nbPourcentsInsane = GameManager.ScoreIntToPercent(GameManager.instance.bestScore_insane);
            }
            buttonInsane.transform.FindChild("Barre").GetComponent<RectTransform>()
                .anchorMax = new Vector2(Mathf.Min(1, nbPourcentsInsane/ 100), 0.06f);
        }
        
        

        // Done last, after every menu element is in place; HideMenu switches it back on.
        vignetteEffect.enabled = false;
    }

    /// <summary>
    /// Uses the saved avatar id when set, otherwise a random color prefab. The old children are
    /// destroyed and the new avatar is created under currentAvatar, centred at 0.4 scale. Unity
    /// defers Destroy to the end of the frame, so old and new briefly coexist.
    /// </summary>
    public void DisplayCurrentAvatar() {

        GameObject prefab;

        if (GameManager.instance.avatarIdText != string.Empty)
        {
            prefab = AvatarController.instance.GetInventoryPrefab(GameManager.instance.avatarIdText);
        }
        else
        {
            prefab = AvatarController.instance.GetRandomColorPrefab();
        }

        foreach (Transform child in currentAvatar.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        
        GameObject newAvatar = Instantiate(prefab, Vector3.zero, Quaternion.identity, currentAvatar.transform);
        RectTransform currentAvatarRectTransform = newAvatar.GetComponent<RectTransform>();
        currentAvatarRectTransform.anchoredPosition = Vector2.zero;
        currentAvatarRectTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        
    }

    public void ShowInventoryPopup()
    {
        // Calls the InventoryController on the prefab asset itself, passing the canvas as the
        // parent for what it shows.
        InventoryPopupPrefab.GetComponent<InventoryController>().ShowInventoryPopup(Canvas.transform);
    }
    
    public void ShowBoutique()
    {
        // Reuses the shop popup while it is open; a closed one is left to its delayed destroy.
        if (boutiquePopup == null)
        {
            boutiquePopup = Instantiate(boutiquePopupPrefab, Vector3.zero, Quaternion.identity, Canvas.transform);
            boutiquePopup.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            boutiquePopup.SetActive(true);
        }
        // The "open" bool is set on every call, whether the popup is new or reused.
        boutiquePopup.GetComponent<Animator>().SetBool("open", true);
        
        // Tick quest "Boutique"
        if (QuestManager.instance != null)
        {
            // Counts one "ShopOpen" per call, including reopening a popup that is still live.
            QuestManager.instance.AddData("ShopOpen", 1);
        }
        
        SoundManager.Instance.Play(PaperSoundsEnum.interface_openmenu, null);
    }
    
    /// <summary>
    /// Needs an open shop from ShowBoutique. The field is cleared at once, so a new ShowBoutique
    /// builds a fresh popup while this one finishes its 0.2 s close.
    /// </summary>
    public void HideBoutique()
    {
        boutiquePopup.GetComponent<Animator>().SetBool("open", false);
        GameObject.Destroy(boutiquePopup, 0.2f);
        boutiquePopup = null;
        SoundManager.Instance.Play(PaperSoundsEnum.interface_closemenu, null);
    }

    /// <summary>
    /// index is passed to AchatsPopup.UpdateDatas before activation, so the popup opens with its
    /// data already filled.
    /// </summary>
    public void ShowConfirmAchatPopup(int index)
    {
        if (confirmAchatPopup != null)
        {
            GameObject.Destroy(confirmAchatPopup);
        }
        
        confirmAchatPopup = Instantiate(confirmAchatPopupPrefab, Vector3.zero, Quaternion.identity, Canvas.transform);
        confirmAchatPopup.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        confirmAchatPopup.GetComponent<AchatsPopup>().UpdateDatas(index);
        confirmAchatPopup.SetActive(true);
        confirmAchatPopup.GetComponent<Animator>().SetTrigger("Open");
    }

    /// <summary>
    /// The heart is shown with a "Bounce" trigger while GameManager.extralife is true, and hidden
    /// otherwise.
    /// </summary>
    public void RefreshHearthState()
    {
        if (GameManager.instance.extralife) {
            heart.SetActive(true);
            heart.GetComponent<Animator>().SetTrigger("Bounce");
        } else {
            heart.SetActive(false);
        }
    }

    public void HideControlMenu() {
        controlMenu.SetActive(false);

        SoundManager.Instance.Play(PaperSoundsEnum.interface_closemenu, null);
    }

    /// <summary>
    /// The trigger is chosen from the old state before the flag flips: Close when shown, Open when
    /// hidden.
    /// </summary>
    public void ToggleSubMenus()
    {
        if (subMenusShown)
        {
            subMenusAnimator.SetTrigger("Close");
        }
        else
        {
            subMenusAnimator.SetTrigger("Open");
        }

        subMenusShown = !subMenusShown;
    }

    /// <summary>
    /// currentControl 0 is swipe, 1 the right pad and 2 the left pad. The chosen one gets its
    /// "Selected" child, a white button and 1.15 scale; the others are grey (0.73) at scale 1. Any
    /// other value greys all three.
    /// </summary>
    public void ShowControlMenu(int currentControl) {
        controlMenu.SetActive(true);
        // SWIPE
        if (currentControl == 0)
        {
            swipeContainer.transform.FindChild("Selected").gameObject.SetActive(true);
            swipeContainer.transform.FindChild("Button").GetComponent<Image>().color = new Color(1f, 1f, 1f);
            swipeContainer.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
        }
        else
        {
            swipeContainer.transform.FindChild("Selected").gameObject.SetActive(false);
            swipeContainer.transform.FindChild("Button").GetComponent<Image>().color = new Color(0.73f, 0.73f, 0.73f);
            swipeContainer.transform.localScale = new Vector3(1, 1, 1);
        }
        
        // RIGHT PAD
        if (currentControl == 1)
        {
            rightPadContainer.transform.FindChild("Selected").gameObject.SetActive(true);
            rightPadContainer.transform.FindChild("Button").GetComponent<Image>().color = new Color(1f, 1f, 1f);
            rightPadContainer.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);

        }
        else
        {
            rightPadContainer.transform.FindChild("Selected").gameObject.SetActive(false);
            rightPadContainer.transform.FindChild("Button").GetComponent<Image>().color = new Color(0.73f, 0.73f, 0.73f);
            rightPadContainer.transform.localScale = new Vector3(1, 1, 1);
        }
        
        // LEFT PAD
        if (currentControl == 2)
        {
            leftPadContainer.transform.FindChild("Selected").gameObject.SetActive(true);
            leftPadContainer.transform.FindChild("Button").GetComponent<Image>().color = new Color(1f, 1f, 1f);
            leftPadContainer.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);

        }
        else
        {
            leftPadContainer.transform.FindChild("Selected").gameObject.SetActive(false);
            leftPadContainer.transform.FindChild("Button").GetComponent<Image>().color = new Color(0.73f, 0.73f, 0.73f);
            leftPadContainer.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// GameManager stores the choice first, then the picker redraws to highlight it.
    /// </summary>
    public void ChangeControl(int controle) {
        GameManager.instance.ChangeControl (controle);
        ShowControlMenu(controle);
    }

    /// <summary>
    /// The popup is recentred on every call, but it bounces only when it was not already open, so
    /// repeated calls don't restart the animation.
    /// </summary>
    public void ShowExtraLifeScreen() {
        extraLifeBackground.SetActive(true);
        extraLifePopup.transform.localPosition = Vector3.zero;

        if (!popupExtraLifeOpen)
        {
            extraLifePopup.GetComponent<Animator>().SetTrigger("PlayBounce");
        }
        popupExtraLifeOpen = true;
    }

    public void HideExtraLifeScreen() {
        // "Close" fires only if the popup was open; the background is hidden either way.
        if (popupExtraLifeOpen)
        {
            extraLifePopup.GetComponent<Animator>().SetTrigger("Close");
        }
        popupExtraLifeOpen = false;
        extraLifeBackground.SetActive(false);
    }

    public void UpdateCoinsCounter()
    {
        // For example, 12500 coins display as "12 500 ".
        NbCoinsTxt.text = Dalmevan.Utils.IntToStringSpecial(GameManager.instance.coins);
    }

    public void OpenGallery()
    {
        // Additive loading keeps the current scene loaded under the gallery.
        SceneManager.LoadScene((int)Common.Scenes.Gallery_2019, LoadSceneMode.Additive);
    }
    
    public void ShowMultiplierPopup()
    {
        SoundManager.Instance.Play(PaperSoundsEnum.interface_5prct, null);

        multiplierPopup.SetActive(true);
        multiplierPopup.GetComponent<Animator>().SetTrigger("Open");
        // The popup stays for 3 s, then plays its close animation for 2 s before being
        // deactivated, 5 s in all. An earlier showing's countdown is stopped first.
        if (multiplierHideCoroutine != null) StopCoroutine(multiplierHideCoroutine);
        multiplierHideCoroutine = StartCoroutine(AutoHideMultiplierPopup());
    }
    
    /// <summary>
    /// Stops the countdown and hides the popup at once, with no close animation.
    /// </summary>
    public void ForceHideMultiplierPopup()
    {
        if (multiplierHideCoroutine != null) StopCoroutine(multiplierHideCoroutine);
        multiplierPopup.SetActive(false);
    }
    
    IEnumerator AutoHideMultiplierPopup()
    {
        // WaitForSeconds runs on scaled time, so a timeScale of 0 holds the popup open.
        yield return new WaitForSeconds(3f);
        multiplierPopup.GetComponent<Animator>().SetTrigger("Close");
        yield return new WaitForSeconds(2f);
        multiplierPopup.SetActive(false);
    }
    
    /// <summary>
    /// Toggles the mission panel. Both directions set the Animator's "open" bool and fire "run",
    /// and the chevrons point at 0° when closed and 180° when open. Opening also unlocks any
    /// pending quest rewards and hides the "new" badge, so QuestManager.instance must exist
    /// whenever the panel is opened.
    /// </summary>
    public void OpenCloseMission()
    {
        if (missionOpened)
        {
            mission.GetComponent<Animator>().SetBool("open", false);
            mission.GetComponent<Animator>().SetTrigger("run");

            missionOpened = false;

            missionChevronG.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            missionChevronD.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            
            
        }
        else
        {
            mission.GetComponent<Animator>().SetBool("open", true);
            mission.GetComponent<Animator>().SetTrigger("run");
            
            missionOpened = true;
            missionChevronG.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
            missionChevronD.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);

            
            if (QuestManager.instance.HasQuestsToReward())
            {
                QuestManager.instance.UnlockRewards();
            }
            // The badge is told to hide on every opening, whether or not rewards were pending.
            UIManager.instance.missionNew.GetComponent<Animator>().SetTrigger("Hide");
        }
    }

}
