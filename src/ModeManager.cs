/*
 * Holds the current game mode (normal, hard or insane) as a singleton, restoring it from
 * PlayerPrefs in Start and saving it on each successful ChangeMode. ChangeMode first checks access
 * through CanAccessMode, which unlocks hard and insane from best scores. An allowed change resets
 * the inner wall count, runs the matching Apply method to rebuild walls, player speed and bots,
 * then shows the menu. A refused change opens a popup instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModeManager : MonoBehaviour {
    /// <summary>
    /// Having no initializer, this is 0, the same value currentMode holds when no "GameMode"
    /// preference is saved, so play starts in normal mode.
    /// </summary>
    public static int NORMAL_MODE;
    public static int HARD_MODE = 1;
    public static int INSANE_MODE = 2; 
    private int currentMode;

    public static ModeManager instance;

    public GameObject popupPrefab;
    GameObject hardPopup;

    /// <summary>
    /// Mode in effect before the latest change; normal and hard respawn bots only when this is
    /// insane, since insane mode kills every bot.
    /// </summary>
    int lastmode;



    void Start() {
        // GetMode and other callers that go through instance depend on this assignment, so they
        // must not run before Start.
        instance = this;
        if (PlayerPrefs.HasKey("GameMode")) {
            currentMode = PlayerPrefs.GetInt("GameMode");
        }
        lastmode = currentMode;
    }

    public static int GetMode() {
        return instance.currentMode;
    }


    public void ChangeMode(int mode) {
        if (CanAccessMode(mode)) {
            lastmode = currentMode;
            currentMode = mode;
            PlayerPrefs.SetInt("GameMode", mode);

            CellManager.instance.nbInnerWalls = 0;

            if (currentMode == NORMAL_MODE) {
                ApplyNormalMode();
            } else if (currentMode == HARD_MODE) {
                ApplyHardMode();
            } else if (currentMode == INSANE_MODE) {
                ApplyInsaneMode();
            }
            GameManager.instance.ShowMenu();
        } else {
            // A locked mode leaves both the current mode and the saved preference unchanged.
            OpenPopup();
        }
    }

    public void ClosePopup() {
        hardPopup.GetComponent<Animator>().SetTrigger("Close");
    }


    public void OpenPopup() {
        // Destroying the previous popup keeps at most one on the canvas.
        if(hardPopup != null) {
            Destroy(hardPopup);
        }

        hardPopup = Instantiate(popupPrefab, Vector3.zero, Quaternion.identity, UIManager.instance.Canvas.transform);
        hardPopup.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        hardPopup.SetActive(true);
        hardPopup.GetComponent<Animator>().SetTrigger("Open");
        hardPopup.GetComponentInChildren<Button>().onClick.AddListener(() => {
            ClosePopup();
        });
    }

    public bool CanAccessMode(int mode) {
        // This fixed nickname unlocks every mode whatever the scores.
        if(GameManager.instance.savedNickname == "Hardmodetesterunlockall") {
            return true;
        }
        bool canAccess = false;
        
        if (mode == NORMAL_MODE) {
            canAccess = true;
        } else if(mode == HARD_MODE) {
            // Hard needs the normal best score to convert to at least 100 percent, and insane
            // needs the same of the hard best score.
            canAccess = GameManager.ScoreIntToPercent(GameManager.instance.bestScore) >= 100;
        } else if(mode == INSANE_MODE) {
            canAccess = GameManager.ScoreIntToPercent(GameManager.instance.bestScore_hard) >= 100;
        }
        return canAccess;
    }


    void ApplyNormalMode() {
        List<Cell> cellstemp = CellManager.instance.cellsList;
        for (int i = cellstemp.Count - 1; i >= 0; i--) {
            // Normal mode removes the wall from every cell, while hard and insane let each cell
            // decide through CheckAndSetIfIsWall.
            cellstemp[i].removeWall();
        }
        List<Player> players = GameManager.instance.GetPlayers();
        foreach (Player player in players) {
            player.speed = 7;
        }
        GameManager.instance.nbBot = 13;
        GameManager.instance.newGame = true;
        // Bots are respawned only after insane mode; after any other mode the existing bots are
        // still present.
        if (lastmode == INSANE_MODE) {
            GameManager.instance.SpawnBots(GameManager.instance.nbBot);
        }
    }
    void ApplyHardMode() {
        List<Cell> cellstemp = CellManager.instance.cellsList;
        for (int i = cellstemp.Count - 1; i >= 0; i--) {
            cellstemp[i].CheckAndSetIfIsWall();
        }
        List<Player> players = GameManager.instance.GetPlayers();
        foreach (Player player in players) {
            player.speed = 7;
        }
        GameManager.instance.nbBot = 13;
        GameManager.instance.newGame = true;
        if (lastmode == INSANE_MODE) {
            GameManager.instance.SpawnBots(GameManager.instance.nbBot);
        }
    }
    void ApplyInsaneMode() {
        List<Cell> cellstemp = CellManager.instance.cellsList;
        for (int i = cellstemp.Count - 1; i >= 0; i--) {
            cellstemp[i].CheckAndSetIfIsWall();
        }
        List<Player> players = GameManager.instance.GetPlayers();
        foreach (Player player in players) {
            player.speed = 7;
        }

        GameManager.instance.nbBot = 0;
        // Looping over a copy keeps the loop unaffected by changes to the players list as bots
        // die.
        foreach(Player player in GameManager.instance.GetPlayers().ToArray()) {
            if (!player.isPlayer) {
                player.shouldSpawnDiamond = false;
                player.ProceedToDeath(false);
            }
        }
    }
}
