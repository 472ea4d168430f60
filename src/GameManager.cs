/*
 * Runs one session of a territory-capture game from launch to game over. At start it picks the
 * interface language from the system language, builds the grid, spawns bots and loads saved
 * progress, then sends a first-time player to the tutorial scene or shows the menu. During a
 * round, players register through AddPlayer, and UpdateScore with UpdatePlayerScore rank them into
 * five leaderboard slots plus the human's own slot; reaching 100% of the playable cells forces the
 * round to end. GameEnd waits 20 seconds, and GameEndInterstitial may show a full-screen ad before
 * GameEndProcess records bests and counters and saves. Progress lives in PlayerPrefs plus a binary
 * inventory file, and SaveBinder restricts which types those files can deserialize into.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not earlier, so it stays null until this component's Start has run.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// Empty until LoadProgress or SpawnPlayer fills it. Some exact values also switch on ad or
    /// rating behaviour in Start, StartGame, GameEndInterstitial and ShouldShowRater.
    /// </summary>
    public string savedNickname = string.Empty;
    /// <summary>
    /// One best score per mode. GetBestScoreToUse picks among them, and GameEndProcess writes only
    /// the one for the current mode.
    /// </summary>
    public int bestScore;
    public int bestScore_hard;
    public int bestScore_insane;
    /// <summary>
    /// These three are kept only for this session: SaveProgress doesn't write them, and ShowMenu
    /// hands them to the menu.
    /// </summary>
    private int bestKill;
    private int lastScore;
    private int lastKill;
    public int coins;
    public bool extralife;
    private bool hasSeenTuto = false;
    /// <summary>
    /// Every registered Player, the human included. UpdatePlayerScore sorts it in place by cell
    /// count and UpdateScore re-sorts it by score, so its order changes with each call.
    /// </summary>
    private List<Player> players = new List<Player>();
    private int currentEmote;

    /// <summary>
    /// Both hold Time.time values. SpawnPlayer sets the start and GameEndProcess sets the end, so
    /// their difference is the round length in seconds.
    /// </summary>
    private float chronoStart;
    private float chronoEnd;

    /// <summary>
    /// Also the cap on players.Count in SpawnBots, so the human takes one of these places.
    /// </summary>
    public int nbBot = 20;
    public GameObject trailPrefab;
    public GameObject botPrefab;
    private int currentControl;
    /// <summary>
    /// Seconds that resetNextInterstitialTime adds to Time.time.
    /// </summary>
    private int minTimeBetweenTwoFSAds = 30;
    public GameObject Score;
    public bool newGame = true;
    public List<GameObject> playersScoreSlot = new List<GameObject>();
    public GameObject scoreSlotPlayer;
    public GameObject highScore;
    public GameObject scoreOverHighScore;
    public int nbParties = 0;
    /// <summary>
    /// The Time.time after which StartGame may offer a rewarded video. A value of 0 or less means
    /// no offer has been scheduled yet.
    /// </summary>
    public float nextLifeTime = 0.0f;
    /// <summary>
    /// The Time.time after which GameEndInterstitial may show an ad. A value of 0 or less means no
    /// ad has been scheduled.
    /// </summary>
    public float nextInterstitialTime = 0.0f;
    /// <summary>
    /// Either 0 or a RewardedVideoMode value. While it is non-zero, StartGame spawns the human
    /// directly, and Start resets it to 0.
    /// </summary>
    public int rewardedVideoMode = 0;

    /// <summary>
    /// Values of rewardedVideoMode besides 0, for what a watched rewarded video gives: the round
    /// starts with an extra life (1), or the dead human is revived at once (2).
    /// </summary>
    public static class RewardedVideoMode
    {
        public const int extraLife = 1;
        public const int instantExtraLife = 2;
    }
    public int abTestGroupe;

    /// <summary>
    /// The resting screen position of the human's own slot, used whenever the human ranks below the
    /// top five.
    /// </summary>
    private Vector3 playerScorePosition;

    public Text killCounterText;
    public GameObject killCounterObject;

    public Text DiamondCounterText;
    public GameObject DiamondCounterObject;

    public string avatarIdText = string.Empty;

    public List<string> inventaire = new List<string>();
    public List<string> defaultInventaire = new List<string> { "id_RANDCOLOR" };
    /// <summary>
    /// SpawnBots gives skins only while the counter is below the target. The counter rises for each
    /// bot given a skin and falls in RemovePlayer for skinned non-human players.
    /// </summary>
    public int nbBotsWithSkinTarget = 1;
    public int nbBotsWithSkinCounter = 0;

    /// <summary>
    /// Kept so StopCoroutineGameOver can cancel the 20-second wait that GameEnd starts.
    /// </summary>
    private IEnumerator gameOverCoroutine;

    public bool noAds;

    /// <summary>
    /// Counts GameEndInterstitial calls since the last ad was shown. At 3 it lets an ad through
    /// even before nextInterstitialTime.
    /// </summary>
    private int nbPartiesBeforeInterstitial = 0;

    /// <summary>
    /// Set once per round when the human passes 5% of the cells, and cleared by SpawnPlayer.
    /// </summary>
    public bool superBonus;

    public Sprite scoreSlotOriginalSprite;
    public Sprite highScoreOriginalSprite;

    public int diamonds = 0;
    public bool enableDiamonds = true;

    public GameObject popupGameFinished = null;
    private GameObject popupVictoryInstance;
    /// <summary>
    /// Guards GameComplete so the victory popup and the forced end run once per round. SpawnPlayer
    /// clears it.
    /// </summary>
    private bool gameWillEnd = false;

    /// <summary>
    /// Kept so a new coin animation can stop the one still running.
    /// </summary>
    private Coroutine coinAnimationCoroutine;

    void Start()
    {
        GameManager.instance = this;
        rewardedVideoMode = 0;

        // SystemLanguage names such as ChineseSimplified and ChineseTraditional all contain
        // "Chinese", so they collapse into one language. Any language not listed falls back to
        // English.
        string lang = Application.systemLanguage.ToString();
        if (lang.Contains("Chinese"))
        {
            lang = "Chinese";
        }
        if (lang == "French")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "French";
        }
        else if (lang == "Spanish")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "Spanish";
        }
        else if (lang == "Italian")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "Italian";
        }
        else if (lang == "Portuguese")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "Portuguese";
        }
        else if (lang == "Russian")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "Russian";
        }
        else if (lang == "German")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "German";
        }
        else if (lang == "Chinese")
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "Chinese";
        }
        else
        {
            Lean.Localization.LeanLocalization.CurrentLanguage = "English";
        }

        // The grid is sized from nbBot before the first bots are spawned. SpawnBots(nbBot) fills
        // up to the cap at once, and creates none in insane mode.
        CellManager.instance.CreateGrid(nbBot);
        SpawnBots(nbBot);
        Application.targetFrameRate = 60;
        // Preloads 100 trail objects into the pool.
        SimplePool.Preload(trailPrefab, 100);
        // This runs before LoadProgress, so only a value already on the field, such as one set in
        // the inspector, reaches the text here.
        if (savedNickname != string.Empty)
        {
            GameObject.Find("NicknameText").GetComponent<Text>().text = savedNickname;
        }
        LoadProgress();

        AnalyticsManager.MixPanelInitPlayerDatas();

        // The default of 1 keeps diamonds on when the key is missing. Once 0 is stored, nothing in
        // this class sets it back.
        if (PlayerPrefs.GetInt("diamonds", 1) == 0)
        {
            DisableDiamonds();
        }

        // wait tuto completion to show menu
        if (TutoManager.hasBeenSeen)
        {
            // This branch is reached only when the tutorial has been seen. No finished round yet
            // means this is the first visit to the home page.
            if (nbParties <= 0)
            {
                AnalyticsManager.LogCustomEvent("FirstHomePage 102", 0f);
            }

            // Persisting the flag lets later launches skip the tutorial through the else-if below,
            // even when TutoManager.hasBeenSeen is false.
            hasSeenTuto = true;
            SaveProgress();
        }
        else if (!hasSeenTuto)
        {
            // First launch: diamonds are switched off for good. The return skips the menu, the bot
            // routine, the slot capture and the ad timer, because the tutorial scene load replaces
            // this scene.
            DisableDiamonds();
            AnalyticsManager.SetAppLaunchFirst();
            AnalyticsManager.LogCustomEvent("GameLaunch 102", 0f);
            ShowTuto();
            return;
        }
        ShowMenu();
        // Adds one bot every 5 seconds for as long as this component runs; SpawnBots enforces the
        // cap.
        StartCoroutine(SpawnBotsRoutine());
        playerScorePosition = scoreSlotPlayer.transform.position;
        // The first ad can come no sooner than minTimeBetweenTwoFSAds seconds after launch.
        resetNextInterstitialTime();

        ModeManager.instance.ChangeMode(ModeManager.GetMode());

        // This exact nickname turns on the banner flag.
        if (savedNickname == "Showbanner")
        {
            AdManager.showBanner = true;
        }
    }

    /// <summary>
    /// Writes the flag to PlayerPrefs at once, so the check in Start keeps diamonds off on later
    /// launches.
    /// </summary>
    private void DisableDiamonds()
    {
        enableDiamonds = false;
        PlayerPrefs.SetInt("diamonds", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Refreshes only the human's own slot and the best-score bar. It ranks by owned cell count,
    /// moves the slot over the matching leaderboard row, and triggers the 5% bonus and the 100%
    /// end.
    /// </summary>
    public void UpdatePlayerScore()
    {
        if (CellManager.instance.mainPlayer != null)
        {
            var p = CellManager.instance.mainPlayer.GetComponent<Player>();
            int pos = 0;
            int i = 0;
            int max = 0;
            // Sorted by cell count, descending. The loop stops at the human, so i becomes the
            // human's 1-based rank, and max is the highest score among players ranked at or above
            // the human. If the human isn't in the list, i ends at players.Count.
            players.Sort((Player a, Player b) =>
            {
                return b.ownedCells.Count.CompareTo(a.ownedCells.Count);
            });
            foreach (Player y in players)
            {
                i++;
                max = Mathf.Max(max, y.score);
                if (y.playerId == p.playerId)
                {
                    pos = i;
                    break;
                }
            }
            if (p.avatar == string.Empty)
            {
                scoreSlotPlayer.GetComponent<ScoreSlot>().SetColor(p.color);
            }
            else
            {
                scoreSlotPlayer.GetComponent<ScoreSlot>().SetColor(Color.white);
                scoreSlotPlayer.GetComponent<ScoreSlot>().SetNicknameColor(AvatarController.instance.GetColor(p.avatar));
            }

            // Rank is passed 0-based. For example, a human third by cells gives i = 3 and position
            // 2.
            scoreSlotPlayer.GetComponent<ScoreSlot>().SetPosition(i - 1);
            scoreSlotPlayer.GetComponent<ScoreSlot>().SetPoints(p.score, p.name);

            float ownedCellFloatCount = p.ownedCells.Count;
            // The bar width is the human's cell count divided by max. If the human leads with max
            // 200 and holds 200 cells, the width is 1.
            float width = ownedCellFloatCount / max;
            scoreSlotPlayer.GetComponent<ScoreSlot>().SetWidth(width);

            // Fires once per round: the popup shows at once, and the quest counter is bumped 3
            // seconds later through a DOTween sequence.
            if (!superBonus && ScoreIntToPercent(p.score) >= 5)
            {
                UIManager.instance.ShowMultiplierPopup();
                superBonus = true;
                DOTween.Sequence().AppendInterval(3).AppendCallback(() =>
                {
                    QuestManager.instance.IncrementPersistantCounter("SuperBonusUnlocked", 1);
                });
            }

            // Update the score slots positions
            for (int j = 0; j < 5; j++)
            {
                // Activates as many leaderboard slots as there are players, up to five.
                if (players.Count > j)
                {
                    playersScoreSlot[j].SetActive(true);
                }
            }

            // In the top five, the human's slot glides over that rank's row within 1 second and
            // the row underneath is hidden, so the human's slot takes its place. Otherwise it
            // returns to the stored resting height.
            if (i - 1 < 5)
            {
                scoreSlotPlayer.transform.DOMoveY(playersScoreSlot[i - 1].transform.position.y, 1f);
                playersScoreSlot[i - 1].SetActive(false);
            }
            else
            {
                scoreSlotPlayer.transform.DOMoveY(playerScorePosition.y, 1f);
            }

            // Initializing score value
            float scoreForHighscore = p.score;
            
            
            // Initializing Highscore value
            int highscoreToUse = GetBestScoreToUse();
            // The bar below is score divided by the mode's best. For example, a score of 300
            // against a best of 600 fills half.
            float highscoreForHighscore = highscoreToUse;

            scoreOverHighScore.SetActive(true);
            highScore.SetActive(true);

            // Once the human's cell count reaches the stored best, the displayed best switches to
            // the live score.
            if (p.ownedCells.Count >= highscoreToUse)
            {
                highscoreToUse = p.score;
            }

            if (p.avatar == string.Empty)
            {
                scoreOverHighScore.GetComponent<ScoreSlot>().SetColor(p.color);
            }
            else
            {
                scoreOverHighScore.GetComponent<ScoreSlot>().SetColor(Color.white);
                scoreOverHighScore.GetComponent<ScoreSlot>().SetNicknameColor(AvatarController.instance.GetColor(p.avatar));
            }
            highScore.GetComponent<ScoreSlot>().SetHighScorePoints(highscoreToUse);
            scoreOverHighScore.GetComponent<ScoreSlot>().SetHighScorePoints(p.score);

            
            scoreOverHighScore.GetComponent<ScoreSlot>().setHighscoreWidth(scoreForHighscore / highscoreForHighscore);

            // 100% is the whole playable area. GameComplete ignores repeat calls within the round.
            if (ScoreIntToPercent(p.score) >= 100)
            {
                GameComplete(p.score, p.kill);
            }
        }
    }

    /// <summary>
    /// Divides the score by the playable cells (grid minus inner walls), scales by 10000, floors
    /// and divides by 100, so the percent is truncated to two decimals. For example, 123 on 400
    /// cells gives 3075, which becomes 30.75.
    /// </summary>
    public static float ScoreIntToPercent(int score)
    {
        float f = score;
        return Mathf.Floor(f / (CellManager.instance.hCells * CellManager.instance.vCells - CellManager.instance.nbInnerWalls) * 10000) / 100;
    }

    public int GetControl()
    {
        return currentControl;
    }

    public List<Player> GetPlayers()
    {
        return players;
    }

    public void AddPlayer(Player p)
    {
        players.Add(p);
    }

    /// <summary>
    /// Hands the colour back to ColorManager. A skinned bot also frees a skin place for SpawnBots.
    /// </summary>
    public void RemovePlayer(Player p, Color c)
    {
        if (p.avatar != string.Empty && !p.isPlayer)
        {
            nbBotsWithSkinCounter--;
        }

        players.Remove(p);
        ColorManager.instance.ReleaseColor(c);
    }

    /// <summary>
    /// Linear search; returns null when no player has that id.
    /// </summary>
    public Player GetPlayerById(int id)
    {
        foreach (Player p in players)
        {
            if (p.playerId == id)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Begins a round, or first offers a rewarded video for an extra life when one is due. The
    /// human then spawns later, from the offer screen's outcome.
    /// </summary>
    public void StartGame()
    {
        SoundManager.Instance.Play(PaperSoundsEnum.interface_startgame);

        // A rewarded mode already granted means no second offer: both modes spawn straight away.
        if (rewardedVideoMode == RewardedVideoMode.extraLife)
        {
            SpawnPlayer();
            return;
        }
        else if (rewardedVideoMode == RewardedVideoMode.instantExtraLife)
        {
            SpawnPlayer();
            return;
        }

        bool hasRewardedVideoBeenShown = false;

        // These exact nicknames make the offer due at once.
        if (savedNickname == "Showvideo" || savedNickname == "Showall")
        {
            nextLifeTime = Time.time - 1f;
        }
        // Offers only when a time is scheduled and has passed, no extra life is already held, and
        // a video is ready. Otherwise the human spawns immediately.
        if (nextLifeTime > 0 && nextLifeTime < Time.time && !extralife && AdManager.instance.HasRewardedVideoReady())
        {
            hasRewardedVideoBeenShown = true;
            AnalyticsManager.LogRewardedVideoProposed();
            UIManager.instance.ShowExtraLifeScreen();
            AnalyticsManager.LogCustomEvent("ShowExtraLifePopup", 1f);
        }
        else
        {
            SpawnPlayer();
        }

        // Reschedules when nothing was scheduled, or when the time had passed and the offer was
        // shown. If the time passed but no offer could be made, the value stays in the past so the
        // next StartGame tries again.
        if (nextLifeTime <= 0 || nextLifeTime < Time.time)
        {
            if (hasRewardedVideoBeenShown || nextLifeTime <= 0)
            {
                // Random.Range with ints excludes the upper bound, so the delay is 2, 3 or 4
                // minutes: 120, 180 or 240 seconds.
                var randomMin = UnityEngine.Random.Range(2, 5);
                var randomSec = randomMin * 60f;
                nextLifeTime = Time.time + randomSec;
            }
        }
    }

    /// <summary>
    /// Asks for the next videos and interstitials 2 seconds after the human spawns.
    /// </summary>
    private IEnumerator DelayFetchAdsFromSpawn()
    {
        yield return new WaitForSeconds(2f);
        AdManager.instance.FetchVideos();
        AdManager.instance.FetchInterstitials();
    }

    public void CancelRewardedVideoPopup ()
    {
        // In instant mode the offer came while the human was dying mid-round, so declining hides
        // the screen and lets the death proceed. At round start, declining simply spawns the
        // human.
        if (rewardedVideoMode == RewardedVideoMode.instantExtraLife)
        {
            UIManager.instance.HideExtraLifeScreen();
            if( CellManager.instance.mainPlayer != null)
            {
                CellManager.instance.mainPlayer.GetComponent<Player>().ProceedToDeath(false);
            }
        }
        else
        {
            SpawnPlayer();
        }
    }

    /// <summary>
    /// Resets per-round flags and counters, shows the round UI, creates the human from the bot
    /// prefab and removes bots wearing the human's skin. It ends by starting the round timer.
    /// </summary>
    public void SpawnPlayer()
    {
        AdManager.instance.ShowBanner();

        if (QuestManager.qenabled && QuestManager.instance != null)
        {
            QuestManager.instance.DisplayQuestRecap();
        }

        SoundManager.Instance.Play(PaperSoundsEnum.player_start);
        superBonus = false;
        gameWillEnd = false;

        diamonds = 0;
        instance.UpdateScore();

        // Runs as a coroutine so the ad fetch happens 2 seconds later, not during spawn.
        StartCoroutine(DelayFetchAdsFromSpawn());
        UIManager.instance.HideExtraLifeScreen();
        UIManager.instance.RefreshHearthState();
        UIManager.instance.ShowScores();
        UIManager.instance.showControl(currentControl);



        // The nickname comes from the menu text field. An empty field gets "Guest_" plus a number
        // from 100 to 9999.
        string nickname = GameObject.Find("NicknameText").GetComponent<Text>().text;
        if (nickname == string.Empty)
        {
            // assign random nickname
            nickname = "Guest_" + UnityEngine.Random.Range(100, 10000);
        }
        savedNickname = nickname;
        UIManager.instance.HideMenu();

        // Update the kill counter UI
        killCounterObject.SetActive(true);
        killCounterText.text = "0";

        // Update the diamond counter UI
        if(enableDiamonds)
        {
            DiamondCounterObject.SetActive(true);
            DiamondCounterText.text = "0";
        }
        else
        {
            DiamondCounterObject.SetActive(false);
        }

        // Create and fill in the player
        var playerGO = Instantiate(botPrefab, new Vector3(1000, 1000, -2), Quaternion.identity);
        // Registered as the main player before its fields are set, so the other
        // CellManager.mainPlayer checks in this class see it from here on.
        CellManager.instance.mainPlayer = playerGO;

        playerGO.GetComponent<Player>().isPlayer = true;
        playerGO.GetComponent<Player>().pseudo.GetComponent<MeshRenderer>().sortingOrder = 4300;

        playerGO.transform.name = savedNickname;
        playerGO.GetComponent<Player>().name = savedNickname;
        // With no chosen avatar, the prefab's own avatar value is left as it is.
        if (avatarIdText != string.Empty)
        {
            playerGO.GetComponent<Player>().avatar = avatarIdText;
        }

        AnalyticsManager.LogProgression(GameAnalyticsSDK.GAProgressionStatus.Start, "Game", "_", "_", 0);

        foreach(var p in playersScoreSlot)
        {
            p.SetActive(true);
        }

        // kill bots that have chosen the same skin of the player
        foreach (Player bot in players.ToArray())
        {
            // Iterates over a copy, so removals from players while bots die don't break the
            // enumeration.
            if (bot.avatar != string.Empty && bot.avatar == avatarIdText && !bot.isPlayer)
            {
                bot.Die(true, true);
            }
        }
        chronoStart = Time.time;
    }

    /// <summary>
    /// Does nothing when there is no main player.
    /// </summary>
    public void RespawnPlayer()
    {
        var playerGO = CellManager.instance.mainPlayer;
        if (playerGO != null)
        {
            StartCoroutine(playerGO.GetComponent<Player>().ExtraLifeThenRespawn());
        }
    }

    /// <summary>
    /// Ends the round through the human's death path. Nothing happens when no human is spawned.
    /// </summary>
    public void ReturnToHome()
    {
        GameObject playerGO = CellManager.instance.mainPlayer;

        if (playerGO != null)
        {
            playerGO.GetComponent<Player>().ProceedToDeath(true);
        }
    }

    /// <summary>
    /// Ranks every player by score into the five leaderboard slots, hands the crown to the leader,
    /// and hides unused slots. It runs only while the Score object exists.
    /// </summary>
    public void UpdateScore()
    {
        if (Score)
        {
            UpdatePlayerScore();
            // This re-sort by score undoes the cell-count order that UpdatePlayerScore just left
            // in players.
            players.Sort((Player a, Player b) =>
            {
                return b.score.CompareTo(a.score);
            });
            int i = 0;
            int max = 0;
            foreach (Player y in players)
            {
                // The leader gets the crown in every mode except insane, where nobody wears one.
                if (i == 0 && ModeManager.GetMode() != ModeManager.INSANE_MODE)
                {
                    y.crown.SetActive(true);
                }
                else
                {
                    y.crown.SetActive(false);
                }
                if (i == 0)
                {
                    max = y.score;
                }
                // i counts filled slots. With more than five players the loop breaks at 5, and the
                // hiding loop below then has nothing to do.
                if (i < 5) // only top 5
                {
                    GameObject s = playersScoreSlot[i];
                    s.SetActive(true);
                    if (y.avatar == string.Empty)
                    {
                        s.GetComponent<ScoreSlot>().SetColor(y.color);
                        s.GetComponent<ScoreSlot>().image.sprite = AvatarController.instance.GetBarreScore("id_RANDCOLOR");
                        s.GetComponent<ScoreSlot>().image.sprite = scoreSlotOriginalSprite;

                    }
                    else
                    {
                        s.GetComponent<ScoreSlot>().SetColor(Color.white);
                        s.GetComponent<ScoreSlot>().SetNicknameColor(AvatarController.instance.GetColor(y.avatar));
                        s.GetComponent<ScoreSlot>().image.sprite = AvatarController.instance.GetBarreScore(y.avatar);
                    }
                    s.GetComponent<ScoreSlot>().SetPosition(i);
                    s.GetComponent<ScoreSlot>().SetPoints(y.score, y.name);
                    // Widths are cells over the leader's score. For example, with a leader at 200
                    // and a player holding 50 cells, the width is 0.25.
                    float ownedCellFloatCount = y.ownedCells.Count;
                    var width = ownedCellFloatCount / max;
                    s.GetComponent<ScoreSlot>().SetWidth(width);
                }
                else
                {
                    break;
                }
                i++;
            }
            // hide not used slots
            for (int j = i; j < 5; j++)
            {
                // Covers the case of fewer than five players: for example, with 3 players, slots 3
                // and 4 are hidden.
                GameObject s = playersScoreSlot[j];
                s.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each pass starts a fresh copy of itself after 3 seconds, so it repeats until this
    /// component's coroutines stop.
    /// </summary>
    IEnumerator UpdateScoreRoutine()
    {
        UpdateScore();
        yield return new WaitForSeconds(3);
        StartCoroutine(UpdateScoreRoutine());
    }

    /// <summary>
    /// Same self-restarting pattern on a 5-second period, one bot each time.
    /// </summary>
    IEnumerator SpawnBotsRoutine()
    {
        SpawnBots(1);
        yield return new WaitForSeconds(5);
        StartCoroutine(SpawnBotsRoutine());
    }

    /// <summary>
    /// Returns, rather than skipping, at the cap or in insane mode, so a request for nb may create
    /// fewer bots. For example, with the cap at 20 and 18 players, SpawnBots(5) creates 2.
    /// </summary>
    public void SpawnBots(int nb)
    {
        for (int i = 0; i < nb; i++)
        {
            if (players.Count >= nbBot || ModeManager.GetMode() == ModeManager.INSANE_MODE)
                return;
            // Create and fill in the bot
            GameObject botGo = Instantiate(botPrefab, new Vector3(1000, 1000, -1), Quaternion.identity);

            botGo.GetComponent<Player>().isPlayer = false;

            // Only up to nbBotsWithSkinTarget bots at a time get a skin drawn from
            // AvatarController.instance.names.
            if (nbBotsWithSkinCounter < nbBotsWithSkinTarget)
            {
                // Assign a random skin to the bot
                string skinName = AvatarController.instance.names[UnityEngine.Random.Range(0, AvatarController.instance.names.Count)];
                // A bot never gets the human's skin. In that case it stays unskinned and doesn't
                // count toward the target.
                if (CellManager.instance.mainPlayer != null)
                {
                    Player playerRef = CellManager.instance.mainPlayer.GetComponent<Player>();
                    if (skinName == playerRef.avatar)
                    {
                        skinName = string.Empty;
                    }
                }
                // "id_RANDCOLOR" is treated as no skin, the same entry as defaultInventaire.
                if (skinName == "id_RANDCOLOR")
                {
                    skinName = string.Empty;
                }
                botGo.GetComponent<Player>().avatar = skinName;
                if (skinName != string.Empty) nbBotsWithSkinCounter++;
            }

            botGo.GetComponent<Player>().pseudo.GetComponent<MeshRenderer>().sortingOrder = 4300;

            // The container is looked up by name for each bot, so a "BotContainer" object must
            // exist in the scene.
            botGo.transform.parent = GameObject.Find("BotContainer").transform;
        }
    }

    /// <summary>
    /// Adds one bot after the delay, still subject to the cap in SpawnBots.
    /// </summary>
    public IEnumerator DelayedRespawn(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        SpawnBots(1);
    }

    public void RestartMap()
    {
        foreach (Player bot in players.ToArray())
        {
            if (!bot.isPlayer)
                bot.Die(false, true);
        }
        // One place is left for the human, since the cap counts players.Count.
        SpawnBots(nbBot - 1);
    }

    /// <summary>
    /// nb is the total shown, but the quest counter grows by 1 per call, whatever nb is.
    /// </summary>
    public void UpdateKill(int nb)
    {
        QuestManager.instance.IncrementPersistantCounter("kills", 1);
        killCounterText.text = nb.ToString();
    }

    /// <summary>
    /// Stores the new total, not an increment.
    /// </summary>
    public void UpdateDiamonds(int nb)
    {
        diamonds = nb;
        DiamondCounterText.text = nb.ToString();
    }

    /// <summary>
    /// Normal mode and any unknown mode both use bestScore.
    /// </summary>
    public int GetBestScoreToUse()
    {
        int bestScoreToUse = bestScore;
        if (ModeManager.GetMode() == ModeManager.HARD_MODE)
        {
            bestScoreToUse = bestScore_hard;
        }
        else if (ModeManager.GetMode() == ModeManager.INSANE_MODE)
        {
            bestScoreToUse = bestScore_insane;
        }
        return bestScoreToUse;
    }

    public void ShowMenu()
    {
        UIManager.instance.ShowMenu(savedNickname, lastScore, GetBestScoreToUse(), lastKill.ToString(), bestKill.ToString());
    }

    public void ShowControlMenu()
    {
        UIManager.instance.ShowControlMenu(currentControl);
        SoundManager.Instance.Play(PaperSoundsEnum.interface_openmenu);
    }

    public void ChangeSkin(int skinId)
    {
        AnalyticsManager.LogCustomEvent("ChangeSkin", skinId);
        currentEmote = skinId;
        SaveProgress();
        ShowMenu();
    }

    public void ChangeControl(int control)
    {
        SoundManager.Instance.Play(PaperSoundsEnum.interface_selectskin);
        AnalyticsManager.LogCustomEvent("ChangeControl", control);
        currentControl = control;
        SaveProgress();
    }

    /// <summary>
    /// Updates the consecutive-days counter once per calendar day, zooms the camera out, shows the
    /// game-over screen and starts the 20-second wait for GameEndInterstitial.
    /// </summary>
    public void GameEnd(int score, int kill)
    {
        if (QuestManager.qenabled && QuestManager.instance != null)
        {
            QuestManager.instance.ForceHideQuestRecap();
            // Dates are compared as short-date strings in the current culture, so they are the
            // same format as the stored value.
            string todaysDate = DateTime.Now.ToShortDateString();
            string lastDateGameWasPlayed = string.Empty;
            if (PlayerPrefs.HasKey("LastDayPlayed"))
            {
                lastDateGameWasPlayed = PlayerPrefs.GetString("LastDayPlayed", string.Empty);

                // A second game on the same day changes nothing. On a new day, the streak grows
                // when the stored day is yesterday; otherwise it restarts at 1.
                if (todaysDate != lastDateGameWasPlayed)
                {
                    // TryParse reads with the current culture, matching ToShortDateString. A
                    // stored date that no longer parses leaves DateTime.MinValue: a gap.
                    System.DateTime oDate;
                    System.DateTime.TryParse(lastDateGameWasPlayed, out oDate);
                    System.DateTime oDateExpected = oDate.AddDays(1);

                    if (todaysDate != oDateExpected.ToShortDateString())
                        QuestManager.instance.ReinitPersistantCounter("DayPlayed");

                    QuestManager.instance.IncrementPersistantCounter("DayPlayed", 1);
                }
            }
            else
            {
                // With no record at all, the streak starts at 1.
                QuestManager.instance.ReinitPersistantCounter("DayPlayed");
                QuestManager.instance.IncrementPersistantCounter("DayPlayed", 1);
            }

            PlayerPrefs.SetString("LastDayPlayed", todaysDate);
        }

        // DOTween moves the orthographic size to 15 over half a second.
        Camera.main.DOOrthoSize(15, 0.5f);
        GameOver.instance.Show(score, kill);
        // The reference is stored before the coroutine starts, so StopCoroutineGameOver can cancel
        // this exact wait.
        gameOverCoroutine = TempWaitDisplayScore(score, kill);
        QuestManager.instance.AddData("GameEndScore", score);
        StartCoroutine(gameOverCoroutine);
    }

    public void StopCoroutineGameOver()
    {
        StopCoroutine(gameOverCoroutine);
    }

    IEnumerator TempWaitDisplayScore(int score, int kill)
    {
        yield return new WaitForSeconds(20f);

        GameEndInterstitial(score, kill);
    }

    /// <summary>
    /// Decides whether a full-screen ad goes between the round and GameEndProcess. When it does,
    /// processing runs 1 second later through WaitForInterstitial.
    /// </summary>
    public void GameEndInterstitial(int score, int kill)
    {
        SoundManager.Instance.Stop(PaperSoundsEnum.interface_barfill);
        SoundManager.Instance.Stop(PaperSoundsEnum.interface_coinsindapocket);

        bool hasInterstitialBeenShown = false;

        // Counted on every call, so the third game since the last ad can show one before
        // nextInterstitialTime.
        nbPartiesBeforeInterstitial++;

        // These exact nicknames make an ad due at once.
        if (savedNickname == "Showinterstitial" || savedNickname == "Showall")
        {
            nextInterstitialTime = Time.time - 1f;
        }

        // Needs ads to be enabled, an ad to be scheduled (a time above 0), the time passed or
        // three games played, and an ad ready. For example, three quick games within 30 seconds
        // still allow an ad on the third.
        if (!noAds && (nextInterstitialTime > 0 && (nextInterstitialTime < Time.time || nbPartiesBeforeInterstitial >= 3) && AdManager.instance.HasIntersitialReady()))
        {
            hasInterstitialBeenShown = true;
            StartCoroutine(WaitForInterstitial(score, kill));
            AdManager.instance.showInterstitial();
            nbPartiesBeforeInterstitial = 0;
        }
        else
        {
            GameEndProcess(score, kill);
        }

        // Same rescheduling rule as in StartGame. After an ad, or when nothing was scheduled, the
        // next is at least minTimeBetweenTwoFSAds seconds away; otherwise the past time is kept.
        if (nextInterstitialTime <= 0 || nextInterstitialTime < Time.time)
        {
            if (hasInterstitialBeenShown || nextInterstitialTime <= 0)
            {
                resetNextInterstitialTime();
            }
        }
    }

    private void resetNextInterstitialTime ()
    {
        nextInterstitialTime = Time.time + minTimeBetweenTwoFSAds;
    }

    /// <summary>
    /// Delays the end processing by 1 second after the ad request.
    /// </summary>
    IEnumerator WaitForInterstitial(int score, int kill)
    {
        yield return new WaitForSeconds(1f);
        GameEndProcess(score, kill);
    }

    /// <summary>
    /// Records the round: last values, the mode's best, kill best, analytics, quest data and the
    /// games-played count, then saves everything and plays the return-to-menu animation.
    /// </summary>
    public void GameEndProcess(int score, int kill)
    {
        lastScore = score;
        lastKill = kill;

        // Compared before the best is updated, so only a strictly higher score counts.
        if (score > GetBestScoreToUse())
        {
            QuestManager.instance.IncrementPersistantCounter("HighScoreBeaten", 1);
        }


        // The best is the higher of score and current best, capped at the full grid size. This cap
        // doesn't subtract inner walls, unlike ScoreIntToPercent.
        int normalizedBestScore = Mathf.Min(Mathf.Max(score, GetBestScoreToUse()), CellManager.instance.hCells * CellManager.instance.vCells);
        if (ModeManager.GetMode() == ModeManager.NORMAL_MODE)
        {
            bestScore = normalizedBestScore;
        }
        if (ModeManager.GetMode() == ModeManager.HARD_MODE)
        {
            bestScore_hard = normalizedBestScore;
        }
        if (ModeManager.GetMode() == ModeManager.INSANE_MODE)
        {
            bestScore_insane = normalizedBestScore;
        }
        bestKill = Mathf.Max(kill, bestKill);

        AnalyticsManager.LogProgression(GameAnalyticsSDK.GAProgressionStatus.Complete, "GameEnd", "GameEnd", "GameEnd", score);
        chronoEnd = Time.time;
        float chrono = chronoEnd - chronoStart;
        nbParties++;
        AnalyticsManager.LogGamePlayed(score, nbParties, chrono);
        // Per-game events are logged only for the first 20 games.
        if (nbParties <= 20)
        {
            Debug.Log("End game " + nbParties);
            AnalyticsManager.LogCustomEvent("End Game " + nbParties, score);
        }

        // Milestone counts are sent to a separate analytics call.
        if (nbParties == 1 || nbParties == 10 || nbParties == 20 || nbParties == 50 || nbParties == 100 || nbParties == 500 || nbParties == 1000)
        {
            AnalyticsManager.LogNbPartiesTenjin(nbParties);
        }

        QuestManager.instance.IncrementPersistantCounter("nbParties", 1);
        QuestManager.instance.AddData("lastNicknameUsed", savedNickname);
        QuestManager.instance.AddData("AvatarUsed", avatarIdText);
        QuestManager.instance.AddData("scoreForPacifist", score);
        QuestManager.instance.AddData("killsForPacifist", kill);

        // SaveProgress runs after every field above has been updated, so this round is kept even
        // if the app closes during the animation.
        SaveProgress();
        GameOver.instance.PlayReturnToMenuAnimation();
    }

    /// <summary>
    /// Writes every persistent field to PlayerPrefs, then overwrites the inventory file with a
    /// binary-serialized SaveInventory.
    /// </summary>
    public void SaveProgress()
    {
        SaveInventory saveInventory = new SaveInventory();
        saveInventory.inventaire = inventaire;

        PlayerPrefs.SetInt("bestScore", bestScore);
        PlayerPrefs.SetInt("bestScore_hard", bestScore_hard);
        PlayerPrefs.SetInt("bestScore_insane", bestScore_insane);
        PlayerPrefs.SetString("nickname", savedNickname);
        PlayerPrefs.SetInt("currentControl", currentControl);
        PlayerPrefs.SetInt("hasSeenTuto", hasSeenTuto ? 1 : 0);
        PlayerPrefs.SetInt("nbParties", nbParties);
        PlayerPrefs.SetInt("extralife", extralife ? 1 : 0);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetString("avatarIdText", avatarIdText);
        PlayerPrefs.SetInt("noAds", noAds ? 1 : 0);
        // The percent copies are derived from the stored bests; LoadProgress doesn't read them
        // back.
        PlayerPrefs.SetFloat("bestScorePC", ScoreIntToPercent(bestScore));
        PlayerPrefs.SetFloat("bestScore_hardPC", ScoreIntToPercent(bestScore_hard));
        PlayerPrefs.SetFloat("bestScore_insanePC", ScoreIntToPercent(bestScore_insane));

        PlayerPrefs.Save();

        string destination = Application.persistentDataPath + "/playerInventory.dat";
        FileStream file;

        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so the inventory list is fully replaced each
        // save.
        file = File.Create(destination);
        bf.Serialize(file, saveInventory);

        file.Close();
    }

    /// <summary>
    /// Reads the older save file first and the inventory file next, then lets each PlayerPrefs key
    /// that exists override the value, so PlayerPrefs wins wherever both hold a value.
    /// </summary>
    public void LoadProgress()
    {
        // Read old undeleted file
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder is set before Deserialize, so only the types SaveBinder accepts can come
            // out of the file.
            bf.Binder = new SaveBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);

            Save save = (Save)bf.Deserialize(file);

            bestScore = save.bestScore;
            savedNickname = save.nickname;
            currentControl = save.currentControl;
            hasSeenTuto = save.hasSeenTuto;
            nbParties = save.nbParties;
            extralife = save.extralife;

            file.Close();
        }

        // A missing inventory file leaves the inventaire field as it was.
        if (File.Exists(Application.persistentDataPath + "/playerInventory.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInventory.dat", FileMode.Open);

            SaveInventory save = (SaveInventory)bf.Deserialize(file);

            inventaire = save.inventaire;

            file.Close();
        }

        // The hard and insane bests come only from PlayerPrefs, since the older file holds just
        // bestScore.
        if (PlayerPrefs.HasKey("bestScore"))
        {
            bestScore = PlayerPrefs.GetInt("bestScore");
        }
        if (PlayerPrefs.HasKey("bestScore_hard"))
        {
            bestScore_hard = PlayerPrefs.GetInt("bestScore_hard");
        }
        if (PlayerPrefs.HasKey("bestScore_insane"))
        {
            bestScore_insane = PlayerPrefs.GetInt("bestScore_insane");
        }

        if (PlayerPrefs.HasKey("nickname"))
        {
            savedNickname = PlayerPrefs.GetString("nickname");
        }
        if (PlayerPrefs.HasKey("currentControl"))
        {
            currentControl = PlayerPrefs.GetInt("currentControl");
        }
        if (PlayerPrefs.HasKey("hasSeenTuto"))
        {
            hasSeenTuto = PlayerPrefs.GetInt("hasSeenTuto") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("nbParties"))
        {
            nbParties = PlayerPrefs.GetInt("nbParties");
        }
        if (PlayerPrefs.HasKey("extralife"))
        {
            extralife = PlayerPrefs.GetInt("extralife") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("coins"))
        {
            coins = PlayerPrefs.GetInt("coins");
        }
        if (PlayerPrefs.HasKey("avatarIdText"))
        {
            avatarIdText = PlayerPrefs.GetString("avatarIdText");
        }
        if (PlayerPrefs.HasKey("noAds"))
        {
            noAds = PlayerPrefs.GetInt("noAds") == 1 ? true : false;
        }
    }

    /// <summary>
    /// Loads the tutorial scene by its build index.
    /// </summary>
    public void ShowTuto()
    {
        SceneManager.LoadScene((int)Common.Scenes.Tuto);
    }

    /// <summary>
    /// Loads the leaderboard scene by its path.
    /// </summary>
    public void ShowLeaderboard()
    {
        SceneManager.LoadScene("Scenes/Leaderboard");
    }

    /// <summary>
    /// The coin total is updated and saved at once; the animation only changes the displayed
    /// number.
    /// </summary>
    public void AddCoinsWithAnimation(int nb)
    {
        coins = coins + nb;
        SaveProgress();

        // Stops a running animation so two coroutines don't write the same text.
        if (coinAnimationCoroutine != null)
        {
            StopCoroutine(coinAnimationCoroutine);
        }

        coinAnimationCoroutine = StartCoroutine(CoinAnimationCoroutine(nb));

    }

    /// <summary>
    /// Counts the displayed coins from the old total to the new one over one second, then lets
    /// UIManager set the exact final value. For example, going from 100 to 150 shows 125 at half a
    /// second.
    /// </summary>
    private IEnumerator CoinAnimationCoroutine(int nb)
    {
        int start = coins - nb;
        int target = coins;
        int duration = 1; // seconds
        int tscore = 0;
        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration; // normalize ellapsed time [0 ; 1]

            // Casting to int truncates, so the shown value can trail by one until
            // UpdateCoinsCounter runs.
            tscore = (int)Mathf.Lerp(start, target, progress);
            UIManager.instance.NbCoinsTxt.text = tscore.ToString();
            yield return null;

            timer += Time.deltaTime;
        }
        UIManager.instance.UpdateCoinsCounter();
    }

    /// <summary>
    /// Adds coins with no animation; the counter updates at once.
    /// </summary>
    public void AddCoins(int nb)
    {
        coins = coins + nb;
        SaveProgress();
        UIManager.instance.UpdateCoinsCounter();
    }

    /// <summary>
    /// Returns true and saves when the balance covers nb, so a balance of exactly nb reaches 0.
    /// </summary>
    public bool SpendCoins(int nb)
    {
        if (coins >= nb)
        {
            coins = coins - nb;
            SaveProgress();
            UIManager.instance.UpdateCoinsCounter();
            return true;
        }
        else
        {
            // Without enough coins, the total is unchanged and the shop opens instead.
            UIManager.instance.ShowBoutique();
            return false;
        }
    }

    public bool ShouldShowRater()
    {
        bool hasAlreadyRated = Dalmevan.Rater.HasAlreadyRatedThisVersion();

        // && binds tighter than ||, so this exact nickname forces true. Otherwise the prompt needs
        // no rating for this version and more than 30 games.
        if (!hasAlreadyRated && nbParties > 30 || savedNickname == "Showrater")
        {
           return true;
        }

        return false;
    }

    public void OpenRating()
    {
        UIManager.instance.rater.SetActive(false);
        if (Lean.Localization.LeanLocalization.CurrentLanguage == "Chinese")
        {
            Application.OpenURL("market://details?id=APP_PACKAGE_ID");
            // This path records the rating itself, under a key that includes the app version.
            PlayerPrefs.SetInt("HasRated" + Application.version, 1);
        }
        else
        {
            Dalmevan.Rater.instance.Show();
        }
    }


    /// <summary>
    /// Draws a reward multiplier from cumulative thresholds: 1 at 20%, 2 at 31%, 3 at 33%, 5 at
    /// 10%, 10 at 5% and 20 at 1%. For example, a draw of 0.6 gives 3.
    /// </summary>
    public int DrawMultiplier()
    {
        float multiValue = UnityEngine.Random.Range(0f, 1f);

        int multiplier = 0;

        if (multiValue < 0.2f)
        {
            multiplier = 1;

        }
        else if (multiValue < 0.51f)
        {
            multiplier = 2;

        }
        else if (multiValue < 0.84f)
        {
            multiplier = 3;

        }
        else if (multiValue < 0.94f)
        {
            multiplier = 5;

        }
        else if (multiValue < 0.99f)
        {
            multiplier = 10;

        }
        else if (multiValue <= 1)
        {
            // Random.Range with floats can return 1 itself. This branch catches it, so the result
            // is never 0.
            multiplier = 20;
        }

        return multiplier;
    }

    /// <summary>
    /// Starts the victory sequence once per round, and the forced end follows 3 seconds later.
    /// </summary>
    public void GameComplete(int score, int kill)
    {
        if (!gameWillEnd)
        {
            gameWillEnd = true;

            popupVictoryInstance = Instantiate(popupGameFinished, new Vector3(0, 0, 0), Quaternion.identity);
            // Parenting to the main camera at local z 1 keeps the popup in front of the view
            // wherever the camera is.
            popupVictoryInstance.transform.SetParent(Camera.main.transform);
            popupVictoryInstance.transform.position = Vector3.zero;
            popupVictoryInstance.transform.localPosition = new Vector3(0f, 0, 1.0f);

            StartCoroutine(ForceEndGame(3, score, kill));
        }
    }

    /// <summary>
    /// After the delay, removes the popup and ends the round through the human's death, unless the
    /// human already died.
    /// </summary>
    IEnumerator ForceEndGame(int delay, int score, int kill)
    {
        yield return new WaitForSeconds(delay);
        Destroy(popupVictoryInstance);
        // SpawnPlayer clears gameWillEnd, so a new round started during the delay isn't ended.
        if (gameWillEnd)
        {
            if (CellManager.instance.mainPlayer != null && !CellManager.instance.mainPlayer.GetComponent<Player>().died)
            {
                // Diamond spawning is switched off before the forced death.
                CellManager.instance.mainPlayer.GetComponent<Player>().shouldSpawnDiamond = false;
                CellManager.instance.mainPlayer.GetComponent<Player>().ProceedToDeath(true);
            }
        }
    }

    /// <summary>
    /// Compares the menu nickname text with fixed strings; each exact match triggers one action:
    /// redraw quests, show all mode buttons, enable quests, set the instant extra life mode, or add
    /// 100000 coins.
    /// </summary>
    public void CheckCheatCodes ()
    {
        string nickname = GameObject.Find("NicknameText").GetComponent<Text>().text;
        if (nickname == "RerollMissionsTomPasDeCafe")
        {
            if (QuestManager.instance) {
                QuestManager.instance.TEST_RedrawQuests();
            }
        }

        if (nickname == "Hardmodeleoestleplusbeau")
        {
            UIManager.instance.buttonNormal.SetActive(true);
            UIManager.instance.buttonHard.SetActive(true);
            UIManager.instance.buttonInsane.SetActive(true);
        }

        if (nickname == "Groundcontroltomajortom")
        {
            QuestManager.instance.ToggleEnable(true);
        }

        if (nickname == "RewardMode2")
        {
            rewardedVideoMode = RewardedVideoMode.instantExtraLife;
        }

        if (nickname == "MoneyMoneyMoneyMustBeFunny")
        {
            GameManager.instance.AddCoins(100000);
        }
    }
}

/// <summary>
/// Resolves type names read by BinaryFormatter in LoadProgress. Any type besides Save,
/// SaveInventory and a generic List of string throws, which stops the read.
/// </summary>
sealed class SaveBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Matches on the full type name only and ignores assemblyName, so files written under
        // another assembly name still bind.
        if (typeName == typeof(Save).FullName)
        {
            return typeof(Save);
        }
        if (typeName == typeof(SaveInventory).FullName)
        {
            return typeof(SaveInventory);
        }
        // The serialized name of a generic list embeds the element type's assembly details, so a
        // prefix match is used instead of an exact name.
        if (typeName.StartsWith("System.Collections.Generic.List`1[[System.String,", StringComparison.Ordinal))
        {
            return typeof(List<string>);
        }
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}
