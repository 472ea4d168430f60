using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    // Bundles in the example's catalogue: 0 coins500 $0.99, 1 coins3000 $2.99 (popular),
    // 2 coins10000 $6.99 (best offer, ads free), 3 noads $1.99 (0 coins, ads free).
    static void OpenShop()
    {
        Session.ToMenu();
        Session.Run("call UIManager UIManager.ShowBoutique", "wait 0.1");
    }

    static string Text(string path)
    {
        return Session.Find(path).GetComponent<Text>().text;
    }

    static bool Exists(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// Shop from the menu: the store's prices and titles, an unpaid buy grants nothing, a paid one
    /// adds the coins and shows the confirm popup, then the shop closes.
    /// </summary>
    [Fact]
    public void ShopShowsTheCatalogueBuysAndCloses()
    {
        Session.Play(() =>
        {
            OpenShop();
            Assert.Equal("$2.99", Text("Item1/Price"));
            Assert.Equal("3000 Coins ", Text("Item1/Name"));
            Assert.Equal("3 000 ", Text("Item1/Coins"));
            Assert.True(Session.Find("Item1/Popular").activeSelf);
            Assert.False(Session.Find("Item1/Best offer").activeSelf);
            Assert.True(Session.Find("Item2/Ads free").activeSelf);
            Session.Run("call Item0 BoutiqueItem.Buy", "wait 0.1");
            Assert.Equal(0, GameManager.instance.coins);
            Assert.False(Exists("Confirm achat popup(Clone)"));
            StandInStore.PayNext = true;
            Session.Run("call Item1 BoutiqueItem.Buy", "wait 0.1");
            Assert.Equal(3000, GameManager.instance.coins);
            Assert.Equal("3 000 ", Session.Run("print NbCoins").TrimEnd('\n'));
            Assert.Equal("3000", Text("Confirm achat popup(Clone)/NbCoins"));
            Assert.False(GameManager.instance.noAds);
            Session.Run("call \"Boutique popup(Clone)/Close\" BoutiqueManager.Dismissed", "wait 0.3");
            Assert.False(Exists("Boutique popup(Clone)"));
            Session.Launch(false);
            Assert.Equal(3000, GameManager.instance.coins);
        });
    }

    /// <summary>
    /// The ads-free bundle sets noAds, hides the corner banner and the shop's ads-free badges; its
    /// confirm popup shows the bundle's name instead of coins.
    /// </summary>
    [Fact]
    public void AdsFreeBundleRemovesAdsAndTheCornerBanner()
    {
        Session.Play(() =>
        {
            OpenShop();
            Assert.True(Session.Find("AdsFree").GetComponent<Image>().enabled);
            StandInStore.PayNext = true;
            Session.Run("call Item3 BoutiqueItem.Buy", "wait 0.1");
            Assert.True(GameManager.instance.noAds);
            Assert.Equal(0, GameManager.instance.coins);
            Assert.Equal(0, Session.Find("AdsFree").GetComponent<AdsFreeCornerBannerController>().visible);
            Assert.False(Session.Find("AdsFree").GetComponent<Image>().enabled);
            Assert.Equal("No Ads ", Text("Confirm achat popup(Clone)/NbCoins"));
            Assert.False(Session.Find("Confirm achat popup(Clone)/Coin").activeSelf);
            Session.Run("call \"Boutique popup(Clone)/Close\" BoutiqueManager.Dismissed", "wait 0.3", "call UIManager UIManager.ShowBoutique", "wait 0.1");
            Assert.False(Session.Find("Item2/Ads free").activeSelf);
            Session.Launch(false);
            Assert.True(GameManager.instance.noAds);
        });
    }

    /// <summary>
    /// Restore runs only on Apple builds: on the stand-in's Android it is refused, as an iPhone
    /// build it shows and asks the store, which has nothing to give back.
    /// </summary>
    [Fact]
    public void RestoreAsksTheStoreOnlyOnApplePlatforms()
    {
        Session.Play(() =>
        {
            OpenShop();
            Assert.Contains("Not supported on this platform", Session.Logged(() => Session.Run("call Restore BoutiqueManager.Restore", "wait 0.1")));
            Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                Session.Run("call \"Boutique popup(Clone)/Close\" BoutiqueManager.Dismissed", "wait 0.3", "call UIManager UIManager.ShowBoutique", "wait 0.1");
                Assert.True(Session.Find("Restore").activeSelf);
                string log = Session.Logged(() => Session.Run("call Restore BoutiqueManager.Restore", "wait 0.1"));
                Assert.Contains("RestorePurchases started", log);
                Assert.Contains("RestorePurchases continuing: True", log);
            }
            finally { Application.platform = RuntimePlatform.Android; }
            Assert.Equal(0, GameManager.instance.coins);
        });
    }
}
