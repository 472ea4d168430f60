// The start (plays Unity's part): the prefabs and data assets of the game, built under an
// inactive root so they never run themselves.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dalmevan;

namespace Example
{
    /// <summary>
    /// Holds every template and data asset the scenes use. Get builds them all once, and MainScene
    /// then copies them into the managers' fields.
    /// </summary>
    public class Prefabs
    {
        /// <summary>
        /// Every template is made as a child of this root, through P or PUi.
        /// </summary>
        public GameObject root;
        public GameObject tile, wall, wallTB, diamond, spawnedDiamond, trail, player, explosion, victory;
        public GameObject galleryItem, colorCube, inventoryPopup, boutiquePopup, confirmAchatPopup, modePopup, rater;
        public GameObject questSlot, questValidPopup, questRecapPopup;
        /// <summary>
        /// Built in the order of Boot.QuestInfos.
        /// </summary>
        public List<GameObject> quests = new List<GameObject>();
        /// <summary>
        /// One entry per AddAvatar call, in call order; Random color comes first.
        /// </summary>
        public List<AvatarStruct> avatars = new List<AvatarStruct>();

        /// <summary>
        /// Creates a named child of root; PUi does the same for a sized UI object, 100 by 100 by
        /// default.
        /// </summary>
        public GameObject P(string name)
        {
            return U.Go(name, root);
        }

        public GameObject PUi(string name, float w = 100, float h = 100)
        {
            return U.Ui(name, root, w, h);
        }

        static Prefabs current;

        // Built once a launch (assets are kept across scene loads; Host.Reset drops them).
        public static Prefabs Get()
        {
            // Reused while the cached root still exists. Unity's overloaded != makes a destroyed
            // root count as null, so a fresh set is built.
            if (current != null && current.root != null) return current;
            current = new Prefabs();
            current.root = Host.Prefab(new GameObject("(prefabs)"));
            current.BuildAvatars();
            current.BuildMain();
            current.BuildGallery();
            return current;
        }

        void BuildAvatars()
        {
            // Built before any avatar, since AddAvatar points each avatar's explosion at it.
            // ColorManager and the Explosion manager use it too.
            explosion = P("Explosion");
            explosion.AddComponent<ParticleSystem>();
            explosion.AddComponent<ParticleSystemAutoDestroy>();

            // Random color reuses this inventory prefab, which AvatarController also gets as
            // colorCubePrefab. The other avatars pass null, so AddAvatar builds one each.
            colorCube = InventoryAvatar("id_RANDCOLOR");
            // id, name, price, event, unlockable by score, % to unlock
            AddAvatar("id_RANDCOLOR", "Random color", 0, SpecialEvent.None, false, 0, Color.white, colorCube);
            AddAvatar("id_CAT", "Cat", 500, SpecialEvent.None, false, 0, new Color(1f, 0.6f, 0.2f), null);
            AddAvatar("id_ROBOT", "Robot", 2000, SpecialEvent.None, false, 0, new Color(0.5f, 0.5f, 0.6f), null);
            // The Ninja costs nothing and unlocks by score at 50%; the Santa is tied to the
            // Christmas event.
            AddAvatar("id_NINJA", "Ninja", 0, SpecialEvent.None, true, 50, new Color(0.2f, 0.2f, 0.2f), null);
            AddAvatar("id_SANTA", "Santa", 1000, SpecialEvent.Christmas, false, 0, new Color(0.9f, 0.1f, 0.1f), null);
        }

        GameObject InventoryAvatar(string id)
        {
            GameObject inv = PUi("Inventory " + id, 200, 200);
            U.Img(inv);
            U.Anim(inv);
            return inv;
        }

        void AddAvatar(string id, string name, int price, SpecialEvent ev, bool byScore, int pc, Color color, GameObject inv)
        {
            GameObject go = P("Avatar " + id);
            U.Anim(go);
            Avatar a = go.AddComponent<Avatar>();
            // Sprite names are the id plus a suffix: id_CAT gets "id_CAT tail", "id_CAT zone" and
            // so on.
            a.tail = U.Spr(id + " tail");
            a.tailTurn = U.Spr(id + " tail turn");
            a.zone = U.Spr(id + " zone");
            a.bordure = U.Spr(id + " bordure");
            a.barreScore = U.Spr(id + " barre");
            a.barreHighScore = U.Spr(id + " barre high");
            a.color = color;
            a.pseudoOffset = 0.5f;
            a.explosion = explosion;
            // Each avatar gets its own birth effect with a particle system.
            GameObject born = P("Born " + id);
            U.Sr(born);
            born.AddComponent<ParticleSystem>();
            born.AddComponent<ParticleSystemAutoDestroy>();
            a.bornAnimation = born;
            a.InventoryPrefab = inv != null ? inv : InventoryAvatar(id);
            avatars.Add(new AvatarStruct { idText = id, name = name, price = price, specialEvent = ev, unlockableByScore = byScore, percentageToUnlock = pc, prefab = go });
        }

