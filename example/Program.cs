/*
 * Drives a scripted play session by calling the game's own components directly instead of running
 * an engine loop. Main sets up a temporary streaming-assets folder and a seed, builds the game
 * data once, and hooks scene loading so the town objects are rebuilt after every load. Each
 * numbered step fires clicks, key presses, hovers or a trigger message, advances frames with Host
 * so the components can react, and reads UI fields by name to print what appeared. Battle plays
 * turns until the combat handler is gone, and State prints the inventory, money, stock, party and
 * date after each step.
 */
using System;
using System.IO;
using System.Linq;
using AdventureParty;
using CombatSystem;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using Dialog;
using Inventory;
using Inventory.UI;
using Library.UI;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Serialization.UI;
using Stores.UI;
using Synthesis.Recipes.CraftingAbilities.UI;
using Synthesis.Recipes.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using static Example.Builders;

namespace Example
{
    /// <summary>
    /// The host: plays Unity's part for a short session (start, gather, battle, craft, buy, save and load),
    /// feeding the clicks, keys, hovers and contacts a player would, and printing what changes.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Built once in Main and passed to BuildTown on every scene load.
        /// </summary>
        static GameAssets assets;
        static Prefabs prefabs;
        /// <summary>
        /// Reassigned by the sceneLoaded handler, so after a reload (closing the craft result,
        /// loading a save) it points at the new scene's objects rather than destroyed ones.
        /// </summary>
        static TownScene town;

