/*
 * Steers a bot by choosing its heading on each call to BotChooseDir. The bot plans a three-point
 * route out of its land: a border cell of its captured area, a middle cell up to 11 steps out in
 * one direction, and another border cell to come back to. Each point is dropped when reached, and
 * the next one in that order becomes the target. A close trail piece of the main player overrides
 * the route, and a random border or grid cell is used when nothing is set. ChooseDirection turns
 * toward the target without reversing; CheckForScuicide and CheckForFriends may reroll that
 * heading and reset the route.
 */
using System.Collections.Generic;
using UnityEngine;

public class IA : MonoBehaviour
{
    private Player player;
    /// <summary>
    /// The planned route: BotChooseDir heads for the first non-null of start, middle and end, and
    /// plans a new route when all three are null.
    /// </summary>
    private Cell botObjectiveStartCell = null;
    private Cell botObjectiveMiddleCell = null;
    private Cell botObjectiveEndCell = null;
    /// <summary>
    /// Copies of the player's current cell and id, refreshed at the start of every BotChooseDir.
    /// </summary>
    private int currentCellId;
    private int playerId;

    void Start()
    {
        player = GetComponent<Player>();
    }

    /// <summary>
    /// Sets player.currentDirection for the next move; it changes only the heading and the route
    /// and does not move the bot.
    /// </summary>
    public void BotChooseDir()
    {
        currentCellId = player.currentCellId;
        playerId = player.playerId;
        CheckIfObjectiveReached();

        Cell destination = null;
        // A new route is planned only once the old one is used up or reset; each point needs the
        // one before, so a missing start leaves middle and end null.
        if (botObjectiveStartCell == null && botObjectiveMiddleCell == null && botObjectiveEndCell == null)
        {
            ChooseStartCell();
            if (botObjectiveStartCell != null) { ChooseMiddleCell(); }
            if (botObjectiveMiddleCell != null) { ChooseEndCell(); }
        }

        if (botObjectiveStartCell != null) { destination = botObjectiveStartCell; }
        else if (botObjectiveMiddleCell != null) { destination = botObjectiveMiddleCell; }
        else if (botObjectiveEndCell != null) { destination = botObjectiveEndCell; }

        // Hunting wins over the route, and Hunt also writes its target into the route.
        Cell destHunt = Hunt();
        if (destHunt != null) { destination = destHunt; }
        if (destination == null)
        {
            destination = FallbackDestination();
        }

        if (destination != null)
        {
            Cell next = ChooseDirection(destination);
            CheckForScuicide(next);
            // The cell ahead again, as CheckForScuicide may have turned the bot.
            CheckForFriends(CellManager.GetInstance().GetNextCell(player.currentDirection, currentCellId));
        }
        else if(player.currentDirection == -1)
        {
            // With no target at all, a bot with no heading yet (-1) gets a random one.
            player.currentDirection = Random.Range(0, 4);
        }
    }

    /// <summary>
    /// Drops each objective whose cell the bot now stands on, so the next call moves on to the
    /// following one.
    /// </summary>
    private void CheckIfObjectiveReached()
    {
        if (botObjectiveStartCell != null && currentCellId == botObjectiveStartCell.id)
        {
            botObjectiveStartCell = null;
        }

        if (botObjectiveEndCell != null && currentCellId == botObjectiveEndCell.id)
        {
            botObjectiveEndCell = null;
        }

        if (botObjectiveMiddleCell != null && currentCellId == botObjectiveMiddleCell.id)
        {
            botObjectiveMiddleCell = null;
        }
    }

    /// <summary>
    /// Returns, at random, the horizontal or the vertical direction toward the main player (right
    /// or up on a tie), or -1 when there is no main player.
    /// </summary>
    private int DirToPlayer()
    {
        GameObject mainPlayer = CellManager.instance.mainPlayer;
        int dir = -1;
        List<int> dirs = new List<int>();
        if(mainPlayer != null)
        {
            if (mainPlayer.transform.position.x >= transform.position.x) { dirs.Add((int)DIRECTION.DIR_RIGHT); }
            else { dirs.Add((int)DIRECTION.DIR_LEFT); }

            if (mainPlayer.transform.position.y >= transform.position.y) { dirs.Add((int)DIRECTION.DIR_UP); }
            else { dirs.Add((int)DIRECTION.DIR_DOWN); }

            dir = dirs[Random.Range(0, dirs.Count)];
        }
        return dir;
    }

