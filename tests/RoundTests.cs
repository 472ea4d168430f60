/*
 * Each test plays whole rounds through Session. Every test runs inside Session.Play and starts or
 * ends rounds with the PlayerTests helpers brought in by the static import. It moves game time
 * forward with "wait" commands and then checks UI text, which objects are active, GameManager
 * fields and PlayerPrefs. Text and Active look objects up by path through Session.Find.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerTests;

/// <summary>
/// A round (StartGame to the menu), its end screen, and the ads with the extra life.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Reads the UI Text found at a path; if the object has no Text component, the test fails with
    /// a NullReferenceException.
    /// </summary>
    static string Text(string path) { return Session.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent counts as inactive even when
    /// it is active itself.
    /// </summary>
    static bool Active(string name) { return Session.Find(name).activeInHierarchy; }

    [Fact]
    public void ADyingBotDropsDiamondsThatTheHumanPicksUp()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            // The diamond count is saved before a non-fresh Launch, because Launch(false) keeps
            // the data folder that a fresh launch would delete.
            PlayerPrefs.SetInt("diamonds", 1);
            PlayerPrefs.Save();
            Session.Launch(false);
            StartRound(1, "Bob", false);
            Assert.True(Active("DiamondCounter"));
            // Walking onto the nearest bot's trail cell must spawn SpawnedDiamondController
            // objects, which the next assert checks.
            Trail trail = NearestBotTrail();
            Walk(trail.currentCellId);
            Assert.NotEmpty(Object.FindObjectsOfType<SpawnedDiamondController>());
            // The cells are searched for haveDiamond only after 0.6 s of game time; First() throws
            // and fails the test if no cell has a diamond by then.
            Session.Run("wait 0.6");
            Cell diamond = CellManager.instance.cellsList.Where(c => c.haveDiamond).OrderBy(c => Dist(c.id, Human.currentCellId)).First();
            Walk(diamond.id);
            Assert.Equal("1", Text("DiamondCounter/Text"));
            Assert.False(diamond.haveDiamond);
            // The human dies after the pickup, so the end panel shows the one diamond, and
            // DiamondCoins reads 5 once padding is trimmed.
            DieOnOwnTrail();
            Assert.Equal("1", Text("Diamonds/Diamond"));
            Assert.Equal("5", Text("DiamondCoins").Trim());
        });
    }

    [Fact]
    public void FivePercentShowsTheMultiplierThatMultipliesTheCoins()
    {
        Session.Play(() =>
        {
            StartRound(3);
            FreezeBots();
            // With the bots frozen, these four moves must capture enough area for
            // ScoreIntToPercent to reach 5.
            Go(2, 12); Go(3, 30); Go(0, 12); Go(1, 29);
            Assert.True(GameManager.ScoreIntToPercent(Human.score) >= 5);
            Assert.True(Active("MultiplierPopup"));
            // The popup must close within 5.1 s on its own.
            Session.Run("wait 5.1");
            Assert.False(Active("MultiplierPopup"));
            Session.Run("call GameManager GameManager.ReturnToHome", "wait 4");
            Assert.True(Active("GameOverPanel/Multiplier"));
            // The multiplier's digits sit in two Text objects that are joined before parsing, so
            // "1" and "0" would give 10.
            int multiplier = int.Parse(Text("Multiplier/Text1") + Text("Multiplier/Text2"));
            int total = int.Parse(Text("ScoreCoins")) + int.Parse(Text("KillCoins"));
            // Coins must equal (score coins + kill coins) × multiplier, so 30 + 6 at ×2 gives 72.
            Assert.Equal(total * multiplier, GameManager.instance.coins);
            Assert.Equal((total * multiplier).ToString(), Text("TotalCoins"));
        });
    }

    [Fact]
    public void AllTheBoardWinsTheRoundAfterThreeSeconds()
    {
        Session.Play(() =>
        {
            StartRound();
            GameManager.instance.enableDiamonds = true;
            FreezeBots();
            // A score of 6400 must show as "100" on the end panel, the whole board.
            Human.score = 6400;
            Session.Run("call GameManager GameManager.UpdateScore");
            Transform victory = GameObject.Find("Victory(Clone)").transform;
            Assert.Equal(1f, victory.localPosition.z);
            Session.Run("wait 0.02");
            float y = victory.position.y;
            Session.Run("wait 1");
            Assert.NotEqual(0f, victory.localPosition.y);
            Assert.InRange(victory.position.y, y - 0.2f, y + 0.2f);
            // The waits add up to 0.02 + 1 + 1.9 = 2.92 s with the player still present, then 3.12
            // s with it gone, which brackets the three-second win.
            Session.Run("wait 1.9");
            Assert.NotNull(CellManager.instance.mainPlayer);
            Session.Run("wait 0.2");
            Assert.Null(CellManager.instance.mainPlayer);
            Assert.Null(GameObject.Find("Victory(Clone)"));
            Assert.Empty(Object.FindObjectsOfType<SpawnedDiamondController>());
            Assert.Equal("100", Text("GameOverPanel/Score"));
        });
    }

    [Fact]
    public void TheEndScreenCountsTheCoinsAndGoesBackToTheMenuAfterTwentySeconds()
    {
        Session.Play(() =>
        {
            StartRound();
            FreezeBots();
            Go(0, 4); Go(3, 3); Go(2, 4); Go(1, 2);
            DieOnOwnTrail();
            // Split(": ")[1] keeps the text between the first and second separator of the printed
            // panel.
            Assert.Equal("0.39 | 0 | 8 | 20 | 3  | 0  | 3  | 0.39%", Session.Run("print GameOverPanel").Trim().Split(": ")[1]);
            // nbParties must rise between 19.5 s and 20.1 s, the automatic return to the menu.
            Session.Run("wait 19.5");
            Assert.Equal(0, GameManager.instance.nbParties);
            Session.Run("wait 0.6");
            Assert.Equal(1, GameManager.instance.nbParties);
            Assert.Equal(25, PlayerPrefs.GetInt("bestScore"));
            Assert.Equal(3, PlayerPrefs.GetInt("coins"));
            Session.Run("wait 1.1");
            Assert.False(Active("GameOverTransition"));
            Assert.False(Active("GameOverPanel"));
            Assert.StartsWith("Menu (active): Bob | PLAY | 00.39%", Session.Run("print Menu"));
            StartRound(1, "Bob", false);
            DieOnOwnTrail();
            // A tap skips the twenty-second wait, and bestScore stays 25 after the second round.
            Session.Run("tap", "wait 1.1");
            Assert.Equal(2, GameManager.instance.nbParties);
            Assert.Equal(25, GameManager.instance.bestScore);
        });
    }

    [Fact]
    public void AWatchedVideoGivesTheHeartThatRevivesOnce()
    {
        Session.Play(() =>
        {
            StartRound(1, "Showvideo");
            DieOnOwnTrail();
            // After the tap returns to the menu, StartGame shows the offer instead of a round, so
            // mainPlayer is null.
            Session.Run("tap", "wait 2", "call GameManager GameManager.StartGame", "wait 0.05");
            Assert.True(Active("ExtraLifePopup"));
            Assert.Null(CellManager.instance.mainPlayer);
            Assert.True(AdManager.instance.HasIntersitialReady());
            Session.Run("call AdManager AdManager.ShowRewardedVideo", "wait 0.05");
            Assert.True(GameManager.instance.extralife);
            Assert.True(AdManager.instance.HasIntersitialReady());
            Assert.True(Active("Menu"));
            // The second StartGame starts the round and shows the Heart earned from the video.
            Session.Run("call GameManager GameManager.StartGame", "wait 0.05");
            Assert.False(Active("ExtraLifePopup"));
            Assert.True(Active("Heart"));
            Player h = Human;
            // The first death uses up the heart without the end panel, and after 1.6 s the human
            // is back with no tail on a cell it owns.
            DieOnOwnTrail();
            Assert.True(h.died);
            Assert.False(Active("Heart"));
            Assert.False(Active("GameOverPanel"));
            Session.Run("wait 1.6");
            Assert.False(h.died);
            Assert.Empty(h.tailGoList);
            Assert.Equal(h.playerId, CellManager.instance.GetCell(h.currentCellId).owner);
            // With the heart gone, a second death ends the round.
            DieOnOwnTrail();
            Assert.True(Active("GameOverPanel"));
        });
    }

    [Fact]
    public void TheOfferAtStartCanBeRefusedAndIsMadeAgainMinutesLater()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            Session.Run("wait 1");
            // 0.5 s is already past after the 1 s wait, so StartGame makes the offer and pushes
            // nextLifeTime 119 to 240 s ahead.
            GameManager.instance.nextLifeTime = 0.5f;
            Session.Run("call GameManager GameManager.StartGame", "wait 0.05");
            Assert.True(Active("ExtraLifePopup"));
            float next = GameManager.instance.nextLifeTime - Time.time;
            Assert.True(next >= 119 && next <= 240);
            // Refusing closes the offer, the round goes on with a human, and no extra life is
            // given.
            Session.Run("call GameManager GameManager.CancelRewardedVideoPopup", "wait 0.05");
            Assert.False(Active("ExtraLifeBackground"));
            Assert.NotNull(Human);
            Assert.False(GameManager.instance.extralife);
        });
    }

    [Fact]
    public void ModeTwoOffersTheVideoAtDeath()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            // The nickname is typed and checked in the menu so that StartRound runs in rewarded
            // mode 2.
            Session.Run("type Nickname RewardMode2", "call GameManager GameManager.CheckCheatCodes");
            StartRound(1, "RewardMode2", false);
            Assert.False(Active("ExtraLifePopup"));
            Player h = Human;
            DieOnOwnTrail();
            Assert.True(Active("ExtraLifePopup"));
            // Converting the Player to bool checks that the Unity object has not been destroyed.
            Assert.True(h);
            // After the first launch's tutorial reloaded the Main scene, only the live AdManager answers.
            string log = Session.Logged(() => Session.Run("call AdManager AdManager.ShowRewardedVideo", "wait 1.6"));
            Assert.Single(log.Split('\n'), l => l.StartsWith("onRewardedVideoSucceed"));
            Assert.DoesNotContain("Error:", log);
            // The reward revives the same player and closes the offer, while the next death in
            // that round goes straight to the end panel.
            Assert.False(h.died);
            Assert.False(Active("ExtraLifePopup"));
            DieOnOwnTrail();
            Assert.True(Active("GameOverPanel"));
            Session.Run("tap", "wait 2");
            StartRound(1, "RewardMode2", false);
            DieOnOwnTrail();
            Assert.True(Active("ExtraLifePopup"));
            // Cancelling the offer in a new round removes the player and shows the end panel.
            Session.Run("call GameManager GameManager.CancelRewardedVideoPopup");
            Assert.Null(CellManager.instance.mainPlayer);
            Assert.True(Active("GameOverPanel"));
        });
    }

    [Fact]
    public void TestNicknamesShowTheInterstitialAndTheBanner()
    {
        Session.Play(() =>
        {
            StartRound(1, "Showinterstitial");
            DieOnOwnTrail();
            // With this nickname the tap on the end panel logs the interstitial, and nbParties
            // rises only after 1.05 s.
            Assert.Contains("MoPub: show interstitial", Session.Logged(() => Session.Run("tap")));
            Assert.Equal(0, GameManager.instance.nbParties);
            Session.Run("wait 1.05");
            Assert.Equal(1, GameManager.instance.nbParties);
            Session.Run("wait 2");
            StartRound(1, "Showbanner", false);
            DieOnOwnTrail();
            Assert.DoesNotContain("MoPub: show interstitial", Session.Logged(() => Session.Run("tap")));
            // A non-fresh relaunch keeps the data, and the next round with the banner nickname
            // must log the banner's creation.
            Session.Launch(false);
            Assert.Contains("MoPub: create banner", Session.Logged(() => StartRound(1, "Showbanner", false)));
        });
    }
}
