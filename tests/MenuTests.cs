/*
 * Drives the title flow through Session. Each test runs inside Session.Play, reaches the menu with
 * Session.Launch or Session.ToMenu, and then sends typed commands such as wait, swipe, type and
 * call. Results are checked through the text the print command reports or through component state
 * read directly. Print and Write are the shared helpers: one reads back printed text, the other
 * plants a BinaryFormatter save under Session.DataPath before a launch, so the load tests control
 * exactly what the game finds on disk. Tests that relaunch depend on what was saved earlier in the
 * same Play body.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tutorial, main menu, saved progress, controls and the nickname cheat codes.
/// </summary>
public class MenuTests
{
    static string Print(string what)
    {
        // Trims the printed text so assertions can compare exact strings without a trailing
        // newline.
        return Session.Run("print " + what).Trim();
    }

    static void Write(string file, object save)
    {
        // The folder is created first because File.Create fails when the directory is missing.
        Directory.CreateDirectory(Session.DataPath);
        // BinaryFormatter writes the object's runtime type into the file, so a save of the wrong
        // type can be told apart when it is loaded.
        using (FileStream f = File.Create(Path.Combine(Session.DataPath, file))) new BinaryFormatter().Serialize(f, save);
    }

    [Fact]
    public void TutorialPagesThroughThenPlayOpensTheMenuAndIsNotShownAgain()
    {
        Session.Play(() =>
        {
            // Launch(true) brings up the tutorial here, while Launch(false) below goes straight to
            // the menu.
            Session.Launch(true);
            Session.Run("wait 0.1");
            Assert.Equal("Texts (active): Swipe to move", Print("Texts"));
            // Next and a leftward swipe are both sent before the wait, and the 0.4 s lets the
            // image strip finish sliding before its position is read.
            Session.Run("call Canvas TutoManager.Next", "swipe -100 0", "wait 0.4");
            Assert.Equal("Texts (active): Come back to capture the area", Print("Texts"));
            Assert.Equal("(-1829.0, 0.0, 0.0)", Print("Images Transform.localPosition"));
            // A right swipe and Previous together bring the tutorial back to its first text.
            Session.Run("swipe 100 0", "call Canvas TutoManager.Previous", "wait 0.1");
            Assert.Equal("Texts (active): Swipe to move", Print("Texts"));
            // Play opens the menu, and the relaunch afterwards shows the menu with no TutoManager
            // present, so the tutorial does not come back.
            Session.Run("call Play TutoManager.Play", "wait 0.1");
            Assert.StartsWith("Menu (active):  | PLAY", Print("Menu"));
            Session.Launch(false);
            Session.Run("wait 0.1");
            Assert.StartsWith("Menu (active)", Print("Menu"));
            Assert.Null(Object.FindObjectOfType<TutoManager>());
        });
    }

    /// <summary>
    /// The arrows stop at the first and last page and dim there; short or mostly vertical swipes
    /// turn no page.
    /// </summary>
    [Fact]
    public void TutorialStopsAtItsEndsAndIgnoresShortOrVerticalSwipes()
    {
        Session.Play(() =>
        {
            Session.Launch(true);
            // From the first page, Previous, a vertical swipe, a 15-unit horizontal swipe and a
            // (-30, -40) swipe, whose vertical part is larger, must all leave the page unchanged.
            Session.Run("wait 0.1", "call Canvas TutoManager.Previous", "swipe 0 -100", "swipe -15 0", "swipe -30 -40");
            Assert.Equal("Texts (active): Swipe to move", Print("Texts"));
            // On the first page the left arrow is dimmed to alpha 0.33.
            Assert.Equal(0.33f, Session.Find("LeftArrow").GetComponent<Image>().color.a);
            // Five left swipes overshoot the end; the asserts show the tutorial resting on its
            // last text with Dot3 lit, the right arrow dimmed and the left arrow back at full
            // alpha.
            for (int i = 0; i < 5; i++) Session.Run("swipe -100 0");
            Session.Run("wait 0.4");
            Assert.Equal("Texts (active): Don't get your trail cut!", Print("Texts"));
            Assert.Equal("Dot3 (active)", Print("Dot3"));
            Assert.Equal(0.33f, Session.Find("RightArrow").GetComponent<Image>().color.a);
            Assert.Equal(1f, Session.Find("LeftArrow").GetComponent<Image>().color.a);
        });
    }

    [Fact]
    public void MenuShowsNicknameBestScoreCoinsAvatarAndModeBars()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            GameManager gm = GameManager.instance;
            gm.savedNickname = "Ann";
            gm.bestScore = 6400;
            gm.bestScore_hard = 3200;
            gm.coins = 12345;
            gm.avatarIdText = "id_CAT";
            // SaveProgress stores the values set above before the menu is read back.
            gm.SaveProgress();
            // The Hardmodeleoestleplusbeau nickname shows the hard and insane buttons, and
            // ChangeMode 0 followed by a 1.1 s wait gives the menu time to show the stored values.
            Session.Run("type Nickname Hardmodeleoestleplusbeau", "call ModeManager ModeManager.ChangeMode 0", "wait 1.1");
            Assert.Equal("Menu (active): Ann | PLAY | 100.00% | NORMAL | HARD | INSANE | CONTROLS | SHOP | SKINS", Print("Menu"));
            // 12345 is grouped by thousands with a space.
            Assert.Equal("12 345", Print("NbCoins"));
            Assert.Equal("Inventory id_CAT(Clone)", Session.Find("CurrentAvatar").transform.GetChild(0).name);
            Assert.Equal(346.7f, Session.Find("HighScoreBar").GetComponent<RectTransform>().sizeDelta.x, 2);
            // Each mode bar follows its best score: normal at 6400 fills its bar (anchorMax 1),
            // hard at 3200 fills half (0.5), and insane with no score stays at 0.
            Assert.Equal(1f, Session.Find("ButtonNormal/Barre").GetComponent<RectTransform>().anchorMax.x);
            Assert.Equal(0.5f, Session.Find("ButtonHard/Barre").GetComponent<RectTransform>().anchorMax.x);
            // Hard is unlocked because the normal best score is full, while insane stays locked
            // because the hard score is only half.
            Assert.Equal("Lock (inactive)", Print("ButtonHard/Lock"));
            Assert.Equal("Lock (active)", Print("ButtonInsane/Lock"));
            Assert.Equal(0f, Session.Find("ButtonInsane/Barre").GetComponent<RectTransform>().anchorMax.x);
        });
    }

    [Fact]
    public void ProgressIsSavedAndLoadedOnTheNextLaunch()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            // Nickname, control 2 and 300 coins are all set within one game.
            Session.Run("type Nickname Zoe", "call GameManager GameManager.StartGame", "call UIManager UIManager.ChangeControl 2",
                "call GameManager GameManager.AddCoins 300");
            GameManager.instance.inventaire.Add("id_CAT");
            // GameEndProcess ends that game with a score of 1280.
            GameManager.instance.GameEndProcess(1280, 4);
            // The relaunch means every value asserted below must come from what was saved.
            Session.Launch(false);
            GameManager gm = GameManager.instance;
            Assert.Equal("Zoe", Print("Nickname"));
            // 1280 shows as 20.00%, which is 1280/6400.
            Assert.Equal("20.00%", Print("HighScoreText"));
            Assert.Equal("300", Print("NbCoins"));
            // nbParties is 1 after the single ended game, and the control chosen earlier reads
            // back as 2.
            Assert.Equal(new[] { 1280, 2, 1 }, new[] { gm.bestScore, gm.GetControl(), gm.nbParties });
            Assert.Equal(new[] { "id_CAT" }, gm.inventaire);
        });
    }

    /// <summary>
    /// An older version's playerInfo.dat is read; a key in PlayerPrefs wins over it.
    /// </summary>
    [Fact]
    public void LegacyPlayerInfoIsReadAndPlayerPrefsOverrideIt()
    {
        Session.Play(() =>
        {
            // Removes any save left over so that only the planted legacy file is found.
            if (Directory.Exists(Session.DataPath)) Directory.Delete(Session.DataPath, true);
            Write("playerInfo.dat", new Save { nickname = "Old", bestScore = 640, currentControl = 1, hasSeenTuto = true, nbParties = 7, extralife = true });
            Session.Launch(false);
            GameManager gm = GameManager.instance;
            // 640 shows as 10.00%, one tenth of 6400.
            Assert.StartsWith("Menu (active): Old | PLAY | 10.00%", Print("Menu"));
            Assert.Equal(new[] { 640, 1, 7 }, new[] { gm.bestScore, gm.GetControl(), gm.nbParties });
            Assert.True(gm.extralife);
            // PlayerPrefs keys set after the first load win on the next launch; 64 shows as
            // 01.00%, with a leading zero below 10%.
            PlayerPrefs.SetString("nickname", "New");
            PlayerPrefs.SetInt("bestScore", 64);
            Session.Launch(false);
            Assert.StartsWith("Menu (active): New | PLAY | 01.00%", Print("Menu"));
        });
    }

    /// <summary>
    /// A save file holding any other type stops the load with a logged error; nothing of it is kept.
    /// </summary>
    [Fact]
    public void ASaveFileOfAnotherTypeIsRejected()
    {
        Session.Play(() =>
        {
            if (Directory.Exists(Session.DataPath)) Directory.Delete(Session.DataPath, true);
            // A Dictionary is a type the loader does not accept. Session.Logged captures the log
            // of the launch so the SerializationException text can be checked, and the inventory
            // stays empty.
            Write("playerInventory.dat", new System.Collections.Generic.Dictionary<string, int> { { "coins", 5 } });
            Assert.Contains("SerializationException: Unexpected type in save file", Session.Logged(() => Session.Launch(false)));
            Assert.Empty(GameManager.instance.inventaire);
        });
    }

    [Fact]
    public void ChosenPadShowsInTheRoundAndTurnsThePlayer()
    {
        Session.Play(() =>
        {
            Session.ToMenu(3);
            Session.Run("call GameManager GameManager.ShowControlMenu");
            Assert.Equal("Selected (active)", Print("Swipe/Selected"));
            // ChangeControl 2 moves the selection mark from Swipe to LeftPad and scales the chosen
            // pad to 1.15.
            Session.Run("call UIManager UIManager.ChangeControl 2");
            Assert.Equal("Selected (inactive)", Print("Swipe/Selected"));
            Assert.Equal("Selected (active)", Print("LeftPad/Selected"));
            Assert.Equal(1.15f, Session.Find("LeftPad").transform.localScale.x);
            Session.Run("call UIManager UIManager.HideControlMenu");
            Assert.Equal("ControlMenu (inactive)", Print("ControlMenu"));
            Session.Run("call GameManager GameManager.StartGame", "wait 0.2");
            // In the round only the left pad is shown.
            Assert.StartsWith("ControlLeft (active)", Print("ControlLeft"));
            Assert.StartsWith("ControlRight (inactive)", Print("ControlRight"));
            Player human = CellManager.instance.mainPlayer.GetComponent<Player>();
            // Picks a heading perpendicular to the current one, so a turn is never a reverse: when
            // moving up or down it chooses right, otherwise up.
            int dir = human.currentDirection == CellManager.TOP || human.currentDirection == CellManager.DOWN ? CellManager.RIGHT : CellManager.TOP;
            // While a pad is the control, a swipe in that direction must not turn the player.
            Session.Run("swipe " + (dir == CellManager.RIGHT ? "100 0" : "0 100"));
            Assert.NotEqual(dir, human.currentDirection);
            // Pressing the pad button for the same direction does turn it.
            Session.Find("ControlLeft/" + (dir == CellManager.RIGHT ? "Right" : "Up")).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(dir, human.currentDirection);
        });
    }

    /// <summary>
    /// With swipe control no pad shows and swipes steer.
    /// </summary>
    [Fact]
    public void SwipeControlShowsNoPadAndSwipesSteer()
    {
        Session.Play(() =>
        {
            Session.ToMenu(3);
            // No control is chosen in this test, and the right swipe alone sets the heading.
            Session.Run("call GameManager GameManager.StartGame", "wait 0.2", "swipe 100 0");
            Player human = CellManager.instance.mainPlayer.GetComponent<Player>();
            Assert.Equal(CellManager.RIGHT, human.currentDirection);
            Assert.StartsWith("ControlLeft (inactive)", Print("ControlLeft"));
            Assert.StartsWith("ControlRight (inactive)", Print("ControlRight"));
            // Down is a turn from right rather than a reverse, so it is accepted.
            Session.Run("swipe 0 -100");
            Assert.Equal(CellManager.DOWN, human.currentDirection);
        });
    }

    [Fact]
    public void MoneyCheatCodeTypedAsNicknameAddsCoins()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            // From a fresh menu the money code leaves 100000 coins, shown as 100 000.
            Session.Run("type Nickname MoneyMoneyMoneyMustBeFunny");
            Assert.Equal(100000, GameManager.instance.coins);
            Assert.Equal("100 000", Print("NbCoins"));
            // A partial code changes nothing.
            Session.Run("type Nickname MoneyMoney");
            Assert.Equal(100000, GameManager.instance.coins);
        });
    }

    /// <summary>
    /// Mode buttons shown, missions enabled then redrawn.
    /// </summary>
    [Fact]
    public void CheatCodesShowModesAndDriveMissions()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            // The hard and insane buttons start hidden.
            Assert.False(UIManager.instance.buttonHard.activeSelf || UIManager.instance.buttonInsane.activeSelf);
            Session.Run("type Nickname Hardmodeleoestleplusbeau");
            Assert.True(UIManager.instance.buttonHard.activeSelf && UIManager.instance.buttonInsane.activeSelf);

            // Missions need 50 games, so nbParties is raised before the mission code is typed.
            GameManager.instance.nbParties = 50;
            Session.Run("type Nickname Groundcontroltomajortom");
            Assert.Equal("Mission (active)", Print("Mission").Split(':')[0]);
            Quest first = QuestManager.instance.GetQuest(0);
            Assert.NotNull(QuestManager.instance.GetQuest(2));
            Session.Run("type Nickname RerollMissionsTomPasDeCafe", "wait 0.1");
            // The reroll destroys the old quest object, which Unity's bool conversion reports as
            // false.
            Assert.False(first);
            Assert.NotNull(QuestManager.instance.GetQuest(2));
        });
    }
}