    /// <summary>
    /// Picks a random border cell: one of the bot's captured cells with an in-grid neighbour that
    /// is not captured. ChooseEndCell and FallbackDestination use the same test. Leaves the start
    /// null if there is none.
    /// </summary>
    private void ChooseStartCell()
    {
        List<Cell> cells = new List<Cell>();
        foreach (Cell c in player.ownedCells)
        {
            if (c.owner == playerId && c.captured)
            {
                int[] dir = { (int)DIRECTION.DIR_UP, (int)DIRECTION.DIR_LEFT, (int)DIRECTION.DIR_RIGHT, (int)DIRECTION.DIR_DOWN };
                bool isBorder = false;
                foreach (int direction in dir)
                {
                    Cell nextCell = CellManager.instance.GetNextCell(direction, c.id);
                    if (nextCell != null)
                    {
                        if (!nextCell.captured) { isBorder = true; break; }
                    }
                }
                if (isBorder) { cells.Add(c); }
            }
        }
        if(cells.Count > 0)
        {
            botObjectiveStartCell = cells[Random.Range(0, cells.Count)];
        }
    }

    private void ChooseMiddleCell()
    {
        // Random.Range with ints excludes the upper bound, so length is 3 to 10.
        int length = Random.Range(3, 11);
        int dirToPlayer = DirToPlayer();
        List<int> allDirs = new List<int>();
        int[] dir = { 0, 1, 2, 3 };
        // Goes toward the main player only if the next cell that way is not the bot's own;
        // otherwise any of the four directions is drawn.
        Cell c = CellManager.instance.GetNextCell(dirToPlayer, botObjectiveStartCell.id);
        if (c != null)
        {
            if (c.owner != playerId)
            {
                allDirs.Add(dirToPlayer);
            }
        }

        int randomDir = 0;
        if (allDirs.Count > 0)
        {
            randomDir = allDirs[Random.Range(0, allDirs.Count)];
        }
        else
        {
            randomDir = dir[Random.Range(0, dir.Length)];
        }

        // The favourite axis is set across the leg's direction; ChooseDirection reads it.
        if (randomDir == (int)DIRECTION.DIR_UP || randomDir == (int)DIRECTION.DIR_DOWN)
        {
            player.favoriteDirection = "horizontal";
        }
        else
        {
            player.favoriteDirection = "vertical";
        }

        // Walks from the start for length + 1 steps or until the grid edge, and the middle is the
        // last cell reached. Length 3 gives 4 steps, so the middle is 4 cells away unless the edge
        // comes first. A start on the edge facing out leaves the middle null.
        Cell currentCell = botObjectiveStartCell;
        int i = 0;
        do
        {
            currentCell = CellManager.instance.GetNextCell(randomDir, currentCell.id);
            if (currentCell != null)
            {
                botObjectiveMiddleCell = currentCell;
            }

            i++;
        } while (i <= length && currentCell != null);
    }

    /// <summary>
    /// Picks the end point among border cells, preferring those at least size cells from the start
    /// along the axis across the leg.
    /// </summary>
    private void ChooseEndCell()
    {
        List<Cell> cells = new List<Cell>();
        float maxDistY = 0;
        float maxDistX = 0;

        foreach (Cell c in player.ownedCells)
        {
            if (c.owner == playerId && c.captured)
            {
                int[] dir = { (int)DIRECTION.DIR_UP, (int)DIRECTION.DIR_LEFT, (int)DIRECTION.DIR_RIGHT, (int)DIRECTION.DIR_DOWN };
                bool isBorder = false;
                foreach (int direction in dir)
                {
                    Cell nextCell = CellManager.instance.GetNextCell(direction, c.id);
                    if (nextCell != null)
                    {
                        if (!nextCell.captured) { isBorder = true; break; }
                    }
                }
                // Widest x and y spread between the middle cell and any captured cell of the bot,
                // border or not.
                float distX = Mathf.Abs(botObjectiveMiddleCell.position.x - c.position.x);
                float distY = Mathf.Abs(botObjectiveMiddleCell.position.y - c.position.y);

                if (distX > maxDistX)
                {
                    maxDistX = distX;
                }
                if (distY > maxDistY)
                {
                    maxDistY = distY;
                }

                if (isBorder) { cells.Add(c); }
            }
        }

        float size = 0;
        float minDist = 3;
        float sizeMinDist = 0;
        Vector3 mainPlayerPos = Vector3.zero;
        GameObject mainPlayer = CellManager.instance.mainPlayer;
        if(mainPlayer != null && player != null)
        {
            mainPlayerPos = mainPlayer.transform.position;
        }
        // A leg that changed y is vertical, so the end is spread along x. Size is drawn from 3 up
        // to maxDistX + 1, e.g. 3 to 9 when maxDistX is 8. It is maxDistX itself when there is no
        // main player or it sits on the bot.
        if (botObjectiveMiddleCell.position.y != botObjectiveStartCell.position.y) // Vertical
        {
            if (mainPlayer != null && player != null && Vector3.Distance(mainPlayerPos, player.gameObject.transform.position) > sizeMinDist)
            {
                size = Random.Range(minDist, maxDistX + 1);
            }
            else
            {
                size = maxDistX;
            }
        }
        else if (botObjectiveMiddleCell.position.x != botObjectiveStartCell.position.x) // Horizontal
        {
            if (mainPlayer != null && player != null && Vector3.Distance(mainPlayerPos, player.gameObject.transform.position) > sizeMinDist)
            {
                size = Random.Range(minDist, maxDistY + 1);
            }
            else
            {
                size = maxDistY;
            }
        }
        List<Cell> tmpCells = new List<Cell>();

        foreach (Cell cell in cells)
        {
            if (botObjectiveMiddleCell.position.y != botObjectiveStartCell.position.y) // Vertical
            {
                if (Mathf.Abs(cell.position.x - botObjectiveStartCell.position.x) >= size)
                {
                    tmpCells.Add(cell);
                }
            }
            else if (botObjectiveMiddleCell.position.x != botObjectiveStartCell.position.x) // Horizontal
            {
                if (Mathf.Abs(cell.position.y - botObjectiveStartCell.position.y) >= size)
                {
                    tmpCells.Add(cell);
                }
            }
        }
        // Falls back to any border cell when none is far enough; cells is not empty here, since
        // ChooseStartCell found a border cell by the same test in this same call.
        if(tmpCells.Count > 0)
        {
            botObjectiveEndCell = tmpCells[Random.Range(0, tmpCells.Count)];
        }
        else
        {
            botObjectiveEndCell = cells[Random.Range(0, cells.Count)];
        }
    }

