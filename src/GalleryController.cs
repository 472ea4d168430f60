/*
 * Shows the avatars from AvatarController as a horizontal strip of cards inside a scroll rect and
 * lets the player buy the centred one. ReloadItems builds one card per name at x = (index + 1) ×
 * SnapHorizontalStep. When no drag is active, Update eases the panel toward the nearest card; it
 * also scales and shades each card by its distance from the centre and takes the centred card as
 * CurrentItemIndex. When that index changes, avatarPreviewIsUptodate is cleared, and the next
 * Update rebuilds the large preview and the buy button state once. Purchase spends coins for the
 * current card and then rebuilds the cards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

//-------------------------------------------------------------------------
public class GalleryController : MonoBehaviour
{
    public RectTransform MyPanel;           // must be child of a scrollrect !
    /// <summary>
    /// This is the snap target in slot units. Update clamps it to 1..childCount, because card i
    /// sits at slot i + 1.
    /// </summary>
    float roundedItem;                      // index de la cellule vraiment sélectionnée
    public float SnapHorizontalStep = 100f; // combien d'espace entre les items ?
    public float SnapForce = 10f;           // à quelle force s'accrocher sur les positions fixes ?
    public string CurrentItemName;
    public int CurrentItemIndex;

    public GameObject ItemPrefab;

    //-------------------------------------------------------------------------

    float item0Offset = 0f ;
    /// <summary>
    /// While true, snapping and changes to CurrentItemIndex are suspended.
    /// </summary>
    bool isDragging;
    /// <summary>
    /// Snapping runs only while this is false. startDrag clears it, and only LerpToPosition called
    /// with immediately set makes it true.
    /// </summary>
    bool isSnapped;

    /// <summary>
    /// This is the same list object as AvatarController.instance.names, which Purchase indexes
    /// directly with CurrentItemIndex.
    /// </summary>
    List<string> itemNames;
    /// <summary>
    /// Cleared whenever the current card or its owned state may have changed. Update then rebuilds
    /// the preview once and sets the flag back.
    /// </summary>
    bool avatarPreviewIsUptodate = false;
    /// <summary>
    /// Found once in Start. Update shows exactly one of the two, depending on whether the player
    /// owns the current avatar.
    /// </summary>
    Transform boutonAJOUTER;
    Transform textACHETE;

    //-------------------------------------------------------------------------
    void Start()
    {
        itemNames = AvatarController.instance.names;
        avatarPreviewIsUptodate = false;

        int initialIndex = GetInitialIndex();

        boutonAJOUTER = transform.Find("Preview root/Ajouter/Fond/Button");
        textACHETE = transform.Find("Preview root/Ajouter/Fond/Text ACHETE");

        // Cards must exist before the scroll. ScrollToIndex(0) puts the panel at
        // -SnapHorizontalStep, which centres the first card in slot 1.
        ReloadItems();

        ScrollToIndex(0);
    }

    /// <summary>
    /// Moves the panel so that card index sits at the centre, with no easing. With a step of 100,
    /// index 2 gives x = -300.
    /// </summary>
    void ScrollToIndex(int index)
    {
        roundedItem = index;
        var pos = new Vector2(-(index+1) * SnapHorizontalStep, MyPanel.anchoredPosition.y);
        MyPanel.anchoredPosition = pos;
    }

    /// <summary>
    /// Destroys every descendant of MyPanel and builds one card per name. GetComponentsInChildren
    /// includes the panel itself, hence the check. An owned avatar shows Purchased instead of its
    /// price.
    /// </summary>
    void ReloadItems()
    {
        item0Offset = MyPanel.parent.GetComponent<RectTransform>().rect.width / 2f;

        float itemIndex = 0f;
        float padding = SnapHorizontalStep;
        var allChildren = MyPanel.GetComponentsInChildren<Transform>();
        foreach (Transform t in allChildren)
        {
            if (t.gameObject != MyPanel.gameObject)
            {
                Destroy(t.gameObject);
            }
        }

        for (int i = 0; i < itemNames.Count; ++i)
        {
            var item = GameObject.Instantiate(ItemPrefab, Vector3.zero, Quaternion.identity, MyPanel.transform);

            RectTransform rt = item.GetComponent<RectTransform>();
            var pos = PositionForItem(i, padding);
            rt.anchoredPosition = pos;

            bool hasAvatar = AvatarController.instance.PlayerHasAvatar(itemNames[i]);

            // Prix
            Transform priceSection = item.transform.Find("Blue edge/Content/Price root");
            priceSection.gameObject.SetActive(true);
            priceSection.Find("Price").GetComponent<Text>().text = AvatarController.instance.GetPrice(itemNames[i]).ToString();

            // Purchased
            Transform purchasedSection = item.transform.Find("Blue edge/Content/Purchased");
            purchasedSection.gameObject.SetActive(false);
            if (hasAvatar)
            {
                priceSection.gameObject.SetActive(false);
                purchasedSection.gameObject.SetActive(true);
            }

            Transform xmassection = item.transform.Find("Blue edge/Content/Xmas special");
            // Only a Christmas avatar gets the Xmas badge.
            bool isXmas = AvatarController.instance.GetIsXmasSpecial(itemNames[i]);
            xmassection.gameObject.SetActive(isXmas);

            // Avatar
            var prefab = InventoryPrefab(i);

            Transform content = item.transform.Find("Blue edge/Content/Avatar");
            // The animator on this card copy is disabled, so the avatar stays still on the card;
            // the large preview is a separate instance.
            var avatar = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity, content);
            if (avatar.GetComponentInChildren<Animator>())
            {
                avatar.GetComponentInChildren<Animator>().enabled = false;
            }

            RectTransform avatarRect = avatar.GetComponent<RectTransform>();
            avatarRect.anchoredPosition = Vector2.zero;
            avatarRect.localScale = new Vector3(0.35f, 0.35f, 0.35f);

            Text l  = item.transform.Find("Blue edge/Content/Avatar name").GetComponent<Text>();
            if( l )
            {
                l.text = itemNames[i];
            }
            else
            {
                Debug.LogError("No text component in Avatar");
            }


            itemIndex += 1f;
        }
    }

    //-------------------------------------------------------------------------
    int GetInitialIndex()
    {
        return 0;
    }

    //-------------------------------------------------------------------------
    Transform CurrentItem()
    {
        // Logs an error and returns null when the index is past the last child.
        if( CurrentItemIndex >= MyPanel.childCount )
        {
            Debug.LogError("[Gallery] : l'index demandé est supérieur à la taille de la collection");
            return null;
        }

        return MyPanel.GetChild(CurrentItemIndex);
    }

    //-------------------------------------------------------------------------
    Vector2 PositionForItem(int itemRank, float itemPading)
    {
        // Card 0 sits one step to the right of the panel origin. With a step of 100, rank 2 is at
        // x = 300.
        float posX = (itemRank + 1f) * itemPading;
        Vector2 localPos = new Vector2(posX, 0f);
        return localPos;
    }

    //-------------------------------------------------------------------------
    GameObject InventoryPrefab(int index)
    {
        string name = itemNames[index];
        return AvatarController.instance.GetInventoryPrefab(name);
    }

    //-------------------------------------------------------------------------
    public void OnScrollChanged(Vector2 position)
    {
    }

    /// <summary>
    /// Stops snapping and index tracking; snapping resumes on the first Update after endDrag.
    /// </summary>
    public void startDrag()
    {
        isDragging = true ;
        isSnapped = false ;
    }

    public void endDrag()
    {
        isDragging = false ;
    }

    /// <summary>
    /// Reads names[CurrentItemIndex], so the centred card is the one bought. If SpendCoins
    /// succeeds, the avatar is added, equipped and saved. The cards are rebuilt either way, and
    /// clearing the preview flag refreshes the buy button.
    /// </summary>
    public void Purchase()
    {
        string avatarName = AvatarController.instance.names[CurrentItemIndex];
        var price = AvatarController.instance.GetPrice(avatarName);
        var coinSpent = GameManager.instance.SpendCoins(price);
        if (coinSpent)
        {
            GameManager.instance.inventaire.Add(avatarName);
            GameManager.instance.avatarIdText = avatarName;
            UIManager.instance.DisplayCurrentAvatar();
            GameManager.instance.SaveProgress();
        }
        ReloadItems();
        avatarPreviewIsUptodate = false;
    }

    //-------------------------------------------------------------------------
    void Update()
    {
        // Eases toward the previous target first, then recomputes the nearest slot from the new
        // position and clamps it to 1..childCount. For example, x = -260 with a step of 100 gives
        // 2.6, which rounds to slot 3.
        if (!isDragging && !isSnapped)
        {
            // fix ui items position with lerp
            LerpToPosition(roundedItem, false);
            roundedItem = Mathf.Round(-MyPanel.anchoredPosition.x / SnapHorizontalStep);
            roundedItem = Mathf.Clamp(roundedItem, 1f, MyPanel.childCount);
        }

        // Fractional slot at the viewport centre, in the same units as itemRank.
        var middleItem = -MyPanel.anchoredPosition.x / SnapHorizontalStep;

        // move cells
        for (int i = 0; i < MyPanel.childCount; i++)
        {
            float scaleFactor = 1f;
            float itemRank = i + 1f;

            Transform t = MyPanel.GetChild(i);
            //  find card x position relative on container original place ( 1.0xcurrent , 2.select card, 3.next card)
            float x = Mathf.Abs(middleItem - itemRank);

            // brothers are smaller
            float color = 0.5f;
            // Within one slot of the centre, scale falls from 1 to 0.8 and brightness from 1 to
            // 0.5. At x = 0.5, the scale is 0.8 + 0.2 × (2/1.5 − 1) ≈ 0.867 and the brightness is
            // 1/1.5 ≈ 0.67.
            if (x < 1f)
            {
                scaleFactor = 0.8f + 0.2f * (2f/(1f+x) - 1f);
                color = 1/(1+x);
            }
            else
            {
                scaleFactor = 0.8f;
            }
            // A card within 0.2 slot of the centre is the current one, and its first child's Image
            // serves as the selection marker. The index is taken from it only while no drag is
            // active.
            var isMiddle = x < 0.2f;
            if (isMiddle && !isDragging)
            {
                UpdateCurrentItemIndex(i);
            }

            t.GetChild(0).GetComponent<Image>().enabled = isMiddle;

            if (!avatarPreviewIsUptodate && i == CurrentItemIndex) {
                // Avoid creating a new instance per frame
                avatarPreviewIsUptodate = true;

                Transform previewRoot = transform.Find("Preview root/Preview/Avatar animator");
                for (int j = 0; j < previewRoot.childCount; ++j)
                {
                    Destroy(previewRoot.GetChild(j).gameObject);
                }

                // Ajout d'un avatar dynamique en preview
                GameObject avatarPreview = GameObject.Instantiate(InventoryPrefab(i), Vector3.zero, Quaternion.identity, previewRoot);
                RectTransform avatarPreviewRect = avatarPreview.GetComponent<RectTransform>();
                avatarPreviewRect.anchoredPosition = Vector2.zero;
                avatarPreviewRect.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                //Ếtat du bouton "ADD"
                boutonAJOUTER.gameObject.SetActive(true);
                textACHETE.gameObject.SetActive(false);
                // An owned avatar shows the purchased text in place of the add button.
                bool hasAvatar = AvatarController.instance.PlayerHasAvatar(itemNames[i]);
                if (hasAvatar)
                {
                    boutonAJOUTER.gameObject.SetActive(false);
                    textACHETE.gameObject.SetActive(true);
                }
            }

            t.Find("Avatar").localScale = new Vector2(scaleFactor, scaleFactor);
            // The first Image under the card is tinted grey; zero hue and zero saturation give
            // equal red, green and blue set to the brightness value.
            if (t.GetComponentsInChildren<Image>() != null && t.GetComponentsInChildren<Image>().Length > 0)
            {
                t.GetComponentsInChildren<Image>()[0].color = Color.HSVToRGB(0, 0, color);
            }
        }
    }

    //-------------------------------------------------------------------------
    void UpdateCurrentItemIndex(int newIdx)
    {
        // Returning early on an unchanged index keeps the preview from being rebuilt every frame.
        if (newIdx == CurrentItemIndex)
        {
            return;
        }
        CurrentItemIndex = newIdx;
        avatarPreviewIsUptodate = false;
    }

    //-------------------------------------------------------------------------
    void LerpToPosition(float targetIdx, bool immediately)
    {
        // Without immediately, the panel covers deltaTime × SnapForce of the remaining distance
        // each frame; at 60 fps with a force of 10, that is about 17%. Mathf.Lerp clamps that
        // fraction at 1, so the panel never overshoots.
        float newX = -targetIdx * SnapHorizontalStep ;
        var newPos = new Vector2( newX, MyPanel.anchoredPosition.y);

        if (immediately) {
            MyPanel.anchoredPosition = newPos;    
            isSnapped = true ;
            return;
        }

        float lerpX = Mathf.Lerp(MyPanel.anchoredPosition.x, newX, Time.deltaTime * SnapForce);

        newPos = new Vector2(lerpX, MyPanel.anchoredPosition.y);
    	MyPanel.anchoredPosition = newPos;
    }

    //-------------------------------------------------------------------------
    public void ShowInventoryPopup(Transform parent)
    {
    }

    public void Dismiss()
    {
        // Unloads the gallery scene using its build index from Common.Scenes.
        SceneManager.UnloadScene((int)Common.Scenes.Gallery_2019);
    }
}