        void BuildMain()
        {
            // Only the tile gets a Tile component; the two wall templates carry just a sprite.
            tile = P("Tile");
            U.Sr(tile);
            tile.AddComponent<Tile>();
            wall = P("Wall");
            U.Sr(wall);
            wallTB = P("WallTB");
            U.Sr(wallTB);

            // The diamond has two children: an animated one and a static tile one.
            diamond = P("Diamond");
            GameObject anim = U.Go("animDiamond", diamond);
            U.Sr(anim);
            U.Anim(anim);
            U.Sr(U.Go("tileDiamond", diamond));

            // The spawned diamond flies to its cell; its clip ends with AnimationDidComplete.
            spawnedDiamond = P("SpawnedDiamond");
            GameObject fly = U.Go("Diamond", spawnedDiamond);
            U.Sr(fly);
            Animator flyAnim = U.Anim(fly);
            // The flying child holds the plain diamond template.
            fly.AddComponent<SpawnedDiamondController>().DiamondPrefab = diamond;
            flyAnim.AddEvent("Spawn", 0.5f, "AnimationDidComplete");

            trail = P("Trail");
            U.Sr(trail);
            trail.AddComponent<Trail>();

            // This floating template becomes GameManager.popupGameFinished.
            victory = P("Victory");
            U.Sr(victory);
            victory.AddComponent<FloatingObject>();

            // The player template also serves as the bot template for CellManager and GameManager.
            BuildPlayer();
            BuildShop();
            BuildQuests();

            modePopup = PUi("Mode popup", 600, 400);
            U.Img(modePopup);
            U.Anim(modePopup);
            U.Txt("Text", modePopup, "Reach 100% to unlock this mode");
            U.Btn("Close", modePopup, "OK");

            BuildRater();
        }

        void BuildGallery()
        {
            // The item has two objects called Avatar: one under Content, and one directly under
            // the item. Transform.Find("Avatar") on the item reaches the direct one.
            galleryItem = PUi("Gallery item", 100, 200);
            U.Img("Selected", galleryItem);
            GameObject content = U.Ui("Content", U.Ui("Blue edge", galleryItem));
            GameObject price = U.Ui("Price root", content);
            U.Txt("Price", price);
            // The Purchased label and the Xmas special badge start hidden.
            U.Hidden(U.Txt("Purchased", content, "PURCHASED").gameObject);
            U.Hidden(U.Img("Xmas special", content).gameObject);
            U.Ui("Avatar", content);
            U.Txt("Avatar name", content);
            U.Ui("Avatar", galleryItem);
        }

        void BuildPlayer()
        {
            player = P("Player");
            U.Sr(player);
            GameObject pseudo = U.Go("Pseudo", player);
            pseudo.AddComponent<MeshRenderer>();
            GameObject crown = U.Go("Crown", player);
            U.Sr(crown);
            crown.AddComponent<AnimPlayer>();
            // The crown starts inactive.
            crown.SetActive(false);
            Player pl = player.AddComponent<Player>();
            pl.pseudo = pseudo;
            pl.crown = crown;
            player.AddComponent<IA>();
        }

