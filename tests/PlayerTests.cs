/*
 * Drives a round from the human player's side. StartRound reaches a round with a given seed and
 * nickname, FreezeBots stops the bots by zeroing their speed, and Go, Walk and DieOnOwnTrail move
 * the human by sending swipes and stepping time while watching its cell id. Cell ids are read as a
 * grid 80 wide: Dist and DirTo turn ids into a Manhattan distance and a one-step direction. Walk
 * runs a breadth-first search over free cells and hands each straight run to Go. The tests then
 * check scores, ownership, kills, slot texts and the game-over panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The snakes on the board (src/Player.cs): capture, kill, death, bots. Helpers steer the human
/// by typed swipes and run frames until it has gone so far.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Null when mainPlayer is unset or destroyed, so loops can stop on it.
    /// </summary>
    public static Player Human { get { GameObject go = CellManager.instance.mainPlayer; return go ? go.GetComponent<Player>() : null; } }

    public static List<Player> Bots { get { return GameManager.instance.GetPlayers().Where(p => !p.isPlayer).ToList(); } }

    internal static void StartRound(int seed = 1, string nick = "Bob", bool fresh = true)
    {
        // With fresh false the current session is kept, and only the nickname and the start are
        // sent.
        if (fresh) Session.ToMenu(seed);
        Session.Run("type Nickname " + nick, "call GameManager GameManager.StartGame", "wait 0.05");
    }

    /// <summary>Bots stop, as ModeManager sets their speed.</summary>
    internal static void FreezeBots()
    {
        foreach (Player p in Bots) p.speed = 0;
    }

    /// <summary>
    /// One swipe per heading in the order TOP, RIGHT, DOWN, LEFT, so a CellManager direction
    /// indexes it directly.
    /// </summary>
    static readonly string[] Swipes = { "swipe 0 100", "swipe 100 0", "swipe 0 -100", "swipe -100 0" };

    /// <summary>Turns toward dir (CellManager.TOP..LEFT) and runs frames until the human has gone n cells.</summary>
    internal static void Go(int dir, int n)
    {
        Player h = Human;
        // There is nothing to steer once the human is gone.
        if (!h) return;
        int start = h.currentCellId;
        Session.Run(Swipes[dir]);
        // At most 900 steps of 0.01 s, about 9 s of game time. The loop stops early on death, on
        // destruction, or once the Manhattan distance from the start reaches n, so n is meant for
        // a straight run.
        for (int f = 0; f < 900 && h && !h.died && Dist(start, h.currentCellId) < n; f++) Session.Run("wait 0.01");
    }

    /// <summary>Steers the human on a shortest way to the cell that keeps off its own trail.</summary>
    internal static void Walk(int target)
    {
        CellManager cm = CellManager.instance;
        Player h = Human;
        int from = h.currentCellId;
        // prev maps each reached cell to the cell it came from; the start maps to -1, which ends
        // the walk back below.
        Dictionary<int, int> prev = new Dictionary<int, int> { { from, -1 } };
        Queue<int> queue = new Queue<int>(new[] { from });
        while (queue.Count > 0 && !prev.ContainsKey(target))
        {
            int c = queue.Dequeue();
            for (int d = 0; d < 4; d++)
            {
                Cell n = cm.GetNextCell(d, c);
                // Skips the board edge, walls, visited cells and cells holding the human's own
                // trail.
                if (n == null || n.isWall || prev.ContainsKey(n.id) || h.GetTailAtCell(n.id) != null) continue;
                // From the start cell, the reverse of the current heading is excluded because the
                // player cannot turn back onto itself.
                if (c == from && h.currentDirection >= 0 && d == (h.currentDirection + 2) % 4) continue;
                prev[n.id] = c;
                queue.Enqueue(n.id);
            }
        }
        List<int> dirs = new List<int>();
        // Walks prev back from the target, inserting at the front so dirs runs from start to
        // target; the target must have been reached, or prev[target] throws KeyNotFoundException.
        for (int c = target; prev[c] != -1; c = prev[c]) dirs.Insert(0, DirTo(prev[c], c));
        // Groups equal consecutive directions into one swipe each: R, R, R, U, U gives Go(RIGHT,
        // 3) and then Go(TOP, 2).
        for (int i = 0; i < dirs.Count;)
        {
            int j = i;
            while (j < dirs.Count && dirs[j] == dirs[i]) j++;
            Go(dirs[i], j - i);
            i = j;
        }
    }

    static int DirTo(int a, int b)
    {
        // Neighbours differ by 80 vertically and by 1 horizontally; anything else is taken as
        // LEFT, so a and b must be adjacent.
        return b == a - 80 ? CellManager.TOP : b == a + 1 ? CellManager.RIGHT : b == a + 80 ? CellManager.DOWN : CellManager.LEFT;
    }

    public static int Dist(int a, int b)
    {
        // Column is id % 80 and row is id / 80: ids 0 and 162 sit at columns 0 and 2 and rows 0
        // and 2, so the distance is 4.
        return Math.Abs(a % 80 - b % 80) + Math.Abs(a / 80 - b / 80);
    }

    internal static void DieOnOwnTrail()
    {
        FreezeBots();
        // Down 5, right 2, up 2, then left 3 crosses the trail laid on the way down, with the bots
        // frozen so nothing else kills first.
        Go(2, 5); Go(1, 2); Go(0, 2); Go(3, 3);
    }

    /// <summary>A bot's trail cell nearest to the human, after the bots have run a while.</summary>
    public static Trail NearestBotTrail()
    {
        // The wait lets the bots leave their land and lay trails before they are frozen.
        Session.Run("wait 1.5");
        FreezeBots();
        // Takes the trail piece nearest the human by Manhattan distance; First throws if no bot
        // has a trail.
        return Bots.SelectMany(p => p.tailGoList).Select(g => g.GetComponent<Trail>()).OrderBy(t => Dist(t.currentCellId, Human.currentCellId)).First();
    }

    [Fact]
    public void TheHumanCapturesTheAreaOfItsClosedLoopAndLeadsTheTopFive()
    {
        Session.Play(() =>
        {
            StartRound();
            FreezeBots();
            Player h = Human;
            int c = h.currentCellId;
            // Before moving, the human already shows 0.14%, its starting land.
            Assert.EndsWith("- 0.14% Bob", Session.Find("PlayerSlot/Points").GetComponent<UnityEngine.UI.Text>().text);
            // Up 4, left 3, down 4, right 2 closes a loop back into the starting land.
            Go(0, 4); Go(3, 3); Go(2, 4); Go(1, 2);
            Assert.Equal(25, h.score);
            // c - 162 is two rows up and two columns left of the start (2*80 + 2), a cell inside
            // the loop.
            Assert.Equal(h.playerId, CellManager.instance.GetCell(c - 162).owner);
            // Closing the loop turns the trail into land, leaving no trail pieces.
            Assert.Empty(h.tailGoList);
            Assert.Equal("1- 0.39% Bob", Session.Find("PlayerSlot/Points").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("1- 0.39% Bob", Session.Find("Slot1/Points").GetComponent<UnityEngine.UI.Text>().text);
            // The other four slots show bots still at the starting 0.14%.
            for (int i = 2; i <= 5; i++) Assert.StartsWith(i + "- 0.14% ", Session.Find("Slot" + i + "/Points").GetComponent<UnityEngine.UI.Text>().text);
        });
    }

    /// <summary>
    /// A captured cell leaves its former owner's land and score, even inside that land; a lone
    /// captured cell, with no neighbour of its owner, takes no corner.
    /// </summary>
    [Fact]
    public void ACaptureTakesTheCellFromItsOwnerAndALoneCellTakesNoCorner()
    {
        Session.Play(() =>
        {
            StartRound();
            FreezeBots();
            Player h = Human;
            Player bot = Bots[0];
            int cells = bot.ownedCells.Count;
            Cell inner = bot.ownedCells.First(c => c.playerId == bot.playerId);
            inner.Capture(h.playerId, h.color);
            Assert.DoesNotContain(inner, bot.ownedCells);
            Assert.Equal(cells - 1, bot.score);

            // A free cell whose radius-1 area has no owner, so after capture it has no neighbour
            // of its owner.
            Cell lone = CellManager.instance.cellsList.First(c => !c.isWall && CellManager.instance.GetCellsInArea(c.id, 1).All(id => CellManager.instance.GetCell(id).owner == 0));
            lone.Capture(h.playerId, h.color);
            lone.AssignCorner();
            // -1 means no top corner cell was assigned.
            Assert.Equal(-1, lone.tile.topCellId);
        });
    }

    [Fact]
    public void CuttingABotsTrailKillsItAndCountsTheKill()
    {
        Session.Play(() =>
        {
            StartRound();
            Trail trail = NearestBotTrail();
            Player victim = trail.playerOwner;
            // Heading straight for the trail piece cuts it on arrival.
            Walk(trail.currentCellId);
            // victim == null covers a destroyed bot, for which Unity's equality reports null.
            Assert.True(victim == null || victim.died);
            Assert.Empty(victim.ownedCells);
            Assert.DoesNotContain(victim, GameManager.instance.GetPlayers());
            Assert.Equal(1, Human.kill);
            Assert.Equal("KillCounter (active): 1", Session.Run("print KillCounter").Trim());
        });
    }

    [Fact]
    public void HittingItsOwnTrailEndsTheRound()
    {
        Session.Play(() =>
        {
            StartRound();
            FreezeBots();
            Player h = Human;
            DieOnOwnTrail();
            Session.Run("wait 0.1");
            // Unity's overloaded equality makes h == null true once the player object is
            // destroyed.
            Assert.True(h == null);
            Assert.Null(CellManager.instance.mainPlayer);
            Assert.Contains("GameOverPanel (active)", Session.Run("print GameOverPanel"));
        });
    }

    [Fact]
    public void BotsMoveAndCaptureLand()
    {
        Session.Play(() =>
        {
            StartRound();
            Dictionary<Player, int> cells = Bots.ToDictionary(p => p, p => p.currentCellId);
            Session.Run("wait 4");
            Assert.Contains(cells.Keys, p => p);
            // Each bot still alive after the 4 s has left its starting cell.
            Assert.All(cells.Keys.Where(p => p), p => Assert.NotEqual(cells[p], p.currentCellId));
            // At least one bot holds more than 9 points, and all its owned cells carry its id.
            Assert.Contains(Bots, p => p.score > 9 && p.ownedCells.All(c => c.owner == p.playerId));
        });
    }

    [Fact]
    public void ABotCuttingTheHumansTrailEndsTheRound()
    {
        Session.Play(() =>
        {
            StartRound();
            Session.Run("wait 2");
            FreezeBots();
            // The bot with the most land is made the hunter, with speed 7 and aggressivity 200,
            // while the others stay frozen.
            Player hunter = Bots.OrderByDescending(p => p.ownedCells.Count).First();
            hunter.speed = 7;
            hunter.aggressivity = 200;
            // The human lays a trail 5 cells upward and then stands still as a target.
            Go(0, 5);
            Human.speed = 0;
            // Up to 15 s in 0.25 s steps, ending as soon as the human is gone.
            for (int i = 0; i < 60 && Human; i++) Session.Run("wait 0.25");
            Assert.Null(CellManager.instance.mainPlayer);
            Assert.True(hunter.kill >= 1);
            Assert.Contains("GameOverPanel (active)", Session.Run("print GameOverPanel"));
        });
    }

    [Fact]
    public void ASwipeBackIsIgnoredEvenAfterAQuickTurnAndTheEdgeKills()
    {
        Session.Play(() =>
        {
            StartRound();
            FreezeBots();
            Go(0, 3);
            // A down swipe while heading up is a reverse and is ignored.
            Session.Run("swipe 0 -100", "wait 0.3");
            Assert.Equal(CellManager.TOP, Human.currentDirection);
            // A turn then the reverse, within one cell: the player still does not turn back onto its trail.
            Session.Run("swipe 100 0", "swipe 0 -100", "wait 0.3");
            Assert.Equal(CellManager.TOP, Human.currentDirection);
            // Still heading up, the human reaches the board edge within 6 s and dies.
            Session.Run("wait 6");
            Assert.Null(CellManager.instance.mainPlayer);
        });
    }
}
