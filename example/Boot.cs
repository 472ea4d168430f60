// The start (plays Unity's part): registers the scenes and assets, and launches the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Lean.Localization;

namespace Example
{
    public record struct QuestInfo(Type type, int objective, int reward, string text);

    /// <summary>
    /// Boot runs in two steps: Register sets up the process once, and Launch runs every time the
    /// game starts.
    /// </summary>
    public static class Boot
    {
        // IAPManager's bundles; the store sells each as "<nbCoins> Coins (Paper)" or "No Ads (Paper)" at its dollar price.
        public static readonly IAPsBundle[] Bundles =
        {
            new IAPsBundle { bundleId = "com.example.game.coins500", nbCoins = 500, dollarPrice = 0.99f },
            new IAPsBundle { bundleId = "com.example.game.coins3000", nbCoins = 3000, dollarPrice = 2.99f, isPopular = true },
            new IAPsBundle { bundleId = "com.example.game.coins10000", nbCoins = 10000, dollarPrice = 6.99f, isBestOffer = true, isAdsFree = true },
            new IAPsBundle { bundleId = "com.example.game.noads", dollarPrice = 1.99f, isAdsFree = true },
        };

        /// <summary>
        /// Prefabs.quests follows the order of this table, and MainScene passes that list to
        /// QuestManager.questPrefabs. Every type listed here must derive from Quest, because
        /// BuildQuests casts the added component to Quest.
        /// </summary>
        public static readonly QuestInfo[] QuestInfos =
        {
            new QuestInfo(typeof(QuestBeatHighScore), 1, 100, "Beat your high score"),
            new QuestInfo(typeof(QuestBuyXAvatars), 1, 100, "Buy {OBJECTIVE} avatar"),
            new QuestInfo(typeof(QuestDieAtPc), 5, 150, "Die at exactly {OBJECTIVE}%"),
            new QuestInfo(typeof(QuestDieOnWallXTimes), 3, 100, "Crash into a wall {OBJECTIVE} times"),
            new QuestInfo(typeof(QuestDieWithAvatar), 1, 100, "Play a game with the Cat or the Robot"),
            new QuestInfo(typeof(QuestDoXPc), 20, 150, "Capture {OBJECTIVE}% in total"),
            new QuestInfo(typeof(QuestEarnXCoinsAtOnce), 300, 150, "Earn {OBJECTIVE} coins in one game"),
            new QuestInfo(typeof(QuestKillNickname), 1, 200, "Play as Bob"),
            new QuestInfo(typeof(QuestKillXPlayer), 5, 100, "Kill {OBJECTIVE} players"),
            new QuestInfo(typeof(QuestKingslayer), 1, 200, "Kill the king"),
            new QuestInfo(typeof(QuestMakeXTurn), 10, 100, "Make {OBJECTIVE} turns outside your land"),
            new QuestInfo(typeof(QuestNbParties), 5, 100, "Play {OBJECTIVE} games"),
            new QuestInfo(typeof(QuestOpenShop), 1, 50, "Open the shop"),
            new QuestInfo(typeof(QuestPacifist), 5, 150, "Reach {OBJECTIVE}% without killing"),
            new QuestInfo(typeof(QuestPlayBetweenXhAndYh), 1, 100, "Play between {X}h and {Y}h"),
            new QuestInfo(typeof(QuestPlayXConsecutiveDays), 3, 200, "Play {OBJECTIVE} days in a row"),
            new QuestInfo(typeof(QuestStealXZone), 2, 150, "Steal {OBJECTIVE}% of land"),
            new QuestInfo(typeof(QuestSurviveOutside), 10, 100, "Stay {OBJECTIVE} seconds outside your land"),
            new QuestInfo(typeof(QuestTakeXCorners), 1, 150, "Take {OBJECTIVE} corner"),
            new QuestInfo(typeof(QuestUnlockSuperBonus), 1, 100, "Unlock the super bonus"),
            new QuestInfo(typeof(QuestWin1Coin), 1, 50, "Earn exactly {OBJECTIVE} coin in a game"),
            new QuestInfo(typeof(QuestXtralife), 1, 100, "Use {OBJECTIVE} extra life"),
        };

