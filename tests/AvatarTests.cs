using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AvatarTests
{
    // Avatars in the example's list: 0 RANDCOLOR, 1 CAT (500), 2 ROBOT (2000), 3 NINJA (score 50%), 4 SANTA (Christmas).
    static InventoryItemController Item(int i)
    {
        return InventoryController.instance.MyPanel.GetChild(i).GetComponent<InventoryItemController>();
    }

    static void OpenInventory(int coins)
    {
        Session.ToMenu();
        GameManager.instance.coins = coins;
        Session.Run("call UIManager UIManager.ShowInventoryPopup", "wait 0.1");
    }

    static bool Exists(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// Open the skins, buy the cat with coins, select it, dismiss: the menu shows it and a relaunch keeps it.
    /// </summary>
    [Fact]
    public void InventoryBuysAndSelectsAnAvatarThenDismisses()
    {
        Session.Play(() =>
        {
            OpenInventory(600);
            Assert.True(Item(0).Selected);
            Assert.False(Item(4).gameObject.activeSelf);
            Assert.True(Item(1).Purchasable);
            Item(1).OnAddButtonClicked();
            Assert.True(Item(1).ConfirmationPanelVisible);
            Item(1).OnOkButtonClicked();
            Assert.Equal(100, GameManager.instance.coins);
            Assert.False(Item(1).Purchasable);
            Item(1).OnItemSelectClicked();
            Assert.Equal("id_CAT", GameManager.instance.avatarIdText);
            Assert.True(Item(1).Selected);
            Assert.False(Item(0).Selected);
            Session.Run("call Close InventoryController.Dismiss", "wait 1");
            Assert.False(Exists("Inventory popup(Clone)"));
            Assert.Equal("Inventory id_CAT(Clone)", Session.Find("CurrentAvatar").transform.GetChild(0).name);
            Session.Launch(false);
            Assert.Equal("id_CAT", GameManager.instance.avatarIdText);
            Assert.Contains("id_CAT", GameManager.instance.inventaire);
        });
    }

    /// <summary>
    /// The confirm panel closes itself 3 s after the last opening; Cancel closes it at once.
    /// </summary>
    [Fact]
    public void ConfirmPanelAutoDismissesAndCancels()
    {
        Session.Play(() =>
        {
            OpenInventory(0);
            Item(1).OnAddButtonClicked();
            Session.Run("wait 2");
            Item(1).OnAddButtonClicked();
            Session.Run("wait 2");
            Assert.True(Item(1).ConfirmationPanelVisible);
            Session.Run("wait 1.1");
            Assert.False(Item(1).ConfirmationPanelVisible);
            Item(2).OnAddButtonClicked();
            Item(2).OnCancelButtonClicked();
            Assert.False(Item(2).ConfirmationPanelVisible);
        });
    }

    /// <summary>
    /// Too few coins: nothing is spent or added and the shop opens.
    /// </summary>
    [Fact]
    public void BuyingWithoutEnoughCoinsOpensTheShop()
    {
        Session.Play(() =>
        {
            OpenInventory(499);
            Item(1).OnAddButtonClicked();
            Item(1).OnOkButtonClicked();
            Assert.Equal(499, GameManager.instance.coins);
            Assert.DoesNotContain("id_CAT", GameManager.instance.inventaire);
            Assert.True(Item(1).Purchasable);
            Session.Run("wait 0.1");
            Assert.True(Exists("Boutique popup(Clone)"));
        });
    }

    /// <summary>
    /// The ninja counts as owned but stays locked below 50% (a best score of 3200); other avatars never unlock by score.
    /// </summary>
    [Fact]
    public void ScoreLockedAvatarUnlocksAtItsScore()
    {
        Session.Play(() =>
        {
            OpenInventory(0);
            Assert.False(Item(3).Purchasable);
            Assert.True(Item(3).IsUnlockableByScore);
            Assert.True(Item(3).IsLocked);
            Assert.Equal("Reach 50% to unlock", Item(3).transform.Find("Lock panel/Text/50% (1)").GetComponent<Text>().text);
            GameManager.instance.bestScore = 3199;
            InventoryController.instance.Reload();
            Assert.True(Item(3).IsLocked);
            GameManager.instance.bestScore = 3200;
            InventoryController.instance.Reload();
            Assert.False(Item(3).IsLocked);
            Assert.False(AvatarController.instance.IsUnlockedAvatar("id_CAT"));
        });
    }

    /// <summary>
    /// Choosing the random colour stores an empty avatar id, which shows the random colour as selected.
    /// </summary>
    [Fact]
    public void RandomColourIsStoredAsNoAvatar()
    {
        Session.Play(() =>
        {
            OpenInventory(0);
            GameManager.instance.avatarIdText = "id_ROBOT";
            InventoryController.instance.Reload();
            Assert.False(Item(0).Selected);
            Item(0).OnItemSelectClicked();
            Assert.Equal(string.Empty, GameManager.instance.avatarIdText);
            Assert.True(Item(0).Selected);
            Assert.False(Item(2).Selected);
        });
    }

    // The gallery's scroll view as a finger drags it: the panel moves, then snaps when released.
    static void Drag(GalleryController g, float x)
    {
        g.startDrag();
        g.MyPanel.anchoredPosition = new Vector2(x, 0);
        g.endDrag();
        Session.Run("wait 1");
    }

    static bool Owned(GalleryController g, int i)
    {
        return g.MyPanel.GetChild(i).Find("Blue edge/Content/Purchased").gameObject.activeSelf;
    }

    /// <summary>
    /// Gallery from the skins: browse to the cat, preview it, buy it with coins, close the scene.
    /// </summary>
    [Fact]
    public void GalleryBrowsesPreviewsBuysAndCloses()
    {
        Session.Play(() =>
        {
            OpenInventory(600);
            Session.Run("call Gallery InventoryController.OpenGallery", "wait 0.5");
            GalleryController g = Session.Find("Gallery").GetComponent<GalleryController>();
            Assert.True(Session.Find("Menu").activeInHierarchy);
            Assert.True(Owned(g, 0));
            Assert.False(Owned(g, 1));
            Assert.False(Session.Find("Preview root/Ajouter/Fond/Button").activeSelf);
            Drag(g, -210);
            Assert.Equal(1, g.CurrentItemIndex);
            Assert.Equal(-200f, g.MyPanel.anchoredPosition.x, 0);
            Assert.Equal("Inventory id_CAT(Clone)", Session.Find("Avatar animator").transform.GetChild(0).name);
            Assert.True(Session.Find("Preview root/Ajouter/Fond/Button").activeSelf);
            Session.Run("call Ajouter/Fond/Button GalleryController.Purchase", "wait 0.5");
            Assert.Equal(100, GameManager.instance.coins);
            Assert.Equal("id_CAT", GameManager.instance.avatarIdText);
            Assert.True(Owned(g, 1));
            Assert.True(Session.Find("Text ACHETE").activeSelf);
            Session.Run("call Gallery/Close GalleryController.Dismiss", "wait 0.1");
            Assert.Empty(Object.FindObjectsOfType<GalleryController>());
            Assert.Equal("Inventory id_CAT(Clone)", Session.Find("CurrentAvatar").transform.GetChild(0).name);
        });
    }

    /// <summary>
    /// A released drag snaps to the nearest card, kept between the first and the last; buying
    /// without enough coins adds nothing and opens the shop.
    /// </summary>
    [Fact]
    public void GallerySnapsWithinItsCardsAndNeedsCoins()
    {
        Session.Play(() =>
        {
            OpenInventory(499);
            Session.Run("call Gallery InventoryController.OpenGallery", "wait 0.1");
            GalleryController g = Session.Find("Gallery").GetComponent<GalleryController>();
            Drag(g, -5000);
            Assert.Equal(4, g.CurrentItemIndex);
            Drag(g, 300);
            Assert.Equal(0, g.CurrentItemIndex);
            Drag(g, -180);
            g.Purchase();
            Session.Run("wait 0.1");
            Assert.Equal(499, GameManager.instance.coins);
            Assert.False(Owned(g, 1));
            Assert.Equal(string.Empty, GameManager.instance.avatarIdText);
            Assert.True(Exists("Boutique popup(Clone)"));
        });
    }
}