    /// <summary>
    /// Targets the nearest trail piece of the main player within aggressivity cells, by
    /// straight-line distance in cell coordinates. With aggressivity 5, a bot at (10, 10) and a
    /// piece at (13, 14) are 5 apart, so that piece is chased. Bots owning 10 cells or fewer get
    /// range 0, which matches only a piece on the bot's own cell.
    /// </summary>
    private Cell Hunt()
    {
        Cell destination = null;
        float shorterDist = Mathf.Infinity;
        int aggro = player.aggressivity;
        if (player.ownedCells.Count <= 10)
        {
            aggro = 0;
        }
        GameObject mainPlayer = CellManager.instance.mainPlayer;
        if (mainPlayer != null)
        {
            Player mainPlayerScript = mainPlayer.GetComponent<Player>();
            foreach (GameObject trailGo in mainPlayerScript.tailGoList)
            {
                Trail tempTrail = trailGo.GetComponent<Trail>();
                CellCoord cellCoord = CellManager.instance.ConvertIDToCellCoord(tempTrail.currentCellId);
                CellCoord playerCoord = CellManager.instance.ConvertIDToCellCoord(player.currentCellId);
                float dist = Mathf.Sqrt(Mathf.Pow((cellCoord.x - playerCoord.x), 2) + Mathf.Pow((cellCoord.y - playerCoord.y), 2));
                if (dist <= aggro && dist < shorterDist)
                {
                    shorterDist = dist;
                    destination = CellManager.instance.GetCell(tempTrail.currentCellId);
                    // The target also replaces the current route point (start, else middle, else
                    // end), so later calls keep heading for it.
                    if (botObjectiveStartCell != null) { botObjectiveStartCell = destination; }
                    else if (botObjectiveMiddleCell != null) { botObjectiveMiddleCell = destination; }
                    else { botObjectiveEndCell = destination; }
                }
            }
        }
        return destination;
    }

    /// <summary>
    /// A random border cell or, with none, a random cell index from 0 to hCells × vCells − 1.
    /// </summary>
    private Cell FallbackDestination()
    {
        List<Cell> cells = new List<Cell>();
        foreach (Cell c in player.ownedCells)
        {
            if (c.owner == playerId && c.captured)
            {
                int[] dir = { (int)DIRECTION.DIR_UP, (int)DIRECTION.DIR_LEFT, (int)DIRECTION.DIR_RIGHT, (int)DIRECTION.DIR_DOWN };
                bool isBorder = false;
                foreach (int direction in dir)
                {
                    Cell nextCell = CellManager.instance.GetNextCell(direction, c.id);
                    if (nextCell != null)
                    {
                        if (!nextCell.captured) { isBorder = true; break; }
                    }
                }
                if (isBorder) { cells.Add(c); }
            }
        }
        if (cells.Count > 0)
        {
            return cells[Random.Range(0, cells.Count)];
        }
        else
        {
            return CellManager.instance.GetCell(Random.Range(0, CellManager.instance.hCells*CellManager.instance.vCells));
        }
    }