        void BuildShop()
        {
            // Inventory popup: a scrolling panel of avatar items.
            inventoryPopup = PUi("Inventory popup", 1000, 600);
            U.Anim(inventoryPopup);
            GameObject viewport = U.Ui("Viewport", inventoryPopup, 900, 300);
            GameObject panel = U.Ui("Panel", viewport, 900, 300);
            GameObject placeholder = U.Ui("Placeholder", panel, 200, 200);
            U.Btn("Close", inventoryPopup, "X");
            U.Btn("Gallery", inventoryPopup, "Gallery");

            // The item template is its own child of root, not a child of the popup.
            GameObject item = PUi("Inventory item", 200, 300);
            U.Anim(item);
            U.Img(item);
            U.Ui("Avatar", item, 200, 200);
            Text price = U.Txt("Price", item);
            GameObject xmas = U.Img("Xmas banner", item).gameObject;
            GameObject valentine = U.Img("Valentine banner", item).gameObject;
            GameObject lockText = U.Ui("Text", U.Ui("Lock panel", item));
            // The lock panel holds two texts, "TO UNLOCK" and "50%", under the names "50% (1)" and
            // "50%".
            U.Txt("50% (1)", lockText, "TO UNLOCK");
            U.Txt("50%", lockText, "50%");
            U.Btn("Select", item);
            U.Btn("Add", item, "+");
            U.Btn("Ok", item, "OK");
            U.Btn("Cancel", item, "X");
            InventoryItemController ic = item.AddComponent<InventoryItemController>();
            ic.priceText = price;
            ic.xmasBanner = xmas;
            ic.valentineBanner = valentine;

            InventoryController inv = inventoryPopup.AddComponent<InventoryController>();
            inv.MyPanel = panel.GetComponent<RectTransform>();
            inv.ItemPrefab = item;
            inv.PlaceHolderRectTransform = placeholder.GetComponent<RectTransform>();
            // The controller's InventoryPopupPrefab is the popup it sits on.
            inv.InventoryPopupPrefab = inventoryPopup;
            inv.PanelOffColor = Color.gray;
            inv.PanelOnColor = Color.white;

            // Shop popup: one tile per IAP bundle.
            boutiquePopup = PUi("Boutique popup", 1000, 1400);
            U.Anim(boutiquePopup);
            boutiquePopup.AddComponent<BoutiqueManager>();
            U.Btn("Close", boutiquePopup, "X");
            U.Btn("Restore", boutiquePopup, "Restore").AddComponent<DisableForPlatform>().platform = DisableForPlatform.platformEnum.Android;
            // One tile per entry of Boot.Bundles, with index equal to the array index: Item0 is
            // coins500 and Item3 is the no-ads bundle.
            for (int i = 0; i < Boot.Bundles.Length; i++)
            {
                GameObject b = U.Btn("Item" + i, boutiquePopup);
                GameObject popular = U.Img("Popular", b).gameObject;
                GameObject best = U.Img("Best offer", b).gameObject;
                GameObject adsFree = U.Img("Ads free", b).gameObject;
                BoutiqueItem bi = b.AddComponent<BoutiqueItem>();
                bi.index = i;
                bi.price = U.Txt("Price", b);
                bi.coins = U.Txt("Coins", b);
                bi.ProductName = U.Txt("Name", b);
                bi.image = U.Img("Image", b);
                bi.popular = popular;
                bi.bestOffer = best;
                bi.adsFree = adsFree;
            }

            confirmAchatPopup = PUi("Confirm achat popup", 600, 400);
            U.Anim(confirmAchatPopup);
            AchatsPopup ap = confirmAchatPopup.AddComponent<AchatsPopup>();
            ap.image = U.Img("Image", confirmAchatPopup);
            ap.nbCoins = U.Txt("NbCoins", confirmAchatPopup);
            ap.coinImg = U.Img("Coin", confirmAchatPopup);
            U.Btn("Ok", confirmAchatPopup, "OK");
        }