        /// <summary>
        /// Register creates this asset, and MainScene.Build passes it to SoundManager.m_parameters.
        /// </summary>
        public static PaperSounds Sounds;

        /// <summary>
        /// Set on the first Launch, so the static snapshot, scene table, sound asset and store
        /// products are made only once per process.
        /// </summary>
        static bool registered;
        /// <summary>
        /// Holds each field with the value it had when Register read it; Launch writes the values
        /// back in list order.
        /// </summary>
        static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();

        // Each launch gives the bundles new sprites.
        public static IAPsBundle[] MakeBundles()
        {
            // Sets the image of each entry in place, by index: entry 2 (coins10000) gets sprite
            // "bundle2". It returns the same shared array, not a copy.
            for (int i = 0; i < Bundles.Length; i++) Bundles[i].image = U.Spr("bundle" + i);
            return Bundles;
        }

        // A fresh launch: drops every object and the game's static state (a new process in
        // Unity), keeps the data folder, then loads the Main scene and runs one frame.
        public static void Launch()
        {
            // Register has to run first, because the statics list that the loop below restores
            // stays empty until Register fills it.
            if (!registered) Register();
            Host.Reset();
            foreach (KeyValuePair<FieldInfo, object> f in statics) f.Key.SetValue(null, f.Value);
            LeanLocalization.AddPhrase("_TO_UNLOCK", "Reach {X}% to unlock");
            // Index 0 is the Main scene registered below, and its builder is MainScene.Build.
            SceneManager.LoadScene(0);
            Host.Frame();
        }

        static void Register()
        {
            // Set before anything else in Register, so a second Launch never registers scenes or
            // store products again.
            registered = true;
            // Remember the game's static fields as a new process has them.
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            {
                // Static fields of open generic types can't be read or set through reflection, so
                // those types are skipped.
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are not restored. Names containing '<' are the
                    // hidden fields behind auto-properties and lambdas.
                    if (f.IsLiteral || f.IsInitOnly || f.Name.Contains("<")) continue;
                    // Reading a static field runs its type's static initializer first, so the
                    // recorded value is the one the field holds right after initialization.
                    statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
                }
            }

            // These are build indices 0 to 2; the LoadScene(0) call in Launch selects Main.
            SceneManager.RegisterScene(0, "Main", MainScene.Build);
            SceneManager.RegisterScene(1, "Tuto", Scenes.Tuto);
            SceneManager.RegisterScene(2, "Gallery_2019", Scenes.Gallery);

            Sounds = ScriptableObject.CreateInstance<PaperSounds>();
            Sounds.name = "PaperSounds";
            Sounds.ClassName = "PaperSounds";
            // Each public AudioClip field of PaperSounds gets a clip named after the field, and
            // the field name is added to EnumList in the same order.
            foreach (FieldInfo f in typeof(PaperSounds).GetFields())
            {
                if (f.FieldType != typeof(AudioClip)) continue;
                Sounds.EnumList.Add(f.Name);
                f.SetValue(Sounds, Clip(f.Name));
            }
            Resources.Register("SoundParameters", Sounds);

            // The price text uses the invariant culture, so it reads "$2.99" on any locale. The
            // float-to-decimal cast turns 2.99f into 2.99m.
            foreach (IAPsBundle b in Bundles)
                StandInStore.AddProduct(b.bundleId, (b.nbCoins > 0 ? b.nbCoins + " Coins" : "No Ads") + " (Paper)",
                    "$" + b.dollarPrice.ToString("0.00", CultureInfo.InvariantCulture), (decimal)b.dollarPrice);
        }

        static AudioClip Clip(string name)
        {
            // Makes a half-second clip with one channel: 22050 samples at 44100 samples per
            // second, not streamed.
            return AudioClip.Create(name, 22050, 1, 44100, false);
        }
    }
}
