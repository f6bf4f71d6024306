/*
 * Drives the overworld through the base class's fresh game: most facts call Begin, which starts
 * the town and reads through the intro, then act by clicks, key presses or direct button invokes,
 * advance Host frames, and check positions, inventory, the scene, the hour count and the game's
 * static state. Private fields are read with Peek and written with Set, and live objects are found
 * with Find and FindAll. Because the base constructor resets every static field, each fact sees
 * the same starting state. Scene loads replace the Town field, so later checks read Town rather
 * than the first TownScene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdventureParty;
using Dialog;
using Example;
using GameTime;
using Inventory;
using Inventory.UI;
using Library.UI;
using Overworld.OnZoneEnterEvents;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Synthesis;
using Synthesis.Recipes.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Unlocks;
using Xunit;
using static Example.Builders;

namespace Game.Tests
{
    /// <summary>The overworld jobs W1-W16: moving, gathering, menus, zones, events, time, rest, save, difficulty, UI library.</summary>
    public partial class OverworldTests : GameTest
    {
        /// <summary>Starts a new game and reads through the intro cutscene.</summary>
        protected TownScene Begin()
        {
            // StartTown loads townLevel and runs three frames; on a new game the intro dialog is
            // then open.
            StartTown();
            // At most five Return presses, so the loop ends even if a dialog never closes; it
            // stops early once no DialogUI is left.
            for (int i = 0; i < 5 && Find<DialogUI>() != null; i++)
            {
                Press(KeyCode.Return, 1);
            }
            // Town is read after the presses, so the caller gets the town built by the latest
            // scene load.
            return Town;
        }

        protected static List<string> MenuTerms()
        {
            // Reads the localization term of each open menu button in FindAll order; the list is
            // empty when no interactable menu is open, which W3 uses to check that a menu closed.
            return FindAll<OverworldInteractableMenuButton>().Select(b => Peek<I2.Loc.Localize>(b, "text").Term).ToList();
        }

        protected static string SceneName => SceneManager.GetActiveScene().name;

        protected static (float, float) XY(GameObject go)
        {
            // Rounds to two decimals so a player that stops within a hair of its target compares
            // equal to exact values such as (-3f, 4f).
            return ((float)System.Math.Round(go.transform.position.x, 2), (float)System.Math.Round(go.transform.position.y, 2));
        }

        /// <summary>
        /// Combines the day and hour parts into one number, so facts check passed time as a
        /// difference, such as +24 for a rest.
        /// </summary>
        protected static int Hours => GameTimeHandler.CurrentDateTime.PureDays * 24 + GameTimeHandler.CurrentDateTime.Hours;

        [Fact]
        public void W1_ClickingTheGroundMovesThePlayerAndAClickableTakesTheClick()
        {
            TownScene t = Begin();
            // A ground click; forty frames give the player time to walk there.
            Click(new Vector3(-3, 4, 0));
            Host.Frames(40);
            Assert.Equal((-3f, 4f), XY(t.Player));

            // The node is within reach of (-3, 4), so the click opens its menu and the player does
            // not move.
            Click(t.Node.transform.position);
            Host.Frames(40);
            Assert.NotNull(Find<CollectionNodeUI>());
            Assert.Equal((-3f, 4f), XY(t.Player));

            Click(new Vector3(2, -2, 0));  // a menu is open: the click is ignored
            Host.Frames(40);
            Assert.Equal((-3f, 4f), XY(t.Player));
        }

        [Fact]
        public void W2_GatheringPutsTheNodesItemsInTheInventoryAndPassesHours()
        {
            TownScene t = Begin();
            // Counts taken before gathering, so later checks are relative to the start.
            int items = InventoryObject.Instance.ItemsInInventory.Count, hours = Hours;
            Click(t.Node.transform.position);
            CollectionNodeUI ui = Find<CollectionNodeUI>();
            Host.Frame();
            List<GameObject> offered = Children(Peek<Transform>(ui, "ingredientElementParent"));
            Assert.InRange(offered.Count, 3, 4);  // 2..3 drops, x1.5 by the hero's plant boost

            // Remembers the unclaimed drops before one is claimed, so reopening the node can be
            // checked to offer the same items in the same order.
            List<Item> rest = offered.Skip(1).Select(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem).ToList();
            offered[0].GetComponent<InventoryItemElement>().Button.onClick.Invoke();
            Host.Frame();
            Assert.Equal(items + 1, InventoryObject.Instance.ItemsInInventory.Count);
            // Escape closes the gathering menu without claiming the rest.
            Press(KeyCode.Escape, 1);
            Assert.False(ui.gameObject.activeSelf);
            // Shrinks the node's reach to one unit, so from the player's place the next click is
            // out of reach.
            Set(t.Node.GetComponent<CreateCollectionNodeMenuOnClick>(), "distance", 1f);
            Click(t.Node.transform.position);  // out of reach: the player walks there instead
            Host.Frames(40);
            // After the walk the menu is still closed, and the player stands at (5, 0).
            Assert.Equal((false, (5f, 0f)), (ui.gameObject.activeSelf, XY(t.Player)));
            // From there the node is in reach, so this click opens the menu at once, with no
            // frames run.
            Click(t.Node.transform.position);
            Assert.True(ui.gameObject.activeSelf);
            Assert.Equal(rest, Children(Peek<Transform>(ui, "ingredientElementParent")).Select(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem));
            Peek<Button>(ui, "claimAllButton").onClick.Invoke();
            Host.Frames(2);
            // Claim all adds every drop that was offered: one claimed earlier plus the rest now.
            Assert.Equal(items + offered.Count, InventoryObject.Instance.ItemsInInventory.Count);
            Assert.Equal(hours + 2, Hours);
            // Unity's overloaded == reports a destroyed object as null while the C# reference
            // remains, so this and later checks use == null rather than Assert.Null.
            Assert.True(t.Node == null);
        }

        [Fact]
        public void W3_TheInteractableMenuOffersTheObjectsActionsAndExits()
        {
            TownScene t = Begin();
            Click(t.Inn.transform.position);
            // The inn's actions in their shown order, with exit last.
            Assert.Equal(new[] { "button.travel", "button.save", "button.load", "button.rest", "menu.exit" }, MenuTerms());
            MenuButton("menu.exit");
            Assert.Empty(MenuTerms());
            // EscapeToBack.uis holds the open UIs that Escape can close; closing with exit must
            // remove the menu from it too.
            Assert.Empty(EscapeToBack.uis);

            Click(t.Shop.transform.position);
            Assert.Equal(new[] { "menu.store", "menu.inherit", "menu.exit" }, MenuTerms());
            Press(KeyCode.Escape, 1);
            Assert.Empty(MenuTerms());

            // closing by exit or Escape hands control back
            int done = 0;
            // Calls Click directly with a done callback. The sum 1 + 10 + 100 = 111 shows that
            // exit and Escape each ran their callback exactly once; a second run would change a
            // digit.
            t.Inn.GetComponent<IOverlworldClickable>().Click(t.Player, () => done++);
            MenuButton("menu.exit");
            t.Shop.GetComponent<IOverlworldClickable>().Click(t.Player, () => done += 10);
            Press(KeyCode.Escape, 1);
            t.Cauldron.GetComponent<IOverlworldClickable>().Click(t.Player, () => done += 100);
            Press(KeyCode.Escape, 1);
            Assert.Equal(111, done);
        }

        [Fact]
        public void W4_ZoneChangesLoadTheSceneAndAddHours()
        {
            TownScene t = Begin();
            int hours = Hours;
            Click(t.Inn.transform.position);
            // Travel loads forestLevel and costs three hours.
            MenuButton("button.travel");
            Assert.Equal("forestLevel", SceneName);
            Assert.Equal(hours + 3, Hours);

            // Builds an exit in the new scene; its fields are set before the object is activated,
            // so the component wakes with them.
            GameObject exit = SceneObj("Exit", new Vector3(10, 0, 0));
            Add<ZoneChangeOnContact>(exit, ("scene", "caveLevel"), ("hourChange", 5));
            exit.SetActive(true);
            // Simulates the player touching the exit. It uses Town.Player, the player rebuilt for
            // the forest scene, not t.Player from the first town.
            exit.SendMessage("OnCollisionEnter", new Collision { rigidbody = Town.Player.GetComponent<Rigidbody>(), collider = Town.Player.GetComponent<Collider>() });
            Host.Frames(2);
            Assert.Equal("caveLevel", SceneName);
            // 3 hours of travel plus the exit's 5 make 8.
            Assert.Equal(hours + 8, Hours);
        }

        [Fact]
        public void W5_ZoneEventsUnlockTheMageShowTheIntroSetTheWorldLevelAndDeposit()
        {
            // StartTown rather than Begin, so the intro dialog is still open for the checks below.
            TownScene t = StartTown();
            DialogUI dialog = Find<DialogUI>();
            Assert.Equal("dialog.welcome", Peek<Text>(dialog, "dialogField").GetComponent<I2.Loc.Localize>().Term);
            // Before the intro is read, the mage is already unlocked and the world level is set,
            // but intro.seen is not yet set.
            Assert.Contains(Assets.MageMember, PlayerParty.Instance.UnlockedCharacters);
            Assert.Equal(1, LevelSelect.Difficulty.DifficultyHandler.WorldLevel);
            Assert.False(UnlockManager.Unlocked("intro.seen"));
            // Two Return presses finish the intro; the dialog is then destroyed and the unlocks
            // are in place.
            Press(KeyCode.Return, 2);
            Assert.True(dialog == null);
            Assert.True(UnlockManager.Unlocked("intro.seen") && UnlockManager.Unlocked("mage.joined") && UnlockManager.Unlocked("world.set"));

            Item herb = Object.Instantiate(Assets.Herb);
            PlayerParty.Instance.AdventureInventory.Items.Add(herb);
            // The after-battle events move the adventure inventory into the main inventory and set
            // battle.won.
            t.AfterBattle.GetComponent<GameEventHandler>().RunEvents();
            Assert.Contains(herb, InventoryObject.Instance.ItemsInInventory);
            Assert.Empty(PlayerParty.Instance.AdventureInventory.Items);
            Assert.True(UnlockManager.Unlocked("battle.won"));
        }

        [Fact]
        public void W6_TheRespawnerSpawnsAndRespawnsAfterItsTime()
        {
            TownScene t = Begin();
            // Single also checks that the respawner starts with exactly one spawned child.
            GameObject bush = Children(t.Respawner.transform).Single();
            Object.Destroy(bush);
            // Three hundred frames are not enough for a respawn; after 310 more a new child is
            // there.
            Host.Frames(300);
            Assert.Empty(Children(t.Respawner.transform));
            Host.Frames(310);
            Assert.Single(Children(t.Respawner.transform));
        }

        [Fact]
        public void W7_TheClockShowsTheDateAndDayOrNightObjects()
        {
            TownScene t = Begin();
            // A zeroed date plus 24 * 31 + 26 = 770 hours. The HUD shows the hour, then the day,
            // month and year on separate lines.
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            GameTimeHandler.CurrentDateTime.Hours = 24 * 31 + 26;
            Host.Frame();
            Assert.Equal("2", Peek<Text>(t.Hud.GetComponent<GameTime.UI.DateTimeElement>(), "hourField").text);
            Assert.Equal("2\n2\n1", Peek<Text>(t.Hud.GetComponent<GameTime.UI.DateTimeElement>(), "dmyField").text);
            // The day or night objects are chosen when the scene loads, so the scene is reloaded
            // to see the change.
            SceneManager.LoadScene("townLevel");
            Host.Frames(2);
            Assert.True(Peek<GameObject>(Town.DayNight.GetComponent<Overworld.EnvironmentBehaviour.DayNightObjects>(), "NightParent").activeSelf);
            Assert.False(Peek<GameObject>(Town.DayNight.GetComponent<Overworld.EnvironmentBehaviour.DayNightObjects>(), "DayParent").activeSelf);

            // Ten hours later the day objects are shown instead.
            GameTimeHandler.CurrentDateTime.Hours += 10;
            SceneManager.LoadScene("townLevel");
            Host.Frames(2);
            Assert.True(Peek<GameObject>(Town.DayNight.GetComponent<Overworld.EnvironmentBehaviour.DayNightObjects>(), "DayParent").activeSelf);
            Assert.False(Peek<GameObject>(Town.DayNight.GetComponent<Overworld.EnvironmentBehaviour.DayNightObjects>(), "NightParent").activeSelf);
        }

        [Fact]
        public void W8_RestingPassesADayHealsThePartyAndReloadsTheScene()
        {
            TownScene t = Begin();
            Characters.Character hero = Assets.Hero;
            // The hero may have no stats object, so one is made before missing health and mana are
            // set.
            hero.CurrentStats = hero.CurrentStats ?? ScriptableObject.CreateInstance<Characters.Stats>();
            hero.CurrentStats.CurrentHealthMissing = 30;
            hero.CurrentStats.CurrentManaMissing = 5;
            int hours = Hours;
            Click(t.Inn.transform.position);
            MenuButton("button.rest");
            // Resting adds a full day and clears all missing health and mana.
            Assert.Equal(hours + 24, Hours);
            Assert.Equal(0, hero.CurrentStats.CurrentHealthMissing);
            Assert.Equal(0, hero.CurrentStats.CurrentManaMissing);
            // Resting reloads townLevel, and OnSceneLoaded builds a new TownScene.
            Assert.NotSame(t, Town);
            Assert.Equal("townLevel", SceneName);
        }

        protected List<string> SaveFiles()
        {
            // Sorted file names, so the comparisons do not depend on directory order.
            return Directory.GetFiles(SaveFolder).Select(Path.GetFileName).OrderBy(n => n).ToList();
        }

        /// <summary>Opens the inn's save or load list and returns the listed file elements by their shown name.</summary>
        protected Dictionary<string, Serialization.UI.SaveFileElement> OpenSaveList(string term)
        {
            // Opens the inn menu and picks the save or load action. ToDictionary throws if two
            // listed files show the same name.
            Click(Town.Inn.transform.position);
            MenuButton(term);
            Serialization.UI.SaveLoadGameUI ui = Find<Serialization.UI.SaveLoadGameUI>();
            return Children(Peek<Transform>(ui, "contentParent")).Select(e => e.GetComponent<Serialization.UI.SaveFileElement>())
                .ToDictionary(e => Peek<Text>(e, "nameField").text);
        }

        [Fact]
        public void W9_SavingToANewFileAndLoadingItBringsTheGameBack()
        {
            TownScene t = Begin();
            // Starting a new game has already written the first save file, and the hero starts
            // with five items.
            Assert.Equal(new[] { "SaveFile00000.fssav" }, SaveFiles());
            Assert.Equal(5, InventoryObject.Instance.ItemsInInventory.Count);
            // Changes each kind of state the save should carry: inventory, equipment, money, store
            // stock, party slots, levels, time and difficulty.
            Equipment sword = Object.Instantiate(Assets.Sword);
            InventoryObject.Instance.ItemsInInventory.Add(sword);
            Assets.Hero.EquipmentSlots[0].Equipment = sword;
            Currencies.Money = 123;
            Stores.StoreInventorySerialization.GetStore("store.general").storeItems[0].count = 1;
            PlayerParty.Instance.SetSlot(1, Assets.MageMember);
            Assets.Mage.Level = 3;
            GameTimeHandler.CurrentDateTime.Hours += 26;
            LevelSelect.Difficulty.DifficultyHandler.StarLevel = 2;
            LevelSelect.Difficulty.DifficultyHandler.WorldLevel = 2;
            int hours = Hours;

            var listed = OpenSaveList("button.save");
            Assert.Equal(new[] { "Save File 00000" }, listed.Keys);
            // In save mode the list also shows an element for making a new file.
            GameObject newSave = Peek<Serialization.UI.SaveFileElement>(Find<Serialization.UI.SaveLoadGameUI>(), "newSaveElement").gameObject;
            Assert.True(newSave.activeSelf);
            // Writes the next numbered file, 00001, and closes the save UI.
            newSave.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            Assert.Equal(new[] { "SaveFile00000.fssav", "SaveFile00001.fssav" }, SaveFiles());
            Assert.Null(Find<Serialization.UI.SaveLoadGameUI>());

            // Sets every saved value to something else, so the load below must bring each one
            // back.
            InventoryObject.Instance.ItemsInInventory.Clear();
            Assets.Hero.EquipmentSlots[0].Equipment = null;
            Currencies.Money = 0;
            Stores.StoreInventorySerialization.GetStore("store.general").storeItems[0].count = 5;
            PlayerParty.Instance.SetSlot(1, null);
            Assets.Mage.Level = 1;
            Assets.MageMember.Unlocked = false;
            UnlockManager.NewGame(Assets.Unlocks);
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            LevelSelect.Difficulty.DifficultyHandler.StarLevel = 1;
            LevelSelect.Difficulty.DifficultyHandler.WorldLevel = 0;

            listed = OpenSaveList("button.load");
            // In load mode the new-save element is hidden.
            Assert.False(Peek<Serialization.UI.SaveFileElement>(Find<Serialization.UI.SaveLoadGameUI>(), "newSaveElement").gameObject.activeSelf);
            listed["Save File 00001"].GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frames(2);
            // Five starting items plus the sword.
            Assert.Equal(6, InventoryObject.Instance.ItemsInInventory.Count);
            Assert.Equal("item.sword", Assets.Hero.EquipmentSlots[0].Equipment.NameKey);
            // The loaded equipment is the same object as the sword in the inventory, not a
            // separate copy.
            Assert.Contains(Assets.Hero.EquipmentSlots[0].Equipment, InventoryObject.Instance.ItemsInInventory);
            Assert.Equal(123, Currencies.Money);
            Assert.Equal(1, Stores.StoreInventorySerialization.GetStore("store.general").storeItems[0].count);
            Assert.Equal(new[] { Assets.HeroMember, Assets.MageMember, null }, PlayerParty.Instance.ActiveCharacters);
            Assert.Equal(3, Assets.Mage.Level);
            Assert.True(Assets.MageMember.Unlocked);
            // NewGame reset the unlocks; loading restores both the unlocks set during play and the
            // default ones.
            Assert.True(UnlockManager.Unlocked("intro.seen") && UnlockManager.Unlocked("default"));
            Assert.Equal(hours, Hours);
            Assert.Equal((2, 2), (LevelSelect.Difficulty.DifficultyHandler.WorldLevel, LevelSelect.Difficulty.DifficultyHandler.StarLevel));
            // Loading reloads the scene, so Town is a new TownScene.
            Assert.NotSame(t, Town);

            // quitting saves to the loaded file; the next start loads it
            Currencies.Money = 77;
            // Quitting writes the current money into the loaded file, 00001.
            Host.Quit();
            // With 00000 deleted and the SerializationManager dropped, the next start makes a new
            // manager, which can only find file 00001.
            File.Delete(Path.Combine(SaveFolder, "SaveFile00000.fssav"));
            Currencies.Money = 0;
            Object.Destroy(Serialization.SerializationManager.Instance.gameObject);
            Serialization.SerializationManager.Instance = null;
            StartTown();
            Assert.Equal(77, Currencies.Money);
            Assert.Equal(6, InventoryObject.Instance.ItemsInInventory.Count);
        }

        [Fact]
        public void W10_TheMapPicksALevelAndItsStarDifficulty()
        {
            Begin();
            int hours = Hours;
            // M opens the level map directly.
            Press(KeyCode.M, 1);
            LevelSelect.UI.LevelSelectButton forest = FindAll<LevelSelect.UI.LevelSelectButton>().First(b => Peek<string>(b, "levelId") == "levelSelect.forest");
            Assert.True(forest.GetComponent<Button>().interactable);
            forest.GetComponent<Button>().onClick.Invoke();
            Host.Frame();
            List<Image> stars = Peek<List<Image>>(Find<LevelSelect.Difficulty.UI.StarDifficultyUI>(), "starImages");
            // One of the three stars is lit before any is chosen.
            Assert.Equal(new[] { true, false, false }, stars.Select(i => i.enabled));
            // Choosing the third star sets star level 3 and lights every star up to it.
            stars[2].GetComponent<Button>().onClick.Invoke();
            Host.Frame();
            Assert.Equal(3, LevelSelect.Difficulty.DifficultyHandler.StarLevel);
            Assert.Equal(new[] { true, true, true }, stars.Select(i => i.enabled));
            LevelSelect.Difficulty.UI.DifficultySelectUI select = Find<LevelSelect.Difficulty.UI.DifficultySelectUI>();
            // The quantity and quality texts for three stars.
            Assert.Equal("%100", Peek<Text>(select, "quantityField").text);
            Assert.Equal("%150", Peek<Text>(select, "qualityField").text);
            // Beginning the level loads the forest scene and costs three hours, the same as inn
            // travel.
            Peek<Button>(select, "beginLevelButton").onClick.Invoke();
            Host.Frames(2);
            Assert.Equal("forest", SceneName);
            Assert.Equal(hours + 3, Hours);

            // a level above the world level is locked
            Set(Children(Prefabs.LevelSelectUI.transform).First(c => c.name == "Forest").GetComponent<LevelSelect.UI.LevelSelectButton>(), "minimumWorldLevel", 2);
            // The prefab edit above makes forest need world level 2, which is above the current
            // world level, so the newly opened map shows it locked.
            Press(KeyCode.M, 1);
            Assert.False(FindAll<LevelSelect.UI.LevelSelectButton>().First(b => Peek<string>(b, "levelId") == "levelSelect.forest").GetComponent<Button>().interactable);
        }

        [Fact]
        public void W11_PauseOpensTheMenusAndTheMap()
        {
            Begin();
            // With nothing else open, Escape opens the pause menu.
            Press(KeyCode.Escape, 1);
            PauseMenu pause = Find<PauseMenu>();
            Assert.NotNull(pause);
            Peek<Button>(pause, "inventoryButton").onClick.Invoke();
            Assert.NotNull(Find<Inventory.UI.InventoryCanvas>());
            // Escape closes only the inventory; the pause menu stays open under it.
            Press(KeyCode.Escape, 1);
            Assert.Null(Find<Inventory.UI.InventoryCanvas>());
            Peek<Button>(pause, "partyButton").onClick.Invoke();
            Assert.NotNull(Find<Characters.UI.StatusUI>());
            Press(KeyCode.Escape, 1);
            Peek<Button>(pause, "mapButton").onClick.Invoke();
            Assert.NotNull(Find<LevelSelect.UI.LevelSelectUI>());
            // Two presses close the map, then the pause menu, and leave no open UI.
            Press(KeyCode.Escape, 2);
            Assert.Null(Find<LevelSelect.UI.LevelSelectUI>());
            Assert.True(pause == null);
            Assert.Empty(EscapeToBack.uis);
            // M opens the map without the pause menu.
            Press(KeyCode.M, 1);
            Assert.NotNull(Find<LevelSelect.UI.LevelSelectUI>());
            Assert.Null(Find<PauseMenu>());
        }

        [Fact]
        public void W12_BackClosesTheTopUIAndTellsItsListeners()
        {
            Begin();
            int told = 0;
            // Instantiated first, so it is below the menu shown next in Escape order.
            EscapeToBack hidden = Object.Instantiate(MakeMenu("Hidden", null, true)).GetComponent<EscapeToBack>();
            hidden.OnEscape += () => told++;
            GameObject top = MakeMenu("Top");
            GameObject backObject = MakeButton(top.transform, "Back").gameObject;
            backObject.AddComponent<BackButton>();
            EscapeToBack shown = Object.Instantiate(top).GetComponent<EscapeToBack>();
            // Points the back button at the shown instance, so pressing it closes that copy.
            Set(shown.GetComponentInChildren<BackButton>(), "uiToClose", shown.gameObject);
            shown.OnEscape += () => told += 10;
            Host.Frame();

            Press(KeyCode.Escape, 1);  // only the top one closes
            // The top menu is destroyed and only its listener runs, adding 10.
            Assert.True(shown == null);
            Assert.Equal(10, told);
            Assert.True(hidden.gameObject.activeSelf);
            Press(KeyCode.Escape, 1);
            Assert.False(hidden.gameObject.activeSelf);
            // The second Escape only deactivates the hidden menu; the object still exists, and its
            // listener adds 1.
            Assert.False(hidden == null);
            Assert.Equal(11, told);
            Assert.Empty(EscapeToBack.uis);

            // A copy closed by its back button instead of Escape is also destroyed and removed
            // from the open list.
            GameObject again = Object.Instantiate(top);
            Set(again.GetComponentInChildren<BackButton>(), "uiToClose", again);
            again.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            Assert.True(again == null);
            Assert.Empty(EscapeToBack.uis);
        }

        [Fact]
        public void W13_TheConfirmationPopupRunsYesOrNoAndCloses()
        {
            Begin();
            // One popup per answer. The ran string shows that only the chosen callback ran, and
            // the popup is destroyed afterwards.
            foreach (bool yes in new[] { true, false })
            {
                string ran = "";
                ConfirmationPopup popup = Object.Instantiate(Prefabs.ConfirmationPopup).GetComponent<ConfirmationPopup>();
                popup.SetUI("confirm.discard", () => ran += "yes", () => ran += "no");
                Host.Frame();
                Assert.Equal("confirm.discard", Peek<Text>(popup, "textField").GetComponent<I2.Loc.Localize>().Term);
                Peek<Button>(popup, yes ? "yesButton" : "noButton").onClick.Invoke();
                Host.Frame();
                Assert.Equal(yes ? "yes" : "no", ran);
                Assert.True(popup == null);
            }
        }

        [Fact]
        public void W14_TheSearchBarReportsEachNewTextAndTermsAreTranslated()
        {
            GameObject scene = SceneObj("Localizer", Vector3.zero);  // a search bar woken with the localizer
            scene.AddComponent<I2.Loc.Localize>();
            scene.AddComponent<Text>();
            scene.AddComponent<Library.Localization.GlobalLocalize>();
            SearchBar inScene = MakeSearchBar(scene.transform);
            scene.SetActive(true);
            // A search bar that wakes with the localizer already shows its default text, even
            // before a game is started.
            Assert.Equal("Search...", Peek<InputField>(inScene, "searchBar").text);
            Begin();
            SearchBar bar = Object.Instantiate(MakeSearchBar(null).gameObject).GetComponent<SearchBar>();
            InputField field = Peek<InputField>(bar, "searchBar");
            Assert.Equal("Search...", field.text);
            List<string> searches = new List<string>();
            bar.OnTextChange += searches.Add;
            Host.Frame();
            // Focusing clears the default text, and that counts as a new text.
            field.Select();
            Host.Frame();
            Assert.Equal("", field.text);
            // The search is reported lowercased. The extra frames check that an unchanged text is
            // not reported again.
            field.text = "HeRb";
            Host.Frames(3);
            field.text = "Ore";
            Host.Frame();
            Assert.Equal(new[] { "", "herb", "ore" }, searches);  // focusing clears the default text: an empty search
            // GlobalLocalize turns a term into its shown text.
            Assert.Equal("Store", Library.Localization.GlobalLocalize.Localize("menu.store"));
        }

        [Fact]
        public void W15_ThePartyHasTheHeroInASlotTheMageOnTheBenchAndAbilitiesByFriendship()
        {
            TownScene t = Begin();
            // Three active slots: the hero in the first, the other two empty, and the mage on the
            // bench.
            Assert.Equal(new[] { Assets.HeroMember, null, null }, PlayerParty.Instance.ActiveCharacters);
            Assert.Equal(new[] { Assets.MageMember }, PlayerParty.Instance.InactiveCharacters);

            // Opens the cauldron, picks the first recipe and adds the first ingredient twice to
            // reach the synergy step.
            Click(t.Cauldron.transform.position);
            Children(Peek<Transform>(Find<RecipeSelectUI>(), "listParent"))[0].GetComponent<Button>().onClick.Invoke();
            Host.Frame();
            for (int i = 0; i < 2; i++)
            {
                Children(Peek<Transform>(Find<IngredientSelectionUI>(), "ingredientElementParent"))[0].GetComponent<InventoryItemElement>().Button.onClick.Invoke();
                Host.Frame();
            }
            CraftingSynergyUI synergy = Find<CraftingSynergyUI>();
            List<Characters.UI.CharacterIcon> icons = Peek<List<Characters.UI.CharacterIcon>>(Peek<AdventureParty.UI.CharacterGridSelect>(synergy, "gridSelect"), "characterIcons");
            Assert.Equal(1, icons.Count(i => i.gameObject.activeSelf));  // the hero crafts: only the mage assists
            Assert.Same(Assets.MageMember, Peek<AdventurePartyMember>(icons[0], "member"));
            icons[0].GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            // At the mage's starting friendship both abilities are offered.
            Assert.Equal(new[] { "ability.quality", "ability.quantity" }, FindAll<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityElement>().Select(e => Peek<Text>(e, "nameField").GetComponent<I2.Loc.Localize>().Term));
            Assets.MageMember.FriendshipLevel = 1;
            // After friendship is set to 1, selecting the assistant again rebuilds the list with
            // quality only.
            synergy.SelectAssitant(0);
            Host.Frame();
            Assert.Equal(new[] { "ability.quality" }, FindAll<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityElement>().Select(e => Peek<Text>(e, "nameField").GetComponent<I2.Loc.Localize>().Term));
        }

        [Fact]
        public void W16_VisualHelpersDoWhatTheirNamesSay()
        {
            TownScene t = Begin();
            // Each helper object gets a renderer and a rigidbody, and its component's fields are
            // set before activation, so wake-time code sees them.
            GameObject Make<T>(float x, params (string, object)[] fields) where T : Component
            {
                GameObject go = SceneObj(typeof(T).Name, new Vector3(x, 0, 0));
                go.AddComponent<Renderer>();
                go.AddComponent<Rigidbody>();
                Add<T>(go, fields);
                go.SetActive(true);
                return go;
            }
            Color red = new Color(1, 0, 0, 1), blue = new Color(0, 0, 1, 1);
            // Placed at x = 50, away from the player, so it starts at its away alpha.
            GameObject blink = Make<Overworld.ArtSupport.BlinkTransparencyWhenPlayerNearby>(50, ("min", 0.2f), ("max", 0.8f), ("awayAmount", 1f), ("distance", 3f));
            GameObject colour = Make<Library.Art.MaterialColor>(0, ("color", red));
            GameObject flash = Make<Library.Art.MaterialColorWithFlash>(0, ("color", red), ("flashColor", blue), ("interpolateTimer", 1f));
            GameObject hidden = Make<Library.Art.DisableRendererOnAwake>(0);
            GameObject mortal = Make<Library.Lifetime>(0, ("lifetime", 1f));
            GameObject follower = Make<Library.Transforms.FollowPosition>(2, ("target", t.Player.transform));
            GameObject upright = Make<Library.Transforms.KeepWorldRotation>(0);
            GameObject mover = Make<Library.Transforms.SimpleVelocity>(0, ("velocity", new Vector3(1, 2, 0)));
            GameObject screen = Make<Test.HardSetUI>(0);
            GameObject dummy = Make<Testing.DummyCraftingLevelCharacter>(0);
            // A second dummy; the shared instance must stay the first one.
            Make<Testing.DummyCraftingLevelCharacter>(0);
            // Colour, hidden renderer and velocity are applied on wake, before any frame runs.
            Assert.Equal(red, colour.GetComponent<Renderer>().material.color);
            Assert.Equal(red, flash.GetComponent<Renderer>().material.color);
            Assert.False(hidden.GetComponent<Renderer>().enabled);
            Assert.Equal(new Vector3(1, 2, 0), mover.GetComponent<Rigidbody>().velocity);
            // Tilted by hand; the next frames must put it back to identity.
            upright.transform.rotation = Quaternion.Euler(0, 0, 90);

            Host.Frames(5);
            Assert.Equal(1f, blink.GetComponent<Renderer>().material.color.a);
            Color mid = flash.GetComponent<Renderer>().material.color;
            // The flash moves from red toward blue over its interpolate time; after more frames
            // the weights swap, as checked further down.
            Assert.Equal((0.75, 0.25), (System.Math.Round(mid.r, 2), System.Math.Round(mid.b, 2)));
            Assert.Equal(Quaternion.identity, upright.transform.rotation);
            // HardSetUI sets a full-screen 1920 by 1080 window.
            Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
            Assert.Same(dummy.GetComponent<Testing.DummyCraftingLevelCharacter>(), Testing.DummyCraftingLevelCharacter.instance);
            // The one-second lifetime has not run out after five frames; it has after twenty more.
            Assert.False(mortal == null);

            // Puts the player within the blink's three-unit distance.
            t.Player.transform.position = new Vector3(49, 0, 0);
            Host.Frames(20);
            Assert.True(mortal == null);
            mid = flash.GetComponent<Renderer>().material.color;
            Assert.Equal((0.25, 0.75), (System.Math.Round(mid.r, 2), System.Math.Round(mid.b, 2)));
            // The follower ends two units to the right of the player at 49.
            Assert.Equal((51f, 0f), XY(follower));
            Assert.Equal(0.4, System.Math.Round(blink.GetComponent<Renderer>().material.color.a, 2));  // 1 s into a 0.2..0.8 blink, falling

            bool hovered = false, left = false;
            // Enter and exit raise separate events; null pointer data is passed because the
            // handlers do not need it.
            OnHoverGeneric hover = colour.AddComponent<OnHoverGeneric>();
            hover.OnHoverEvents += () => hovered = true;
            hover.OnHoverEndEvents += () => left = true;
            hover.OnPointerEnter(null);
            Assert.Equal((true, false), (hovered, left));
            hover.OnPointerExit(null);
            Assert.True(left);
        }
    }
}