        void BuildQuests()
        {
            foreach (QuestInfo q in Boot.QuestInfos)
            {
                // Named after the quest type, for example "QuestKingslayer". The added component
                // is cast to Quest, which throws if the type does not derive from Quest.
                GameObject go = P(q.type.Name);
                U.Sr(go);
                go.AddComponent<Text>().text = q.text;
                Quest quest = (Quest)go.AddComponent(q.type);
                quest.objective = q.objective;
                quest.reward = q.reward;
                // Two quests need more than an objective: a nickname to match, and a list of
                // avatar ids that must equal those passed to AddAvatar.
                if (quest is QuestKillNickname) ((QuestKillNickname)quest).objectivestr = "Bob";
                if (quest is QuestDieWithAvatar) ((QuestDieWithAvatar)quest).avatars = new List<string> { "id_CAT", "id_ROBOT" };
                quests.Add(go);
            }

            questSlot = PUi("Quest slot", 800, 150);
            QuestSlot s = questSlot.AddComponent<QuestSlot>();
            s.description = U.Txt("Description", questSlot);
            s.progression = U.Txt("Progression", questSlot);
            s.reward = U.Txt("Reward", questSlot);
            s.icon = U.Img("Icon", questSlot);
            s.progressionBar = U.Img("Progression bar", questSlot).gameObject;
            s.tick = U.Img("Tick", questSlot).gameObject;
            s.coin = U.Img("Coin", questSlot).gameObject;
            // The reference coin is the Coin image itself. Three moving coins are made beside it.
            s.referenceCoin = s.coin.transform;
            s.movingCoins = new GameObject[3];
            for (int i = 0; i < 3; i++) s.movingCoins[i] = U.Img("Moving coin" + i, questSlot).gameObject;
            s.blueBar = U.Spr("blue bar");
            s.greenBar = U.Spr("green bar");
            s.greyFilter = U.Img("Grey filter", questSlot).gameObject;
            s.greenFilter = U.Img("Green filter", questSlot).gameObject;
            s.progressionColorDefault = Color.white;
            s.progressionColorComplete = Color.green;
            s.rewardColor = new Color(1f, 0.8f, 0f);

            questValidPopup = PUi("Quest valid popup", 800, 200);
            U.Anim(questValidPopup);
            QuestValidPopup vp = questValidPopup.AddComponent<QuestValidPopup>();
            vp.icon = U.Img("Icon", questValidPopup);
            vp.description = U.Txt("Description", questValidPopup);

            questRecapPopup = PUi("Quest recap popup", 800, 200);
            U.Anim(questRecapPopup);
            GameObject container = U.Ui("Container", questRecapPopup);
            QuestRecapPopup rp = questRecapPopup.AddComponent<QuestRecapPopup>();
            rp.container = container.transform;
            // One recap slot per MAX_QUEST_COUNT, the same count as the menu's QuestSlot objects.
            rp.slots = new QuestRecapPopup.Slot[QuestManager.MAX_QUEST_COUNT];
            for (int i = 0; i < rp.slots.Length; i++)
            {
                GameObject slot = U.Ui("Slot" + i, container);
                rp.slots[i] = new QuestRecapPopup.Slot { slot = slot, icon = U.Img("Icon", slot), description = U.Txt("Description", slot) };
            }
        }

        void BuildRater()
        {
            // The rating popup is visible, while the review and thanks popups start hidden.
            rater = PUi("Rater", 1080, 1920);
            GameObject popup = U.Ui("Rater popup", rater, 800, 600);
            GameObject review = U.Hidden(U.Ui("Review popup", rater));
            GameObject thanks = U.Hidden(U.Ui("Thanks popup", rater));
            U.Txt("Text", thanks, "Thank you!");

            // The star is its own template under root, and UIRater.starPrefab gets it to fill the
            // Stars container.
            GameObject star = PUi("Star", 100, 100);
            U.Img(star);
            star.AddComponent<Button>();
            Star st = star.AddComponent<Star>();
            st.starOn = U.Spr("star on");
            st.starOff = U.Spr("star off");
            st.starValueText = U.Txt("Value", star);

            GameObject grey = U.Btn("Grey scale", popup);
            UIRater ui = popup.AddComponent<UIRater>();
            ui.starPrefab = star;
            ui.starContainer = U.Ui("Stars", popup, 500, 100);
            ui.greyScale = grey;
            ui.closeButton = U.Btn("Close", popup, "X");
            ui.rateButton = U.Btn("Rate", popup, "Rate");
            ui.descriptionText = U.Txt("Description", popup, "Do you like the game?");
            ui.thanksText = U.Txt("Thanks", popup, "Thanks!");
            ui.thanksTextStore = U.Txt("Thanks store", popup, "Thanks! Rate us on the store");

            GameObject selector = U.Ui("Selector", review);
            U.Btn("Too hard", selector, "Too hard");
            GameObject input = U.Ui("Input", review);
            GameObject field = U.Ui("InputField", input);
            Text fieldText = U.Txt("Text", field);
            // Wired like the menu's Nickname field: the InputField shows its text through the
            // child Text.
            InputField inputField = field.AddComponent<InputField>();
            inputField.textComponent = fieldText;
            Review rv = review.AddComponent<Review>();
            rv.selector = selector;
            rv.input = input;
            rv.inputField = inputField;

            // Rater holds the three popups it switches between: rating, review and thanks.
            Rater r = rater.AddComponent<Rater>();
            r.raterPopup = popup;
            r.reviewPopup = review;
            r.thankPopup = thanks;
        }
    }
}
