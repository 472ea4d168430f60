/*
 * Runs one snake on the grid. Update turns speed into whole cell steps; each Step picks a heading,
 * dies on an edge, wall or its own trail, kills a player whose trail it enters, and either lays a
 * trail or closes a loop on its own land. Grid cells carry the shared state: playerId marks trail
 * cells and land, owner marks captured land, and justCaptured flags cells for border decoration.
 * Death goes through Die and then ProceedToDeath, which may divert into an extra life; otherwise
 * it drops the land, leaves GameManager, ends the game or schedules a respawn, and destroys the
 * object. Awake must run before Start, because Start uses the color and id that Awake assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Touch;

/// <summary>
/// A snake on the grid, the human's or a bot's (the prefab also carries IA). It moves cell to cell,
/// lays a trail outside its own land, captures the area it closes, kills the players whose trail
/// it crosses and dies on its own trail, a wall or the grid's edge.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// ExtraLifeThenRespawn waits this same time before calling Respawn, so the scale-up finishes
    /// first.
    /// </summary>
    public static float extraLifeAnimDuration = 1.5f;

    public int playerId;
    public bool isPlayer;
    public string avatar = string.Empty;
    public Color color;
    public int score;
    public int kill;
    public List<Cell> ownedCells = new List<Cell>();
    public int currentCellId;
    /// <summary>
    /// A value of -1 means no heading yet; Step then returns without moving.
    /// </summary>
    public int currentDirection = -1;
    /// <summary>
    /// Cells per second. At 7 and 60 frames per second, progress grows about 0.117 a frame, which
    /// gives a step roughly every 9 frames.
    /// </summary>
    public float speed = 7;
    /// <summary>
    /// Trail objects in the order they were laid, so the last one is the newest.
    /// </summary>
    public List<GameObject> tailGoList = new List<GameObject>();
    public string favoriteDirection = "horizontal";
    public int aggressivity = 5;
    public bool shouldSpawnDiamond = true;
    public bool extraLifeUsed;
    public bool died;
    public GameObject crown;
    public GameObject pseudo;

    /// <summary>
    /// The fraction of the next step done so far; Update carries the remainder over between frames.
    /// </summary>
    private float progress;
    /// <summary>
    /// The heading of the previous step, used to detect turns and reversals; it is -1 after a
    /// respawn.
    /// </summary>
    private int lastDirection = -1;
    private int nbTurnTail;
    /// <summary>
    /// Makes sure the rewarded video offer is shown to this player at most once.
    /// </summary>
    private bool extraLifeOffered;
    private bool respawnAfterDeath = true;
    /// <summary>
    /// The last cell of its own land the snake stood on; Respawn puts it back there.
    /// </summary>
    private int lastLandCellId;

    /// <summary>
    /// Joins the players at once, so a batch of spawns counts the ones before it.
    /// </summary>
    void Awake()
    {
        // The pre-increment makes the first player id 1, so 0 stays free to mean no player on a
        // cell, as IsFreeArea and ClearTail read it.
        playerId = ++CellManager.instance.nbJoueur;
        color = ColorManager.instance.AssignColor();
        GameManager.instance.AddPlayer(this);
    }

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = ColorManager.instance.GetPlayerSpriteByColor(color);
        if (avatar != string.Empty)
        {
            // Raises the name label by a height that depends on the avatar.
            pseudo.transform.localPosition = new Vector3(0, AvatarController.instance.GetPseudoOffset(avatar), 0);
        }
        Spawn();

        if (isPlayer)
        {
            GameManager.instance.UpdateScore();
            Camera.main.GetComponent<FollowPlayer>().SetTarget(transform);
            // Only control mode 0 listens to swipes. Unsubscribing in OnDestroy is harmless when
            // no handler was added.
            if (GameManager.instance.GetControl() == 0)
            {
                LeanTouch.OnFingerSwipe += OnFingerSwipe;
            }
        }
    }

    void OnDestroy()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    /// <summary>
    /// The swipe's longer axis gives the heading.
    /// </summary>
    void OnFingerSwipe(LeanFinger finger)
    {
        // Ignores swipes once dead, and on any object that is not the current main player.
        if (died || CellManager.instance.mainPlayer != gameObject) return;
        Vector2 delta = finger.SwipeDelta;
        // The longer axis wins. For example, a delta of (30, -80) is vertical with negative y, so
        // the heading is DOWN. Equal non-zero axes go to the vertical test, and a zero delta does
        // nothing.
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            CellManager.instance.Turn(delta.x > 0 ? CellManager.RIGHT : CellManager.LEFT);
        }
        else if (delta.y != 0)
        {
            CellManager.instance.Turn(delta.y > 0 ? CellManager.TOP : CellManager.DOWN);
        }
    }

    /// <summary>
    /// Takes a free spawnable cell away from the edge and owns the 3x3 area around it.
    /// </summary>
    void Spawn()
    {
        CellManager cm = CellManager.instance;
        Cell center = null;
        // Tries up to 200 random cells, looking for one off the edge whose wider surroundings are
        // free.
        for (int tries = 0; tries < 200 && center == null; tries++)
        {
            Cell c = cm.GetCell(Random.Range(0, cm.hCells * cm.vCells));
            if (c != null && !cm.checkIfEdge(c) && IsFreeArea(c.id))
            {
                center = c;
            }
        }
        // After 200 misses it takes any random cell, unchecked.
        if (center == null)
        {
            center = cm.GetCell(Random.Range(0, cm.hCells * cm.vCells));
        }

        List<Cell> area = new List<Cell>();
        // A radius of 1 gives the 3x3 block around the center.
        foreach (int id in cm.GetCellsInArea(center.id, 1))
        {
            Cell c = cm.GetCell(id);
            c.Capture(playerId, color, false);
            // Capture may leave a cell to someone else, so only the cells whose owner is now this
            // player join its land.
            if (c.owner == playerId)
            {
                c.justCaptured = true;
                ownedCells.Add(c);
                area.Add(c);
            }
        }
        // The score is the number of owned cells: 9 when the whole 3x3 block is taken.
        score = ownedCells.Count;
        DecorateNewCells(area);

        currentCellId = center.id;
        lastLandCellId = center.id;
        transform.position = new Vector3(center.position.x, center.position.y, transform.position.z);
        if (avatar != string.Empty && AvatarController.instance.GetBornAnimation(avatar) != null)
        {
            Instantiate(AvatarController.instance.GetBornAnimation(avatar), transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Accepts a spawn only if every cell within radius 2 is uncaptured, unmarked by any player,
    /// spawnable and not a wall.
    /// </summary>
    bool IsFreeArea(int centerId)
    {
        foreach (int id in CellManager.instance.GetCellsInArea(centerId, 2))
        {
            Cell c = CellManager.instance.GetCell(id);
            if (c.captured || c.playerId != 0 || !c.isSpawnable || c.isWall)
            {
                return false;
            }
        }
        return true;
    }

    void Update()
    {
        if (died) return;
        progress += speed * Time.deltaTime;
        // Large frames give several steps. For example, with a deltaTime of 0.3, progress becomes
        // 2.1, so the snake makes two steps and keeps 0.1. The loop stops as soon as a step kills
        // the snake.
        while (progress >= 1 && !died)
        {
            progress -= 1;
            Step();
        }
    }

    /// <summary>
    /// Moves one cell in currentDirection; bots choose their heading at each cell.
    /// </summary>
    void Step()
    {
        if (!isPlayer)
        {
            // A bot's IA sets currentDirection before each step.
            GetComponent<IA>().BotChooseDir();
        }
        if (currentDirection == -1) return;
        // The human's two quick turns can leave the reverse of the last move pending: never turn back
        // onto the trail. Bots move as IA tells them.
        if (isPlayer && lastDirection != -1 && currentDirection == (lastDirection + 2) % 4)
        {
            // Two places on modulo 4 is the reverse heading, so a reversal keeps the snake on its
            // old heading.
            currentDirection = lastDirection;
        }

        // When the heading changes during a trail, the newest trail piece becomes a turn piece and
        // is redrawn with the turn sprite.
        if (tailGoList.Count > 0 && currentDirection != lastDirection)
        {
            Trail turn = tailGoList[tailGoList.Count - 1].GetComponent<Trail>();
            turn.isTurn = true;
            DrawTrail(turn);
            nbTurnTail++;
            if (isPlayer)
            {
                // Reports the running count of turns in this trail, which ClearTail resets.
                QuestManager.instance.AddData("NbTurnTail", nbTurnTail);
            }
        }
        // Recorded before the move, so the next step's reversal and turn checks compare against
        // this heading.
        lastDirection = currentDirection;

        // A null result means the snake would leave the grid.
        Cell next = CellManager.instance.GetNextCell(currentDirection, currentCellId);
        if (next == null || next.isWall)
        {
            if (isPlayer)
            {
                QuestManager.instance.IncrementPersistantCounter("wall_death", 1);
            }
            Die(true, true);
            return;
        }
        // These checks run before currentCellId changes, so a snake that dies on a wall or its own
        // trail stays on its last cell.
        if (GetTailAtCell(next.id) != null)
        {
            Die(true, true);
            return;
        }

        currentCellId = next.id;
        transform.position = new Vector3(next.position.x, next.position.y, transform.position.z);

        // A cell's playerId marks both trail and land, so the kill also needs a trail piece of
        // that player on the cell. Entering someone's land alone kills no one.
        Player victim = GameManager.instance.GetPlayerById(next.playerId);
        if (victim != null && victim != this && victim.GetTailAtCell(next.id) != null)
        {
            KillPlayer(victim);
        }

        if (GameManager.instance.enableDiamonds && next.haveDiamond)
        {
            next.removeDiamond();
            if (isPlayer)
            {
                GameManager.instance.UpdateDiamonds(GameManager.instance.diamonds + 1);
            }
        }

        // Reaching its own land updates the respawn cell and closes a loop if a trail is out.
        if (next.captured && next.owner == playerId)
        {
            lastLandCellId = next.id;
            if (tailGoList.Count > 0)
            {
                CloseLoop();
            }
        }
        else
        {
            // The first trail cell of a trip records the time, which CloseLoop later turns into
            // seconds spent outside the land.
            if (tailGoList.Count == 0 && isPlayer)
            {
                QuestManager.instance.AddData("StartTimeHorsZone", (int)Time.time);
            }
            LayTrail(next);
        }
    }

    void KillPlayer(Player victim)
    {
        bool wasKing = victim.crown.activeSelf;
        victim.Die(true, true);
        kill++;
        if (isPlayer)
        {
            GameManager.instance.UpdateKill(kill);
            if (wasKing)
            {
                QuestManager.instance.AddData("KingSlayer", 1);
            }
        }
    }

    /// <summary>
    /// One Trail a cell; relative sides follow the heading it was entered with.
    /// </summary>
    void LayTrail(Cell cell)
    {
        // A z of -1 draws the trail in front of the cells.
        GameObject go = SimplePool.Spawn(GameManager.instance.trailPrefab, new Vector3(cell.position.x, cell.position.y, -1), Quaternion.identity);
        Trail trail = go.GetComponent<Trail>();
        // Headings index this array clockwise, so the relative sides rotate with d. For example,
        // with d = 1 (RIGHT), the relative top is RIGHT, the right is DOWN, the down is LEFT and
        // the left is TOP.
        int[] clockwise = { CellManager.TOP, CellManager.RIGHT, CellManager.DOWN, CellManager.LEFT };
        int d = currentDirection;
        trail.currentCellId = cell.id;
        trail.currentDir = d;
        trail.owner = playerId;
        trail.playerOwner = this;
        trail.relativeTop = clockwise[d];
        trail.relativeRight = clockwise[(d + 1) % 4];
        trail.relativeDown = clockwise[(d + 2) % 4];
        trail.relativeLeft = clockwise[(d + 3) % 4];
        trail.isTurn = false;
        DrawTrail(trail);
        // Marking the cell is what lets other snakes detect this trail, and what keeps bots from
        // spawning on it.
        cell.playerId = playerId;
        tailGoList.Add(go);
    }

    void DrawTrail(Trail trail)
    {
        SpriteRenderer sr = trail.GetComponent<SpriteRenderer>();
        // Avatar sprites stay untinted in white; trails without an avatar take the player's color.
        if (avatar != string.Empty)
        {
            sr.sprite = trail.isTurn ? AvatarController.instance.GetTailTurn(avatar) : AvatarController.instance.GetTail(avatar);
            sr.color = Color.white;
        }
        else
        {
            sr.color = color;
        }
    }

    /// <summary>
    /// Back on its own land: the trail and the side of it that is enclosed become its land.
    /// </summary>
    void CloseLoop()
    {
        CellManager cm = CellManager.instance;
        // Uses the last straight piece of the trail, or the newest piece when every piece is a
        // turn.
        Trail baseTrail = tailGoList[tailGoList.Count - 1].GetComponent<Trail>();
        foreach (GameObject go in tailGoList)
        {
            if (!go.GetComponent<Trail>().isTurn)
            {
                baseTrail = go.GetComponent<Trail>();
            }
        }
        // A result of -1 skips filling the enclosed side, so only the trail cells become land.
        int baseDir = cm.GetBaseDir(baseTrail, playerId);
        if (baseDir != -1)
        {
            cm.ScanForExitFromCell(cm.GetCell(baseTrail.currentCellId), playerId, color, baseDir);
        }

        foreach (GameObject go in tailGoList)
        {
            Cell c = cm.GetCell(go.GetComponent<Trail>().currentCellId);
            // The trail cells become land. Ownership is checked after Capture, because the capture
            // may not take.
            if (c.owner != playerId)
            {
                c.Capture(playerId, color);
                c.justCaptured = true;
                if (c.owner == playerId)
                {
                    ownedCells.Add(c);
                }
            }
        }
        ClearTail();
        // Drops cells that now belong to someone else, then recounts the score.
        ownedCells.RemoveAll(c => c.owner != playerId);
        score = ownedCells.Count;

        // Every owned cell still flagged justCaptured gets its borders and corners.
        List<Cell> newCells = ownedCells.FindAll(c => c.justCaptured);
        DecorateNewCells(newCells);

        // Iterates over a copy, because Die removes players from GameManager's list. Any other
        // living player left with no land dies.
        foreach (Player p in GameManager.instance.GetPlayers().ToArray())
        {
            if (p != this && !p.died && p.ownedCells.Count <= 0)
            {
                p.Die(true, true);
            }
        }

        if (isPlayer)
        {
            QuestManager.instance.AddData("SecondsHorsZone", (int)Time.time - (int)QuestManager.instance.GetData("StartTimeHorsZone"));
            QuestManager.instance.SaveTemporaryData("score");
            QuestManager.instance.SaveTemporaryData("stealedZones");
        }
        GameManager.instance.UpdateScore();
    }

    /// <summary>
    /// Bottom borders go first, including the older own cell above each new one, and corners come
    /// only after all borders are set. Clearing justCaptured last makes the next capture treat
    /// these cells as old.
    /// </summary>
    void DecorateNewCells(List<Cell> cells)
    {
        foreach (Cell c in cells)
        {
            c.AssignBottomborder();
            Cell top = CellManager.instance.GetNextCell(CellManager.TOP, c.id);
            if (top != null && top.captured && top.owner == playerId && !top.justCaptured)
            {
                top.AssignBottomborder();
            }
        }
        foreach (Cell c in cells)
        {
            c.AssignCorner();
            c.justCaptured = false;
        }
    }

    /// <summary>
    /// The trail's cells get back the mark of their owner, if any.
    /// </summary>
    void ClearTail()
    {
        foreach (GameObject go in tailGoList)
        {
            Cell c = CellManager.instance.GetCell(go.GetComponent<Trail>().currentCellId);
            // Cells of its own land keep their mark. Other cells go back to their owner's id, or
            // to 0 when uncaptured.
            if (!(c.captured && c.owner == playerId))
            {
                c.playerId = c.captured ? c.owner : 0;
            }
            SimplePool.Despawn(go);
        }
        tailGoList.Clear();
        nbTurnTail = 0;
    }

    /// <summary>
    /// A linear search over the trail that returns null when no piece lies on the cell.
    /// </summary>
    public Trail GetTailAtCell(int cellId)
    {
        foreach (GameObject go in tailGoList)
        {
            Trail trail = go.GetComponent<Trail>();
            if (trail.currentCellId == cellId)
            {
                return trail;
            }
        }
        return null;
    }

    /// <summary>
    /// Explodes (when asked) and leaves the round; a bot comes back later when respawn is set.
    /// </summary>
    public void Die(bool explode, bool respawn)
    {
        // Guards against dying twice, for example when killed again in the same frame.
        if (died) return;
        died = true;
        respawnAfterDeath = respawn;
        if (explode)
        {
            // Tries the avatar's explosion first, then the color's. Without either, it uses the
            // shared explosion.
            GameObject explosion = avatar != string.Empty ? AvatarController.instance.GetExplosion(avatar) : ColorManager.instance.GetPlayerExplosionByColor(color);
            if (explosion != null)
            {
                Instantiate(explosion, transform.position, Quaternion.identity);
            }
            else
            {
                Explosion.instance.SpawnExplosionAt(transform.position);
            }
        }
        if (isPlayer)
        {
            Camera.main.GetComponent<FollowPlayer>().BloodSplash(0.5f);
        }
        ProceedToDeath(false);
    }

    /// <summary>
    /// endRound skips the extra life and the rewarded video offer of the human.
    /// </summary>
    public void ProceedToDeath(bool endRound)
    {
        // Set here as well, because ProceedToDeath can be called directly with endRound true.
        died = true;
        if (isPlayer && !endRound)
        {
            // The extra life returns before any cleanup, so the snake keeps its land and its
            // object while GameManager respawns it.
            if (GameManager.instance.extralife && !extraLifeUsed)
            {
                extraLifeUsed = true;
                GameManager.instance.extralife = false;
                UIManager.instance.RefreshHearthState();
                QuestManager.instance.IncrementPersistantCounter("nbXtralife", 1);
                GameManager.instance.RespawnPlayer();
                return;
            }
            if (GameManager.instance.rewardedVideoMode == GameManager.RewardedVideoMode.instantExtraLife && !extraLifeUsed && !extraLifeOffered && AdManager.instance.HasRewardedVideoReady())
            {
                extraLifeOffered = true;
                UIManager.instance.ShowExtraLifeScreen();
                return;
            }
        }

        if (shouldSpawnDiamond && GameManager.instance.enableDiamonds && ownedCells.Count > 0)
        {
            Cell from = CellManager.instance.GetCell(currentCellId);
            // The number of tries is 1 plus a twentieth of the land, at most 5. For example, 45
            // cells give 3 tries and 100 cells give 5. Picks may repeat or hit walls or diamond
            // cells, so fewer diamonds can appear.
            int nb = Mathf.Min(5, 1 + ownedCells.Count / 20);
            for (int i = 0; i < nb; i++)
            {
                Cell target = ownedCells[Random.Range(0, ownedCells.Count)];
                if (!target.isWall && !target.haveDiamond)
                {
                    from.SpawnDiamond("Spawn", target);
                }
            }
        }

        ClearTail();
        foreach (Cell c in ownedCells)
        {
            c.Release();
        }
        ownedCells.Clear();
        // After this, GameManager no longer lists the snake, and its land has been released.
        GameManager.instance.RemovePlayer(this, color);

        if (isPlayer)
        {
            // Clearing mainPlayer makes any later swipe handler ignore input.
            CellManager.instance.mainPlayer = null;
            GameManager.instance.GameEnd(score, kill);
        }
        else if (respawnAfterDeath)
        {
            // The coroutine runs on GameManager, because this object is destroyed just after.
            GameManager.instance.StartCoroutine(GameManager.instance.DelayedRespawn(3));
        }
        Destroy(gameObject);
    }

    public void ShowExtraLife()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, extraLifeAnimDuration);
    }

    public IEnumerator ExtraLifeThenRespawn()
    {
        ShowExtraLife();
        yield return new WaitForSeconds(extraLifeAnimDuration);
        Respawn();
    }

    /// <summary>
    /// Back to life without its trail, on the last cell of its land it stood on, or anew when its
    /// land is gone.
    /// </summary>
    public void Respawn()
    {
        // Clears any trail left from before death.
        ClearTail();
        UIManager.instance.HideExtraLifeScreen();
        died = false;
        // With no heading, the snake stands still until a swipe or its IA chooses one.
        currentDirection = -1;
        lastDirection = -1;
        progress = 0;
        Cell start = CellManager.instance.GetCell(lastLandCellId);
        // If the last land cell was lost, the snake goes to its first owned cell; with no land
        // left, it spawns anew.
        if (start.owner != playerId)
        {
            if (ownedCells.Count == 0)
            {
                Spawn();
                return;
            }
            start = ownedCells[0];
        }
        currentCellId = start.id;
        transform.position = new Vector3(start.position.x, start.position.y, transform.position.z);
    }
}
