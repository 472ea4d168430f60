/*
 * Plays one scripted session through Session commands, checking on-screen text, the player's score
 * and the grid after each phase.
 */
using Xunit;

public class StartTests
{
    /// <summary>
    /// The README's session: tutorial, menu, a round with a captured loop, game over, menu.
    /// </summary>
    [Fact]
    public void FirstLaunchPlaysARoundAndComesBackToTheMenu()
    {
        Session.Play(() =>
        {
            Session.Launch(true, 5, 0);
            Assert.Equal("Swipe to move", Session.Run("wait 0.1", "print Text0").Trim());
            // The four swipes turn in the same direction each time and so trace a closed loop,
            // which the score and grid checks below depend on.
            Session.Run("call Play TutoManager.Play", "wait 0.1", "type Nickname Bob", "call GameManager GameManager.StartGame", "wait 0.2",
                "swipe 100 0", "wait 0.5", "swipe 0 -100", "wait 0.5", "swipe -100 0", "wait 0.5", "swipe 0 100", "wait 0.6");
            Player human = CellManager.instance.mainPlayer.GetComponent<Player>();
            Assert.True(human.score > 9);
            Assert.Contains("% Bob", Session.Run("print PlayerSlot"));
            Assert.Contains("AAAAA", Session.Run("grid"));
            // The twelve-second wait lets the round reach its game-over panel before that panel is
            // checked.
            Session.Run("swipe 0 100", "wait 12");
            Assert.Contains("(active)", Session.Run("print GameOverPanel"));
            Session.Run("tap", "wait 3");
            // The menu should still carry the nickname typed in earlier.
            Assert.StartsWith("Menu (active): Bob", Session.Run("print Menu"));
        });
    }
}