    /// <summary>
    /// Turns toward the target on the favourite axis and returns the cell ahead in the new
    /// direction. The axis is horizontal unless favoriteDirection is vertical and the target's y
    /// differs. When the target is straight above or below, xPref takes the vertical choice.
    /// </summary>
    private Cell ChooseDirection(Cell toReach)
    {
        Vector2 posToReach = toReach.position;
        int xPref = (int) DIRECTION.DIR_LEFT;
        int yPref = (int) DIRECTION.DIR_DOWN;
        if (posToReach.x > transform.position.x)
        {
            xPref = (int) DIRECTION.DIR_RIGHT;
        }
        if (posToReach.y > transform.position.y)
        {
            yPref = (int) DIRECTION.DIR_UP;
        }
        if (posToReach.x == transform.position.x)
        {
            xPref = yPref;
        }
        int favoriteDir = (player.favoriteDirection == "vertical" && posToReach.y != transform.position.y) ? yPref : xPref;

        int oldDir = player.currentDirection;
        player.currentDirection = favoriteDir;

        // A turn straight back is replaced by the other axis: moving right toward a target left
        // and below gives down instead of left.
        if (oldDir == (int)DIRECTION.DIR_RIGHT && player.currentDirection == (int)DIRECTION.DIR_LEFT)
        {
            player.currentDirection = yPref;
        }
        else if (oldDir == (int)DIRECTION.DIR_LEFT && player.currentDirection == (int)DIRECTION.DIR_RIGHT)
        {
            player.currentDirection = yPref;
        }
        else if (oldDir == (int)DIRECTION.DIR_UP && player.currentDirection == (int)DIRECTION.DIR_DOWN)
        {
            player.currentDirection = xPref;
        }
        else if (oldDir == (int)DIRECTION.DIR_DOWN && player.currentDirection == (int)DIRECTION.DIR_UP)
        {
            player.currentDirection = xPref;
        }
        return CellManager.GetInstance().GetNextCell(player.currentDirection, currentCellId);
    }

    /// <summary>
    /// Collects the bot's trail cells. If the next cell is one of them or a wall, it tries up to 10
    /// random directions, stopping at the first whose next cell is free or off the grid. It then
    /// clears the route so a new one is planned.
    /// </summary>
    private void CheckForScuicide(Cell next)
    {
        List<int> tail = new List<int>();
        for (int i = 0; i < player.tailGoList.Count; i++)
        {
            if(player.tailGoList[i] != null)
            {
                tail.Add(player.tailGoList[i].GetComponent<Trail>().currentCellId);
            }
        }
        if (next != null)
        {
            if (tail != null)
            {
                if (tail.Contains(next.id) || next.isWall)
                {
                    int i = 0;
                    do
                    {
                        player.currentDirection = Random.Range(0, 4);
                        next = CellManager.GetInstance().GetNextCell(player.currentDirection, currentCellId);
                        ++i;
                        if (next == null || (!tail.Contains(next.id) && !next.isWall)) { break; }
                    } while (i < 10);
                    botObjectiveStartCell = null;
                    botObjectiveMiddleCell = null;
                    botObjectiveEndCell = null;
                }
            }
        }
    }

    /// <summary>
    /// Acts only when a main player exists and is more than 15 units from the bot. If the cell
    /// ahead carries another player's id that is not the main player's, and is not a captured cell
    /// owned by that id, the bot rerolls its heading.
    /// </summary>
    private void CheckForFriends(Cell next)
    {
        if (next != null)
        {
            GameObject mainPlayer = CellManager.instance.mainPlayer;
            Vector3 mainPlayerPos = Vector3.zero;
            if(mainPlayer != null)
            {
                mainPlayerPos = mainPlayer.transform.position; 
            }
            if (mainPlayer != null && player != null) {
                if (Vector3.Distance(mainPlayerPos, player.gameObject.transform.position) > 15)
                {
                    if (next.playerId > 0)
                    {
                        if (!next.captured || next.owner != next.playerId)
                        {
                            if (next.playerId != mainPlayer.GetComponent<Player>().playerId)
                            {
                                // Up to 10 random headings, stopping once the cell ahead is off
                                // the grid, captured, or has no player id.
                                int i = 0;
                                do
                                {
                                    player.currentDirection = Random.Range(0, 4);
                                    next = CellManager.GetInstance().GetNextCell(player.currentDirection, currentCellId);
                                    ++i;
                                } while (next != null && (next.playerId > 0 && !next.captured && i < 10));
                                // The new heading must not lead into its own trail or a wall either.
                                CheckForScuicide(next);

                                // Set after CheckForScuicide, which may clear all three, so the
                                // fallback end point survives as the next target.
                                botObjectiveStartCell = null;
                                botObjectiveMiddleCell = null;
                                botObjectiveEndCell = FallbackDestination();
                            }
                        }
                    }
                }
            }
        }
    }
}
