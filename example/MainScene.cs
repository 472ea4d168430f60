// The start (plays Unity's part): the Main scene (build index 0): camera, board containers, menu
// and in-game UI, and the managers in an execution order that works.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Example
{
    public static class MainScene
    {
        public static void Build()
        {
            // Fetched first so every template exists before a manager field refers to it. Within a
            // launch it is built only once.
            Prefabs p = Prefabs.Get();

            GameObject cam = Scenes.Camera();
            // The board's backdrop: a quad whose vertex colours Background sets to a gradient.
            GameObject backdrop = U.Go("Board background", cam);
            // The mesh starts with four vertices, all at the origin, and no triangles.
            backdrop.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
            backdrop.AddComponent<Background>();
            U.Go("TileContainer");
            U.Go("BotContainer");

            GameObject canvas = U.Ui("Canvas", (Transform)null, 1080, 1920);
            Image blood = U.Img("Blood", canvas);
            // The blood overlay starts disabled and fully transparent; FollowPlayer is the
            // component that holds it.
            blood.enabled = false;
            blood.color = new Color(1f, 1f, 1f, 0f);
            FollowPlayer follow = cam.AddComponent<FollowPlayer>();
            follow.blood = blood;
            // Kept in a local variable, because UIManager.vignetteEffect gets it further down.
            VignetteAndChromaticAberration vignette = cam.AddComponent<VignetteAndChromaticAberration>();

            // Menu
            GameObject menu = U.Ui("Menu", canvas);
            Image background = U.Img("Background", menu);
            GameObject nickname = U.Ui("Nickname", menu);
            Text nicknameText = U.Txt("NicknameText", nickname);
            InputField nicknameField = nickname.AddComponent<InputField>();
            nicknameField.textComponent = nicknameText;
            // GameManager.instance is read only when editing ends, after the GameManager added
            // below exists. This is the listener that the type command fires on Nickname.
            nicknameField.onEndEdit.AddListener(s => GameManager.instance.CheckCheatCodes());
            U.Btn("Play", menu, "PLAY").AddComponent<ButtonAnim>();
            GameObject highScoreBar = U.Img("HighScoreBar", menu).gameObject;
            Text highScoreText = U.Txt("HighScoreText", menu, "00.00%");
            // Only NORMAL is built without a lock. HARD and INSANE get an active Lock child.
            GameObject normal = ModeButton("ButtonNormal", menu, "NORMAL", false);
            GameObject hard = ModeButton("ButtonHard", menu, "HARD", true);
            GameObject insane = ModeButton("ButtonInsane", menu, "INSANE", true);
            GameObject currentAvatar = U.Ui("CurrentAvatar", menu);
            GameObject rate = U.Btn("Rate", menu, "RATE");
            GameObject subMenus = U.Ui("SubMenus", menu);
            U.Btn("Controls", subMenus, "CONTROLS");
            U.Btn("Shop", subMenus, "SHOP");
            U.Btn("Inventory", subMenus, "SKINS");
            GameObject adsFree = U.Ui("AdsFree", menu);
            U.Img(adsFree);
            adsFree.AddComponent<AdsFreeCornerBannerController>();

            GameObject mission = U.Ui("Mission", menu);
            U.Anim(mission);
            List<GameObject> questSlots = new List<GameObject>();
            // One QuestSlot object per MAX_QUEST_COUNT, named QuestSlot0 upward. The same list
            // becomes QuestManager.UISlots.
            for (int i = 0; i < QuestManager.MAX_QUEST_COUNT; i++) questSlots.Add(U.Ui("QuestSlot" + i, mission));
            GameObject missionNew = U.Ui("MissionNew", mission);
            U.Anim(missionNew);
            U.Txt("Text", missionNew, "0");
            GameObject chevronG = U.Img("ChevronG", mission).gameObject;
            GameObject chevronD = U.Img("ChevronD", mission).gameObject;

            GameObject coinMenu = U.Ui("CoinMenu", canvas);
            Text nbCoins = U.Txt("NbCoins", coinMenu, "0");

            // Controls
            GameObject controlMenu = U.Hidden(U.Ui("ControlMenu", canvas));
            // Each control choice has a Selected image and a Button. UIManager gets the three
            // containers as swipe, left pad and right pad.
            GameObject swipe = ControlChoice("Swipe", controlMenu);
            GameObject rightPad = ControlChoice("RightPad", controlMenu);
            GameObject leftPad = ControlChoice("LeftPad", controlMenu);
            // Both pads start hidden and are handed to UIManager as controlLeft and controlRight.
            GameObject controlLeft = Pad("ControlLeft", canvas);
            GameObject controlRight = Pad("ControlRight", canvas);

            // In-game overlay
            GameObject scores = U.Hidden(U.Ui("Scores", canvas));
            List<GameObject> slots = new List<GameObject>();
            // Slot1 to Slot5 form the ranking, in that order in GameManager.playersScoreSlot. The
            // player, high score and over-high-score slots share the same ScoreSlot layout.
            for (int i = 1; i <= 5; i++) slots.Add(ScoreSlot("Slot" + i, scores));
            GameObject playerSlot = ScoreSlot("PlayerSlot", scores);
            GameObject highScore = ScoreSlot("HighScore", scores);
            GameObject scoreOverHighScore = ScoreSlot("ScoreOverHighScore", scores);
            GameObject killCounter = U.Hidden(U.Ui("KillCounter", canvas));
            Text killText = U.Txt("Text", killCounter, "0");
            GameObject diamondCounter = U.Hidden(U.Ui("DiamondCounter", canvas));
            Text diamondText = U.Txt("Text", diamondCounter, "0");
            GameObject heart = U.Hidden(U.Img("Heart", canvas).gameObject);
            U.Anim(heart);
            // The old popup root, which the game keeps hidden; the offer's background and popup are
            // beside it.
            GameObject extraLifeRoot = U.Ui("ExtraLife", canvas);
            // The background is a child of the canvas and the popup a child of the background, so
            // hiding the old root leaves them untouched.
            GameObject extraLifeBackground = U.Hidden(U.Img("ExtraLifeBackground", canvas).gameObject);
            GameObject extraLifePopup = U.Ui("ExtraLifePopup", extraLifeBackground);
            U.Anim(extraLifePopup);
            U.Btn("Watch", extraLifePopup, "WATCH");
            U.Btn("NoThanks", extraLifePopup, "NO THANKS");
            GameObject multiplierPopup = U.Hidden(U.Ui("MultiplierPopup", canvas));
            U.Anim(multiplierPopup);
            U.Txt("Text", multiplierPopup, "SUPER BONUS");

            // Game over screen, then the transition whose clip brings the menu back.
            GameObject gameOverRoot = U.Ui("GameOver", canvas);
            GameObject panel = U.Hidden(U.Ui("GameOverPanel", gameOverRoot));
            U.Anim(panel);
            GameObject multiplierGO = U.Ui("Multiplier", panel);
            GameObject diamonds = U.Ui("Diamonds", panel);
            GameObject scoreBar = U.Img("ScoreBar", panel).gameObject;
            GameObject transition = U.Ui("GameOverTransition", canvas);
            // The transition object has both the animator set up here and the GameOverTransition
            // component that GameOver.gameOverTransition refers to.
            U.Anim(transition).AddEvent("Play", 1f, "SwitchToMenu", "Deactivate");
            transition.AddComponent<GameOverTransition>();
            U.Add<GameOver>(gameOverRoot, g =>
            {
                g.gameOver = panel;
                // Score, kill and total texts sit on the panel, while the three diamond texts sit
                // under the Diamonds object also given to diamondsGameObject.
                g.score = U.Txt("Score", panel);
                g.kill = U.Txt("Kill", panel);
                g.diamond = U.Txt("Diamond", diamonds);
                g.scoreMultiplier = U.Txt("ScoreMultiplier", panel);
                g.killMultiplier = U.Txt("KillMultiplier", panel);
                g.diamondMultiplier = U.Txt("DiamondMultiplier", diamonds);
                g.scoreCoins = U.Txt("ScoreCoins", panel);
                g.killCoins = U.Txt("KillCoins", panel);
                g.diamondCoins = U.Txt("DiamondCoins", diamonds);
                g.totalCoins = U.Txt("TotalCoins", panel);
                // The two multiplier texts start as "0" and "1".
                g.multiplierText1 = U.Txt("Text1", multiplierGO, "0");
                g.multiplierText2 = U.Txt("Text2", multiplierGO, "1");
                g.gameOverTransition = transition;
                g.multiplierGO = multiplierGO;
                g.diamondsGameObject = diamonds;
                g.scoreBar = scoreBar.GetComponent<RectTransform>();
                g.scoreText = U.Txt("ScoreText", panel);
                g.highScoreInGameBar = U.Img("HighScoreInGameBar", panel);
            });

            // Managers, in execution order.
            U.Add<CellManager>(U.Go("CellManager"), c =>
            {
                // hCells sets the row length that Commands' grid uses to break its output into
                // lines.
                c.hCells = 80;
                c.vCells = 80;
                c.tilePrefab = p.tile;
                c.tileCapturedSprite = U.Spr("tile captured");
                c.tileCapturedCorner = new List<Sprite>(U.Sprs("tile corner", 4));
                c.botPrefab = p.player;
                c.menu = menu;
                c.wallPrefab = p.wall;
                c.wallTBPrefab = p.wallTB;
                c.diamondPrefab = p.diamond;
                c.SpawnedDiamondPrefab = p.spawnedDiamond;
                // Both diamond prefab fields get the same SpawnedDiamond template.
                c.AnimatedDiamondPrefab = p.spawnedDiamond;
            });
            U.Add<UIManager>(U.Go("UIManager"), u =>
            {
                u.scoreObject = scores;
                u.controlLeft = controlLeft;
                u.controlRight = controlRight;
                u.controlMenu = controlMenu;
                u.menu = menu;
                u.swipeContainer = swipe;
                u.leftPadContainer = leftPad;
                u.rightPadContainer = rightPad;
                u.highScoreBar = highScoreBar.GetComponent<RectTransform>();
                u.highScoreText = highScoreText;
                u.heart = heart;
                u.extraLifePopup = extraLifePopup;
                u.extraLifePopupRoot = extraLifeRoot;
                u.extraLifeBackground = extraLifeBackground;
                u.coinMenu = coinMenu;
                // The animator made on SubMenus here is the one UIManager uses as
                // subMenusAnimator.
                u.subMenusAnimator = U.Anim(subMenus);
                u.NbCoinsTxt = nbCoins;
                u.currentAvatar = currentAvatar;
                u.InventoryPopupPrefab = p.inventoryPopup;
                // The same boutique prefab also goes to IAPManager.boutique below.
                u.boutiquePopupPrefab = p.boutiquePopup;
                u.confirmAchatPopupPrefab = p.confirmAchatPopup;
                u.Canvas = canvas;
                // rater is the menu's RATE button, while raterPrefab below is the Rater popup
                // template.
                u.rater = rate;
                u.multiplierPopup = multiplierPopup;
                u.menuBackground = background.gameObject;
                u.fondNormal = U.Spr("fond normal");
                u.fondHard = U.Spr("fond hard");
                u.fondInsane = U.Spr("fond insane");
                u.buttonNormal = normal;
                u.buttonHard = hard;
                u.buttonInsane = insane;
                u.adsFree = adsFree;
                u.mission = mission;
                u.missionNew = missionNew;
                u.missionChevronG = chevronG;
                u.missionChevronD = chevronD;
                u.raterPrefab = p.rater;
                u.vignetteEffect = vignette;
            });
            // ModeManager gets the popup whose text says a mode unlocks at 100%.
            U.Add<ModeManager>(U.Go("ModeManager"), m => m.popupPrefab = p.modePopup);
            U.Add<ColorManager>(U.Go("ColorManager"), c =>
            {
                // ColorManager gets 15 border sprites and 15 player sprites, plus the shared
                // explosion.
                c.borderTile = new List<Sprite>(U.Sprs("border", 15));
                c.playerSprite = new List<Sprite>(U.Sprs("player", 15));
                c.playerExplosions = new List<GameObject> { p.explosion };
            });
            U.Add<AvatarController>(U.Go("AvatarController"), a =>
            {
                a.colorCubePrefab = p.colorCube;
                // The colour cube is also the Random color avatar's inventory prefab.
                a.avatarList = p.avatars;
            });
            // Boot.Sounds is created in Boot.Register, so this scene must be built after Launch
            // has called Register.
            U.Add<SoundManager>(U.Go("SoundManager"), s => s.m_parameters = Boot.Sounds);
            U.Add<QuestManager>(U.Go("QuestManager"), q =>
            {
                q.UISlots = questSlots;
                q.questPrefabs = p.quests;
                q.slotPrefab = p.questSlot;
                q.missionContainer = mission;
                q.popupPrefab = p.questValidPopup;
                q.popupRecapPrefab = p.questRecapPopup;
            });
            U.Add<GameManager>(U.Go("GameManager"), g =>
            {
                g.trailPrefab = p.trail;
                g.botPrefab = p.player;
                g.Score = scores;
                g.playersScoreSlot = slots;
                g.scoreSlotPlayer = playerSlot;
                g.highScore = highScore;
                g.scoreOverHighScore = scoreOverHighScore;
                g.killCounterText = killText;
                g.killCounterObject = killCounter;
                g.DiamondCounterText = diamondText;
                g.DiamondCounterObject = diamondCounter;
                g.scoreSlotOriginalSprite = U.Spr("score slot");
                g.highScoreOriginalSprite = U.Spr("high score slot");
                g.popupGameFinished = p.victory;
            });
            // AdManager, like the analytics, log and social managers added last, gets no field set
            // here.
            U.Go("AdManager").AddComponent<AdManager>();
            U.Add<IAPManager>(U.Go("IAPManager"), i =>
            {
                // Each Main build refreshes the bundle sprites and passes Boot's shared array to
                // IAPManager.
                i.IAPBundles = Boot.MakeBundles();
                i.boutique = p.boutiquePopup;
                // The same AdsFree corner object that UIManager.adsFree holds.
                i.NoAdsBanner = adsFree;
            });
            U.Go("MixPanelSample").AddComponent<MixPanelSample>();
            U.Go("AnalyticsManager").AddComponent<AnalyticsManager>();
            U.Add<Explosion>(U.Go("Explosion"), e => e.explosionPrefab = p.explosion);
            U.Go("Log").AddComponent<Log>();
            U.Go("FacebookManager").AddComponent<FacebookManager>();
        }

        static GameObject ModeButton(string name, GameObject parent, string label, bool locked)
        {
            // Hidden until a cheat code or the Hardmode_5 AB group shows the modes.
            GameObject b = U.Hidden(U.Btn(name, parent, label));
            U.Img("Barre", b);
            // The Lock child stays active only on a locked mode.
            U.Img("Lock", b).gameObject.SetActive(locked);
            return b;
        }

        static GameObject ControlChoice(string name, GameObject parent)
        {
            GameObject c = U.Ui(name, parent);
            U.Img("Selected", c);
            U.Btn("Button", c);
            return c;
        }

        // Four arrows, each calling CellManager.Turn with its direction (TOP 0, RIGHT 1, DOWN 2, LEFT 3).
        static GameObject Pad(string name, GameObject parent)
        {
            GameObject pad = U.Hidden(U.Ui(name, parent));
            string[] arrows = { "Up", "Right", "Down", "Left" };
            string[] labels = { "^", ">", "v", "<" };
            for (int i = 0; i < 4; i++)
            {
                // Copied per pass, because a for-loop variable is shared across passes. Capturing
                // i would make every arrow turn with 4. CellManager.instance is read on each
                // click.
                int dir = i;
                U.Btn(arrows[i], pad, labels[i]).GetComponent<Button>().onClick.AddListener(() => CellManager.instance.Turn(dir));
            }
            return pad;
        }

        static GameObject ScoreSlot(string name, GameObject parent)
        {
            GameObject go = U.Ui(name, parent);
            U.Add<ScoreSlot>(go, s =>
            {
                // Every score slot has two bars and a Points text.
                s.image = U.Img("Bar", go);
                s.image2 = U.Img("Bar2", go);
                s.points = U.Txt("Points", go);
            });
            return go;
        }
    }
}
