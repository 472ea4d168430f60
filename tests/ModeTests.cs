using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests
{
    static int Walls() { return CellManager.instance.cellsList.Count(c => c.isWall); }

    /// <summary>
    /// Hard is refused with the locked-mode popup until normal is complete, then opens with the
    /// walls of src/Resources/image.png, its background, lit button and own best score (below 10%
    /// with a leading zero), saved for the next launch.
    /// </summary>
    [Fact]
    public void HardModeOpensWithItsWallsOnceNormalIsComplete()
    {
        Session.Play(() =>
        {
            Session.ToMenu(2);
            Session.Run("type Nickname Hardmodeleoestleplusbeau", "call ModeManager ModeManager.ChangeMode 1");
            GameObject popup = Session.Find("Mode popup(Clone)");
            Assert.True(popup.activeInHierarchy);
            Assert.Equal("Canvas", popup.transform.parent.name);
            Session.Run("call ModeManager ModeManager.ChangeMode 2", "wait 0.05");
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Mode popup(Clone)");
            popup = Session.Find("Mode popup(Clone)");
            popup.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(0, ModeManager.GetMode());
            Assert.Equal(0, Walls());
            Assert.DoesNotContain("#", Session.Run("grid"));

            GameManager.instance.bestScore = 6400;
            GameManager.instance.SaveProgress();
            Session.Run("call ModeManager ModeManager.ChangeMode 1");
            Assert.Equal(1, ModeManager.GetMode());
            Assert.Equal(64, Walls());
            Assert.Equal(64, CellManager.instance.nbInnerWalls);
            Assert.Contains("#", Session.Run("grid"));
            Assert.Equal("00.00%", Session.Run("print HighScoreText").Trim());
            Assert.Equal("fond hard", Session.Find("Background").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal(0.6f, Session.Find("ButtonHard").GetComponent<UnityEngine.UI.Image>().color.a);
            Assert.Equal(0.4f, Session.Find("ButtonNormal").GetComponent<UnityEngine.UI.Image>().color.a);

            Session.Launch(false, 2);
            Assert.Equal(1, ModeManager.GetMode());
            Assert.Equal(64, Walls());
            Assert.Equal(64, CellManager.instance.nbInnerWalls);
        });
    }

    /// <summary>
    /// Insane (unlocked by a complete hard game) has the walls of insane.png and no bots, even in a
    /// round; back to normal, the walls go and the bots come back.
    /// </summary>
    [Fact]
    public void InsaneModeHasItsOwnWallsAndNoBots()
    {
        Session.Play(() =>
        {
            Session.ToMenu(2);
            Assert.NotEmpty(GameManager.instance.GetPlayers());
            GameManager.instance.bestScore_hard = 6400;
            Session.Run("call ModeManager ModeManager.ChangeMode 2", "wait 0.1");
            Assert.Equal(2, ModeManager.GetMode());
            Assert.Equal(155, Walls());
            Assert.Equal(155, CellManager.instance.nbInnerWalls);
            Assert.Empty(GameManager.instance.GetPlayers());
            Session.Run("call GameManager GameManager.StartGame", "wait 6");
            Assert.True(GameManager.instance.GetPlayers().Single().isPlayer);
            Assert.Equal(1, GameManager.instance.GetPlayers().Count(p => !p.died));

            Session.Run("call ModeManager ModeManager.ChangeMode 0", "wait 0.1");
            Assert.Equal(0, Walls());
            Assert.Equal(0, CellManager.instance.nbInnerWalls);
            Assert.Equal(12, GameManager.instance.GetPlayers().Count(p => !p.isPlayer));
        });
    }

    /// <summary>
    /// Unlock rules: normal is always open; hard needs 100% of the normal best score, insane 100% of
    /// the hard best score (the normal one does not count); the tester nickname opens all.
    /// </summary>
    [Fact]
    public void ModesUnlockAtAFullBestScoreOfThePreviousMode()
    {
        Session.Play(() =>
        {
            Session.ToMenu(1);
            ModeManager modes = ModeManager.instance;
            GameManager.instance.bestScore = 6399;
            Assert.True(modes.CanAccessMode(0));
            Assert.False(modes.CanAccessMode(1));
            GameManager.instance.bestScore = 6400;
            Assert.True(modes.CanAccessMode(1));
            Assert.False(modes.CanAccessMode(2));
            GameManager.instance.bestScore_hard = 6400;
            Assert.True(modes.CanAccessMode(2));

            GameManager.instance.bestScore = 0;
            GameManager.instance.bestScore_hard = 0;
            Session.Run("type Nickname Hardmodetesterunlockall", "call GameManager GameManager.StartGame", "wait 0.1");
            Assert.True(modes.CanAccessMode(1));
            Assert.True(modes.CanAccessMode(2));
        });
    }

    /// <summary>
    /// In hard mode an inner wall kills the human who runs into it, and the percentages count
    /// only the free cells.
    /// </summary>
    [Fact]
    public void HardModeInnerWallKillsTheHuman()
    {
        Session.Play(() =>
        {
            Session.ToMenu(6);
            GameManager.instance.bestScore = 6400;
            Session.Run("call ModeManager ModeManager.ChangeMode 1", "call GameManager GameManager.StartGame", "wait 0.2");
            Assert.Equal(100f, GameManager.ScoreIntToPercent(6400 - 64));
            Player human = CellManager.instance.mainPlayer.GetComponent<Player>();
            // The first of the four headings that runs straight into an inner wall.
            string[] swipes = { "swipe 0 100", "swipe 100 0", "swipe 0 -100", "swipe -100 0" };
            for (int dir = 0; dir < 4; dir++)
            {
                Cell cell = CellManager.instance.GetCell(human.currentCellId), before = null;
                while (cell != null && !cell.isWall) { before = cell; cell = CellManager.instance.GetNextCell(dir, cell.id); }
                if (cell == null) continue;
                Session.Run(swipes[dir], "wait 12");
                Assert.True(human.died);
                Assert.Equal(before.id, human.currentCellId);
                return;
            }
            Assert.Fail("no inner wall in line with the human");
        });
    }
}
