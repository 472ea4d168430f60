/*
 * Drives one avatar tile in the inventory shop. Each state property writes a bool to the tile's
 * Animator and keeps a field with the same value. Selecting sets the game's avatar text and
 * reloads the inventory. The add button opens a confirm panel that closes itself after three
 * seconds. OK spends coins and, on success, records, saves and updates quests, then reloads in
 * every case. AvatarID should be set before Purchasable or IsLocked, because their fade step uses
 * the avatar image and animator found when AvatarID builds the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InventoryItemController : MonoBehaviour {
	private Animator animator;

	private Animator avatarAnimator;
	private Image avatarImage;

	/// <summary>
	/// These are Animator parameter names; each setter below writes one of them as a bool, so they
	/// must match parameters in the tile's controller.
	/// </summary>
	private static string kConfirmPurchaseOpenAnimVar = "confirmPurchaseOpen";
	private static string kPurchasableState = "purchasable";
	private static string kSelectedAnimVar = "selected";
	private static string kBannerVisibleAnimVar = "bannerVisible";
	private static string kLockVisibleAnimVar = "unlockable";
	private static string kLockedAnimVar = "locked";

	public Text priceText;
	public GameObject xmasBanner;
	public GameObject valentineBanner;

	/// <summary>
	/// These are the target alphas for the crossfade in updateAvatarAnimationAndFade; both are 1.0,
	/// so either branch ends at full opacity.
	/// </summary>
	private static float fadeOutAlpha = 1.0f;
	private static float fadeInAlpha = 1.0f;

	/// <summary>
	/// Set when the timer starts and cleared only by stopAutodismissConfirmPanelTimer, so it can
	/// stay non-null after the coroutine has finished.
	/// </summary>
	private Coroutine autoDismissConfirmPanelCoroutine = null;

	private bool purchasable = false;
	private bool selected = false;
	private bool confirmationPanelVisible = false;
	private string avatarID;
	private bool bannerVisible = false;
	private int price;
	private bool isUnlockableByScore = false;
	private bool isLocked = false;
	private int unlockScore;

    void Awake()
    {
        // The animator has to be cached first, because the two setters that follow call
        // animator.SetBool.
        animator = GetComponent<Animator>();
		ConfirmationPanelVisible = false;
		Selected = false;
    }

	public void OnItemSelectClicked()
	{
        SoundManager.Instance.Play(PaperSoundsEnum.interface_selectskin, null);

        Debug.Log("CLICK !");
        // The random-colour entry stores an empty avatar text instead of its own ID.
        if (avatarID == "id_RANDCOLOR")
        {
            GameManager.instance.avatarIdText = string.Empty;
        }
        else
        {
            GameManager.instance.avatarIdText = avatarID;
        }
        InventoryController.instance.Reload();
    }

	public void OnAddButtonClicked()
	{
        ConfirmationPanelVisible = true;
		// Stopping before starting means repeated taps restart a full three-second wait from the
		// latest tap, with only one timer running.
		stopAutodismissConfirmPanelTimer();
		startAutodismissConfirmPanelTimer();
	}

	private void stopAutodismissConfirmPanelTimer()
	{
		if (autoDismissConfirmPanelCoroutine != null) {
			// Stopping by name matches the string-based StartCoroutine, which is the only way this
			// coroutine is started.
			StopCoroutine("AutoDismissConfirmPanel");
			autoDismissConfirmPanelCoroutine = null;
		}
	}

	private void startAutodismissConfirmPanelTimer()
	{
		autoDismissConfirmPanelCoroutine = StartCoroutine("AutoDismissConfirmPanel");
	}

	private IEnumerator AutoDismissConfirmPanel() {
		yield return new WaitForSeconds(3);
		// Going through the property also clears the coroutine field.
		ConfirmationPanelVisible = false;
	}

	public void OnOkButtonClicked()
	{
        // The price is read again from AvatarController rather than from the cached Price value.
        int price = AvatarController.instance.GetPrice(avatarID);

        bool success = GameManager.instance.SpendCoins(price);

        if( success )
        {
            AnalyticsManager.LogAvatarPurchase(this.avatarID, price);
            GameManager.instance.inventaire.Add(avatarID);
		    GameManager.instance.SaveProgress();

		    QuestManager.instance.IncrementPersistantCounter("AvatarBuy", 1);
		    QuestManager.instance.CheckCurrentQuestResolved();
		    QuestManager.instance.UpdateQuestsDatas();
        }

		// The reload runs whether or not SpendCoins succeeded, so the tile is rebuilt in both
		// cases.
		InventoryController.instance.Reload();
	}

    public void OnCancelButtonClicked()
	{
        ConfirmationPanelVisible = false;
	}

	public bool Purchasable
	{
		set
		{
			animator.SetBool(kPurchasableState, value);
			// Purchasable tiles also show the banner, and hiding it with false follows the same
			// path.
			BannerVisible = value;
			purchasable = value;
			// The field is assigned before this call because the fade check reads Purchasable.
			updateAvatarAnimationAndFade();
		}
		get
		{
			return purchasable;
		}
	}

	public bool Selected
	{
		set
		{
			animator.SetBool(kSelectedAnimVar, value);
			selected = value;
		}
		get
		{
			return selected;
		}
	}

	public bool ConfirmationPanelVisible
	{
		set
		{
			// Hiding always cancels a pending timer, so it cannot fire again after a manual close.
			if (value == false)
				stopAutodismissConfirmPanelTimer();

			animator.SetBool(kConfirmPurchaseOpenAnimVar, value);
			confirmationPanelVisible = value;
		}
		get
		{
			return confirmationPanelVisible;
		}
	}

	public string AvatarID {
		set {
			GameObject avatarPrefab = AvatarController.instance.GetInventoryPrefab(value);
			if (avatarPrefab != null) {
				// The prefab is placed under the "Avatar" child and centred there; the image and
				// animator used for fading come from that child.
				GameObject avatarInstance = Instantiate(avatarPrefab, Vector3.zero, Quaternion.identity, transform.Find("Avatar"));
				RectTransform rectTransform = avatarInstance.GetComponent<RectTransform>();
				rectTransform.anchoredPosition = Vector2.zero;

				avatarImage = transform.FindChild("Avatar").GetComponentInChildren<Image>();
				avatarAnimator = transform.FindChild("Avatar").GetComponentInChildren<Animator>();
			}

			// The price is loaded even when no inventory prefab exists for the ID.
			loadAndDisplayPrice(value);
			avatarID = value;
		}
		get {
			return avatarID;
		}
	}

	private void loadAndDisplayPrice(string avatarID)
	{
		Price = AvatarController.instance.GetPrice(avatarID);
	}

	public bool BannerVisible
	{
		set {
			animator.SetBool(kBannerVisibleAnimVar, value);
			bannerVisible = value;

			// Passing false leaves the seasonal banner objects in their current active state.
			if (value == true) {
				xmasBanner.SetActive(AvatarController.instance.IsCurrentEvent(SpecialEvent.Christmas));
				valentineBanner.SetActive(AvatarController.instance.IsCurrentEvent(SpecialEvent.StValentin));
			}
		}
		get {
			return bannerVisible;
		}
	}

	public int Price {
		set {
			priceText.text = Dalmevan.Utils.IntToStringSpecial(value);
			price = value;
		}
		get {
			return price;
		}
	}

	public bool IsUnlockableByScore {
		set {
			animator.SetBool(kLockVisibleAnimVar, value);
			isUnlockableByScore = value;
		}
		get {
			return isUnlockableByScore;
		}
	}

	public bool IsLocked {
		set {
			animator.SetBool(kLockedAnimVar, value);
			isLocked = value;
			updateAvatarAnimationAndFade();
		}
		get {
			return isLocked;
		}
	}

	private void updateAvatarAnimationAndFade() {
		// This reduces to Purchasable || IsLocked. For example, a tile that is not purchasable but
		// is locked fades and stops its animator, while an owned, unlocked avatar keeps animating.
		bool shouldFadeOutAvatar = Purchasable || (!Purchasable && IsLocked);
		avatarImage.CrossFadeAlpha(shouldFadeOutAvatar ? fadeOutAlpha : fadeInAlpha, 0.2f, true);
		avatarAnimator.enabled = !shouldFadeOutAvatar;
	}

	public int UnlockScore {
		set
		{
			unlockScore = value;
			Lean.Localization.LeanTranslation translation = Lean.Localization.LeanLocalization.GetTranslation("_TO_UNLOCK");
			if (translation != null)
			{
				Text title = this.transform.FindChild("Lock panel/Text/50% (1)").GetComponent<Text>();
				// The {X} placeholder receives the score; for example, 40 replaces {X} with "40".
				title.text = translation.Text.Replace("{X}", value.ToString());
			}

			// The percentage label is written even without a translation; for example, 40 shows
			// "40%".
			Text display = this.transform.FindChild("Lock panel/Text/50%").GetComponent<Text>();
			display.text = value + "%";
		}
		get
		{
			return unlockScore;
		}
	}
}
