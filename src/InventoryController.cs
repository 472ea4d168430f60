/*
 * Shows the player's avatars as a horizontal row of items on a scrolling panel. Start measures the
 * spacing from a placeholder item, clears the panel and calls Reload. Reload creates or reuses one
 * child per avatar, sets each visible item's state from AvatarController and GameManager, hides
 * the rest, and sizes the panel to fit. The panel is then scrolled to the selected avatar. Dismiss
 * saves progress, plays the close animation and destroys the inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class InventoryController : MonoBehaviour
{

    public RectTransform MyPanel;
    public GameObject ItemPrefab;
    public float SnapForce = 10f;
    public float RelativeMargin = 0.1f;
    
    /// <summary>
    /// Ends up as half of itemPadding, the left margin before item 0.
    /// </summary>
    private float item0Offset;

    private float roundedItem;
    public string CurrentItemName;
    public int CurrentItemIndex;
    public Color PanelOffColor;
    public Color PanelOnColor;
    public RectTransform PlaceHolderRectTransform;

    public Sprite[] playerPrefabs;

    public GameObject InventoryPopupPrefab;
    GameObject inventoryPopup;
    /// <summary>
    /// Distance between item centers: the placeholder width plus RelativeMargin of it. For a width
    /// of 200 and a margin of 0.1 it is 220.
    /// </summary>
    float itemPadding;

    private bool isDragging;

    public static InventoryController instance;

    List<int> avatarArray = new List<int>();

    /// <summary>
    /// Position of the current avatar among visible items only, which is the index ScrollToIndex
    /// expects.
    /// </summary>
    int selectedAvatarIndex;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        item0Offset = MyPanel.parent.GetComponent<RectTransform>().rect.width / 2f;
        // Must be measured before Reload, which destroys the placeholder.
        itemPadding = (1 + RelativeMargin) * PlaceHolderRectTransform.rect.width;
        item0Offset = 0.5f * itemPadding;

        // Empties the panel, so the first Reload instantiates a fresh item for every avatar.
        MyPanel.DetachChildren();

        UIManager.instance.currentInventory = this;

        Reload();

       
        ScrollToIndex(selectedAvatarIndex);
    }

    public void Reload()
    {

        // Counts only the items that stay visible, so visible items are packed with no gaps where
        // hidden avatars were.
        int itemIdx = 0;

        avatarArray.Clear();

        List<string> avatarIds = AvatarController.instance.names;

        for (int i = 0; i < avatarIds.Count; i++)
        {
            string avatarID = avatarIds[i];
            avatarArray.Add(i);
            GameObject item = null;
            // Reused children keep their existing AvatarID and position; only newly created items
            // get them set.
            if (MyPanel.childCount > i)
            {
                item = MyPanel.GetChild(i).gameObject;
            }
            else
            {
                item = Instantiate(ItemPrefab,
                                   Vector3.zero,
                                   Quaternion.identity,
                                   MyPanel.transform);

                RectTransform itemRect = item.GetComponent<RectTransform>();
                item.GetComponentInChildren<InventoryItemController>().AvatarID = avatarID;

                // Uses itemIdx before it is incremented, so this item takes the next free slot.
                Vector2 itemPosition = PositionForItem(itemIdx);

                itemRect.anchoredPosition = itemPosition;

            }

            // ownsAvatar holds PlayerHasAvatar, so ic.Purchasable ends up true for avatars the
            // player does not own.
            bool ownsAvatar = AvatarController.instance.PlayerHasAvatar(avatarID);

            bool noAvatarSelected =
               GameManager.instance.avatarIdText == null || GameManager.instance.avatarIdText.Length == 0;

            bool isCurrentAvatar = avatarID == GameManager.instance.avatarIdText;

            // When no avatar is saved, the random-color avatar is shown as selected.
            if (avatarID == "id_RANDCOLOR" && noAvatarSelected)
            {
                isCurrentAvatar = true;
            }

            bool isEventSpecial = AvatarController.instance.GetIsEventSpecial(avatarID);
            bool isScoreLocked = AvatarController.instance.GetIsUnlockableByScore(avatarID);
            bool isScoreUnlocked = AvatarController.instance.IsUnlockedAvatar(avatarID);
            bool isAvailable = AvatarController.instance.IsAvailable(avatarID);

            // Avatars that are neither available nor owned are deactivated and take no slot.
            if (isAvailable || ownsAvatar)
            {
                itemIdx++;
                InventoryItemController ic = item.GetComponent<InventoryItemController>();
                ic.Purchasable = !ownsAvatar;
                ic.Selected = isCurrentAvatar;
                ic.BannerVisible = isEventSpecial && !ownsAvatar;
                ic.IsUnlockableByScore = isScoreLocked;
                ic.IsLocked = isScoreLocked && !isScoreUnlocked;
                ic.UnlockScore = AvatarController.instance.GetUnlockScore(avatarID);

                if (isCurrentAvatar)
                {
                    selectedAvatarIndex = itemIdx - 1;
                }

            }
            else
            {
                item.SetActive(false);
            }

        }

        // With 5 visible items, padding 220 and offset 110, the width is 2×110 + 4×220 = 1100.
        MyPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 2*item0Offset + (itemIdx - 1)*itemPadding);


        if (PlaceHolderRectTransform != null)
        {
            Destroy(PlaceHolderRectTransform.gameObject);
        }
    }

    private void Clear()
    {

        for (int i = 0; i < MyPanel.childCount; i++)
        {
            Destroy(MyPanel.GetChild(i).gameObject);
        }

    }

    private void ScrollToIndex(int index)
    {
        roundedItem = index;
        // For index 2 with padding 220 and offset 110, the panel moves to x = −440 − 110 = −550.
        Vector2 currentPosition = new Vector2(-index *
                                              itemPadding - item0Offset
                                              , MyPanel.anchoredPosition.y);

        MyPanel.anchoredPosition = currentPosition;
    }

    private Vector2 PositionForItem(int itemRank)
    {
        // For item 2 with padding 220 and offset 110, x = 110 + 440 = 550.
        float x = item0Offset +
                  itemRank * itemPadding;

        Vector2 pos = new Vector2(x, 0f);

        return pos;
    }

    public void OnScrollChanged(Vector2 position)
    {

    }

    public void startDrag()
    {
        isDragging = true;
    }

    public void endDrag()
    {
        isDragging = false;
    }

    void FixedUpdate()
    {
    }

    private void UpdateCurrentItemIndex(int newIdx)
    {
    }

    private void LerpToPosition(float targetIdx, bool immediately)
    {
        Vector2 targetPosition = PositionForItem((int)targetIdx);

        if (immediately)
        {
            MyPanel.anchoredPosition = targetPosition;
            return;
        }


        float x = Mathf.Lerp(MyPanel.anchoredPosition.x,
                       targetPosition.x,
                       Time.deltaTime * SnapForce);

        targetPosition = new Vector2(x, MyPanel.anchoredPosition.y);

        MyPanel.anchoredPosition = targetPosition;
    }

    public void ShowInventoryPopup(Transform parent)
    {
        // At most one popup exists at a time; a second call does nothing while one is open.
        if (inventoryPopup)
        {
            return;
        }

        inventoryPopup = Instantiate(InventoryPopupPrefab,
                           Vector3.zero,
                           Quaternion.identity,
                           parent);

        inventoryPopup.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        SoundManager.Instance.Play(PaperSoundsEnum.interface_openmenu);
    }

    public void OpenGallery()
    {
        UIManager.instance.OpenGallery();
    }

    public void Dismiss()
    {

        SoundManager.Instance.Play(PaperSoundsEnum.interface_closemenu);

        GameManager.instance.SaveProgress();

        UpdateCurrentItemIndex(CurrentItemIndex);
        GetComponent<Animator>().SetTrigger("Close");
        UIManager.instance.DisplayCurrentAvatar();
        // The delay of 0.7 seconds leaves time for the Close animation before the object is
        // removed.
        Destroy(gameObject, 0.7f);
        inventoryPopup = null;
    }
}