        public static void Main(string[] args)
        {
            // The process id keeps each run's folder separate, and the whole folder is deleted at
            // the end of Main; SaveFiles is created up front because step 5 lists its contents.
            string dir = Path.Combine(Path.GetTempPath(), "example-streaming-" + Environment.ProcessId);
            Directory.CreateDirectory(Path.Combine(dir, "SaveFiles"));
            Host.StreamingAssetsPath = dir;
            Host.Seed = 7;
            (assets, prefabs) = MakeGame();
            // Registered before the first LoadScene so that the initial load builds the town too,
            // and so does every later reload.
            SceneManager.sceneLoaded += (scene, mode) => town = BuildTown(assets, prefabs, scene.name);

            Step("1. The start scene begins a new game");
            SceneManager.LoadScene("townLevel");
            Host.Frames(3);
            DialogUI dialog = Find<DialogUI>();
            // The dialog is never looked up again, so the loop ends only when this comparison
            // turns false, which UnityEngine.Object's overloaded equality does once the object is
            // destroyed.
            while (dialog != null)
            {
                Console.WriteLine("Cutscene: " + Peek<Text>(dialog, "nameField").text + ": " + Peek<Text>(dialog, "dialogField").text);
                Press(KeyCode.Return, 1);
                Host.Frames(3);
            }
            State();

            Step("2. The player gathers at the herb node");
            Click(town.Node.transform.position);
            // The menu is taken from the node's clicker right after the click, and a frame is run
            // before its ingredient list is read.
            GameObject nodeUI = Peek<GameObject>(town.Node.GetComponent<CreateCollectionNodeMenuOnClick>(), "menuInstance");
            Host.Frame();
            Console.WriteLine("Node offers: " + string.Join(", ", Children(Peek<Transform>(nodeUI.GetComponent<CollectionNodeUI>(), "ingredientElementParent"))
                .Select(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem.NameKey)));
            Peek<Button>(nodeUI.GetComponent<CollectionNodeUI>(), "claimAllButton").onClick.Invoke();
            Host.Frames(2);
            // Compared with Unity's null semantics, so a node destroyed after claiming everything
            // prints "gone".
            Console.WriteLine("Node left: " + (town.Node == null ? "gone" : "still there"));
            State();

            Step("3. The player walks into the slime and fights");
            // Simulates the physical contact by sending the trigger message with the player's
            // collider, which is meant to start the battle.
            town.Encounter.SendMessage("OnTriggerEnter", town.Player.GetComponent<Collider>());
            Battle(Peek<GameObject>(town.Encounter.GetComponent<CombatSystem.Encounters.EncounterObject>(), "combatInstance").GetComponent<TurnOrderHandler>());
            Press(KeyCode.Return, 1);  // XP screen
            Press(KeyCode.Return, 1);  // level-up screen
            // The loot window may not appear, in which case an empty list is printed.
            Console.WriteLine("Loot: " + string.Join(", ", Find<CollectionNodeUI>() is CollectionNodeUI loot
                ? Children(Peek<Transform>(loot, "ingredientElementParent")).Select(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem.NameKey) : new string[0]));
            Press(KeyCode.Return, 2);  // claim the loot
            Console.WriteLine("Player back in town: " + town.Player.activeSelf);
            State();

            Step("4a. The player crafts a potion at the cauldron");
            Click(town.Cauldron.transform.position);
            RecipeSelectUI book = Find<RecipeSelectUI>();
            GameObject recipe = Children(Peek<Transform>(book, "listParent"))[0];
            // Hover with null event data, so the viewer shows this recipe before its name is read.
            recipe.GetComponent<OnHoverGeneric>().OnPointerEnter(null);
            Console.WriteLine("Recipe book shows " + recipe.GetComponent<RecipeSelectElementUI>().GetComponentInChildren<Text>().text + "; viewer: "
                + Peek<Text>(Peek<ItemDetailUI>(Peek<RecipeViewer>(book, "viewer"), "itemDetailUI"), "nameField").text);
            recipe.GetComponent<Button>().onClick.Invoke();
            Host.Frame();
            IngredientSelectionUI ingredients = Find<IngredientSelectionUI>();
            for (int i = 0; i < 2; i++)
            {
                // Read again on each pass rather than once, so the second pick uses the list as it
                // stands after the first.
                GameObject first = Children(Peek<Transform>(ingredients, "ingredientElementParent"))[0];
                Console.WriteLine("Chooses " + first.GetComponent<InventoryItemElement>().TargetInventoryItem.NameKey);
                first.GetComponent<InventoryItemElement>().Button.onClick.Invoke();
                Host.Frame();
            }
            CraftingSynergyUI synergy = Find<CraftingSynergyUI>();
            // Clicks the first character in the grid as the crafting assistant, then adds each
            // listed ingredient.
            Peek<AdventureParty.UI.CharacterGridSelect>(synergy, "gridSelect").GetComponentInChildren<Button>().onClick.Invoke();
            foreach (GameObject element in Children(Peek<Transform>(synergy, "ingredientElementParent")))
            {
                element.GetComponentInChildren<Button>().onClick.Invoke();
            }
            // Every ability is clicked, and the selected icon shows whether it actually took
            // effect on the current item.
            foreach (CraftingAbilityElement ability in FindAll<CraftingAbilityElement>())
            {
                Peek<Button>(ability, "button").onClick.Invoke();
                Console.WriteLine("Assistant's ability " + Peek<Text>(ability, "nameField").text + (Peek<Image>(ability, "selectedIcon").enabled ? " applied" : " not applicable"));
            }
            Console.WriteLine("Synergy: item cost left " + synergy.CurrentItem.CostRemaining + ", quality " + synergy.CurrentItem.Quality + ", red " + synergy.CurrentItem.RedAmount + ", blue " + synergy.CurrentItem.BlueAmount);
            Host.Frame();
            Press(KeyCode.Return, 1);  // to the trait choice
            TraitUI traits = Find<TraitUI>();
            // Take(1) hovers and picks only the first offered trait.
            foreach (GameObject trait in Children(Peek<Transform>(traits, "traitElementParent")).Take(1))
            {
                trait.GetComponent<TraitUIElement>().GetComponentInChildren<OnHoverGeneric>().OnPointerEnter(null);
                trait.GetComponent<TraitUIElement>().GetComponentInChildren<Button>().onClick.Invoke();
                Console.WriteLine("Picks trait " + trait.GetComponent<TraitUIElement>().TargetTrait.NameKey);
            }
            Press(KeyCode.Return, 1);  // craft
            FinalResultUI result = Find<FinalResultUI>();
            ItemDetailUI made = Peek<ItemDetailUI>(result, "detailUI");
            Console.WriteLine("Crafted: " + Peek<Text>(made, "nameField").text + ", quality " + Peek<Text>(made, "qualityField").text);
            Press(KeyCode.Space, 1);   // close the result: the scene reloads
            State();

            Step("4b. The player buys a sword in the store");
            Click(town.Shop.transform.position);
            MenuButton("menu.store");
            StoreUI shop = Find<StoreUI>();
            // First throws if the shop grid holds no item.sword, which stops the whole run.
            GameObject sword = Children(Peek<Transform>(Peek<GeneralInventoryGridUI>(shop, "shopGrid"), "itemParent"))
                .First(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem.NameKey == "item.sword");
            sword.GetComponent<InventoryItemElement>().Button.onClick.Invoke();
            Host.Frame();
            Console.WriteLine("Tab: " + Peek<Text>(shop, "tabText").text);
            Press(KeyCode.Return, 1);
            Peek<Button>(Find<ConfirmationPopup>(), "yesButton").onClick.Invoke();
            Host.Frame();
            MenuButton("menu.exit");
            State();

            Step("5. The game saves and loads");
            Click(town.Inn.transform.position);
            MenuButton("button.save");
            Peek<SaveFileElement>(Find<SaveLoadGameUI>(), "newSaveElement").GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            // Sorted so the listing does not depend on the file system's order.
            Console.WriteLine("Save files: " + string.Join(", ", Directory.GetFiles(Path.Combine(dir, "SaveFiles")).Select(Path.GetFileName).OrderBy(n => n)));
            MenuButton("menu.exit");
            Press(KeyCode.Escape, 1);  // pause menu
            Peek<Button>(Find<PauseMenu>(), "inventoryButton").onClick.Invoke();
            Host.Frame();
            // The sword bought in 4b is discarded here, so the next State shows it missing and the
            // one after loading shows whether the save restored it.
            GameObject discard = Children(Peek<Transform>(Peek<GeneralInventoryGridUI>(Find<InventoryCanvas>(), "grid"), "itemParent"))
                .First(e => e.GetComponent<InventoryItemElement>().TargetInventoryItem.NameKey == "item.sword");
            discard.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            Console.WriteLine("Discards item.sword from the inventory: " + Peek<Text>(Find<ConfirmationPopup>(), "textField").text + " Yes");
            Peek<Button>(Find<ConfirmationPopup>(), "yesButton").onClick.Invoke();
            Press(KeyCode.Escape, 2);  // close the inventory and the pause menu
            State();
            Click(town.Inn.transform.position);
            MenuButton("button.load");
            // The first element under the list parent is taken as the save to load.
            SaveFileElement latest = Children(Peek<Transform>(Find<SaveLoadGameUI>(), "contentParent"))[0].GetComponent<SaveFileElement>();
            Console.WriteLine("Loads " + Peek<Text>(latest, "nameField").text);
            latest.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frames(2);
            State();
            Host.Quit();
            // Counted after Quit so that any file written on quit is included.
            Console.WriteLine("Quit: auto-saved. Save files: " + Directory.GetFiles(Path.Combine(dir, "SaveFiles")).Length);
            Directory.Delete(dir, true);
        }

        /// <summary>Plays the battle: on each player turn the menu, a skill (or Attack without mana) and the enemy as target.</summary>
        static void Battle(TurnOrderHandler handler)
        {
            // Last reported health and name per unit; the name is kept because a destroyed unit's
            // name can no longer be read.
            var hp = new System.Collections.Generic.Dictionary<GameObject, int>();
            var names = new System.Collections.Generic.Dictionary<GameObject, string>();
            // Prints only changes since the last call. Keys are copied first because the loop
            // writes back into hp. A destroyed unit counts as 0 HP and is reported as removed
            // under its stored name. For example, a slime stored at 12 that is destroyed gives 0 ≠
            // 12, so it prints once and then stores 0. A unit that reaches 0 while still alive
            // prints "HP 12 -> 0" and is then never reported as removed.
            void Report()
            {
                foreach (GameObject unit in hp.Keys.ToList())
                {
                    int now = unit == null ? 0 : unit.GetComponent<HealthComponent>().CurrentHealth;
                    if (now != hp[unit])
                    {
                        Console.WriteLine("  " + (unit == null ? names[unit] + " unit removed" : unit.name + " HP " + hp[unit] + " -> " + now));
                        hp[unit] = now;
                    }
                }
            }
            // Caps the battle at 2000 frames, and the loop stops earlier once the handler object
            // is destroyed.
            for (int frame = 0; frame < 2000 && handler != null; frame++)
            {
                Host.Frame();
                Report();
                if (handler == null)
                {
                    break;
                }
                // New units are recorded with their current health, so their first appearance is
                // not printed as a change.
                foreach (GameObject unit in handler.AllUnits.Where(u => u != null && !hp.ContainsKey(u)))
                {
                    hp[unit] = unit.GetComponent<HealthComponent>().CurrentHealth;
                    names[unit] = unit.name;
                }
                foreach (GameObject unit in handler.AllUnits.ToList())
                {
                    // The unit whose turn menu exists and is active is the one to act; units
                    // without that component or menu are skipped.
                    CreateMenuOnPlayerTurn turn = unit != null ? unit.GetComponent<CreateMenuOnPlayerTurn>() : null;
                    GameObject menu = turn != null ? Peek<GameObject>(turn, "instance") : null;
                    if (menu == null || !menu.activeSelf)
                    {
                        continue;
                    }
                    // Targets the first enemy still alive; First throws if every instance is null.
                    GameObject enemy = handler.Enemies.UnitInstances.First(e => e != null);
                    PlayerCombatUI buttons = menu.GetComponent<PlayerCombatUI>();
                    // Chooses by a fixed 10-mana threshold, not by the cost printed for the skill,
                    // and always uses the first skill in the list.
                    if (unit.GetComponent<ManaComponent>().CurrentMana >= 10)
                    {
                        buttons.SkillsButton.onClick.Invoke();
                        GameObject skills = Peek<GameObject>(unit.GetComponent<CreateSkillMenuAction>(), "instance");
                        PlayerSkillUIElement skill = Children(Peek<Transform>(skills.GetComponent<PlayerSkillUI>(), "elementParent"))[0].GetComponent<PlayerSkillUIElement>();
                        Console.WriteLine(unit.name + " uses " + skill.NameField.text + " (cost " + skill.CostField.text + ") on " + enemy.name);
                        skill.Button.onClick.Invoke();
                    }
                    else
                    {
                        Console.WriteLine(unit.name + " attacks " + enemy.name);
                        buttons.AttackButton.onClick.Invoke();
                    }
                    // Targeting is done with the mouse: the press is held over the enemy for one
                    // frame so the component can see it, then released. The break limits the
                    // session to one action per outer frame.
                    Host.MousePosition = enemy.transform.position;
                    Host.MouseDown(0);
                    Host.Frame();
                    Report();
                    Host.MouseUp(0);
                    break;
                }
            }
        }

        static void Step(string title)
        {
            Console.WriteLine();
            Console.WriteLine("=== " + title + " ===");
        }

        static void State()
        {
            // Groups items by name key, so two separate herb entries show as "x2".
            var items = InventoryObject.Instance.ItemsInInventory.GroupBy(i => i.NameKey).Select(g => g.Key + " x" + g.Count());
            Console.WriteLine("  Inventory: " + string.Join(", ", items));
            Console.WriteLine("  Money: " + AdventureParty.Currencies.Money);
            Stores.Store store = Stores.StoreInventorySerialization.GetStore("store.general");
            // Stock is printed only when the general store can be found.
            if (store != null)
            {
                Console.WriteLine("  Store stock: " + string.Join(", ", store.storeItems.Select(i => i.item.NameKey + " x" + i.count)));
            }
            foreach (AdventurePartyMember m in PlayerParty.Instance.UnlockedCharacters)
            {
                Characters.Character c = m.Character;
                // Current health is the maximum minus the missing amount, for example 30 and 5
                // give "HP 25/30"; it is left out when there are no current stats.
                string hp = c.CurrentStats == null ? "" : " HP " + (c.CurrentStats.Health - c.CurrentStats.CurrentHealthMissing) + "/" + c.CurrentStats.Health;
                Console.WriteLine("  " + c.CharacterNameKey + ": level " + c.Level + ", XP " + c.Xp + hp + (PlayerParty.Instance.ActiveCharacters.Contains(m) ? " (active)" : ""));
            }
            var d = GameTime.GameTimeHandler.CurrentDateTime;
            // Days, months and years are stored from zero and shown from one, so Days 0 prints
            // "day 1".
            Console.WriteLine("  Date: day " + (d.Days + 1) + " month " + (d.Months + 1) + " year " + (d.Years + 1) + ", " + d.Hours + ":00");
        }
    }
}
