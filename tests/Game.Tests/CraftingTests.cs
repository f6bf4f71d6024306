/*
 * Drives the crafting, inventory, equipment, store and gathering features through their UIs, as
 * xUnit facts built on the GameTest base. Each fact starts a fresh town game with Begin and
 * usually opens a screen by clicking a world object, a pause menu button or a shop menu entry. It
 * then reads private UI fields by name with Peek and asserts what the player would see and what
 * changed in the inventory, store, clock or party. The helpers chain: OpenBook feeds
 * OpenPotionRecipe, which feeds ChooseIngredients, so later facts reach the synergy step in one
 * call. Clicks invoke Button.onClick directly, and most helpers then advance a frame so the UI has
 * refreshed before the next assertion.
 */
using System.Collections.Generic;
using System.Linq;
using AdventureParty;
using Dialog;
using Inventory;
using Inventory.UI;
using Library.UI;
using Overworld.UI;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static Example.Builders;

namespace Game.Tests
{
    /// <summary>The crafting, inventory, equipment and store jobs (S1-S15), each driven from its UI start.</summary>
    public class CraftingTests : GameTest
    {
        /// <summary>Starts a new game in town and reads the intro cutscene to its end.</summary>
        void Begin()
        {
            // The loop stops as soon as no DialogUI is found or after ten presses, whichever comes
            // first. A cutscene longer than ten lines would leave the dialog open for the test
            // body.
            StartTown();
            for (int i = 0; i < 10 && Find<DialogUI>() != null; i++)
            {
                // Each Return press is followed by two frames, which gives the dialog time to
                // advance or close before Find checks for it again.
                Press(KeyCode.Return, 1);
                Host.Frames(2);
            }
        }

        /// <summary>
        /// This is a property rather than a cached field, so every use reads
        /// InventoryObject.Instance again and follows whichever inventory the current game holds.
        /// </summary>
        static List<Item> Inv => InventoryObject.Instance.ItemsInInventory;

        /// <summary>
        /// Items are counted by NameKey, so separate copies cloned from the same asset each count
        /// once.
        /// </summary>
        static int Count(string key) => Inv.Count(i => i.NameKey == key);

        static string Shown(Text text) => text.text;

        /// <summary>The list elements under a parent as the player sees them (active ones).</summary>
        static List<GameObject> Listed(object ui, string parentField) =>
            Children(Peek<Transform>(ui, parentField)).Where(g => g.activeSelf).ToList();

        /// <summary>
        /// Elements that carry an InventoryItemElement with no target yield null. The equip list in
        /// S11 relies on this for its unequip entry.
        /// </summary>
        static Item ItemOf(GameObject element) => element.GetComponent<InventoryItemElement>().TargetInventoryItem;

        /// <summary>Opens the recipe book at the cauldron.</summary>
        RecipeSelectUI OpenBook()
        {
            // Clicking the cauldron's world position is what opens the book; the helper returns
            // null if no RecipeSelectUI appears.
            Click(Town.Cauldron.transform.position);
            return Find<RecipeSelectUI>();
        }

        [Fact]
        public void S1_RecipeBookListsUnlockedRecipesByCategoryWithCountsAndViewer()
        {
            Begin();
            RecipeSelectUI book = OpenBook();
            // Single asserts that the default category lists exactly one recipe, the potion, at
            // the start of a new game.
            GameObject potion = Listed(book, "listParent").Single();
            RecipeSelectElementUI element = potion.GetComponent<RecipeSelectElementUI>();
            // The x1 count goes together with the craftable icon being on and the cannot-craft
            // icon being off.
            Assert.Equal("x1", Shown(Peek<Text>(element, "QuantityField")));
            Assert.True(Peek<Image>(element, "CraftableIcon").enabled);
            Assert.False(Peek<Image>(element, "CannotCraftIcon").enabled);

            // Hovering the element is what fills the book's recipe viewer; a null event argument
            // is passed because the handler is called directly.
            potion.GetComponent<OnHoverGeneric>().OnPointerEnter(null);
            ItemDetailUI viewer = Peek<ItemDetailUI>(Peek<RecipeViewer>(book, "viewer"), "itemDetailUI");
            Assert.Equal("item.potion", Peek<Text>(viewer, "nameField").GetComponent<I2.Loc.Localize>().Term);

            // Taking every ore out of the inventory is meant to leave the sword recipe with
            // nothing to craft from, which the x0 count and the cannot-craft icon then show.
            Inv.RemoveAll(i => i.NameKey == "item.ore");
            // Switching to the Equipment category toggle needs the following frame before the list
            // holds the sword.
            book.GetComponentsInChildren<Toggle>().First(t => t.name == "Equipment").isOn = true;
            Host.Frame();
            // Listed is called again because the category switch replaces the shown elements, so
            // the earlier potion reference no longer describes the list.
            GameObject sword = Listed(book, "listParent").Single();
            Assert.Equal("item.sword", Peek<Text>(sword.GetComponent<RecipeSelectElementUI>(), "NameField").GetComponent<I2.Loc.Localize>().Term);
            Assert.Equal("x0", Shown(Peek<Text>(sword.GetComponent<RecipeSelectElementUI>(), "QuantityField")));
            Assert.True(Peek<Image>(sword.GetComponent<RecipeSelectElementUI>(), "CannotCraftIcon").enabled);
            Assert.False(Peek<Image>(sword.GetComponent<RecipeSelectElementUI>(), "CraftableIcon").enabled);
        }

        /// <summary>
        /// Converts the game clock to total hours: for example, PureDays 2 and Hours 5 give 2 * 24
        /// + 5 = 53. S6 compares two such readings to measure the time that crafting spends.
        /// </summary>
        static int Hours => GameTime.GameTimeHandler.CurrentDateTime.PureDays * 24 + GameTime.GameTimeHandler.CurrentDateTime.Hours;

        /// <summary>
        /// Localized labels are checked by their I2 Localize term rather than their shown text, so
        /// the assertions do not depend on a language.
        /// </summary>
        static string Term(Component c) => c.GetComponent<I2.Loc.Localize>().Term;

        static void ClickOn(GameObject g)
        {
            // Only the first Button found in the object or its children is invoked. The frame
            // afterwards lets the UI react before the caller asserts anything.
            g.GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
        }

        /// <summary>Opens the potion recipe from the book: the ingredient choice with its first tab.</summary>
        IngredientSelectionUI OpenPotionRecipe()
        {
            // The book must list exactly one recipe for Single to pass, which is the potion in a
            // new game.
            ClickOn(Listed(OpenBook(), "listParent").Single());
            return Find<IngredientSelectionUI>();
        }

        /// <summary>Chooses the first listed ingredient of each tab (a herb, then an ore): the synergy step opens.</summary>
        CraftingSynergyUI ChooseIngredients()
        {
            IngredientSelectionUI ui = OpenPotionRecipe();
            // The first click chooses a herb on the first tab. The screen then moves on to the ore
            // tab, so the same index 0 on the next line picks an ore.
            ClickOn(Listed(ui, "ingredientElementParent")[0]);
            // With both requirements met, the screen gives way to the synergy step.
            ClickOn(Listed(ui, "ingredientElementParent")[0]);
            return Find<CraftingSynergyUI>();
        }

        /// <summary>Puts every ingredient on the synergy stack.</summary>
        static void StackIngredients(CraftingSynergyUI synergy)
        {
            // Every child is clicked in order, inactive ones included, and no frame is advanced
            // afterwards. Callers that read the preview call Host.Frame themselves, as S3 does.
            foreach (GameObject element in Children(Peek<Transform>(synergy, "ingredientElementParent")))
            {
                element.GetComponentInChildren<Button>().onClick.Invoke();
            }
        }

        [Fact]
        public void S2_IngredientTabsSearchPreviewAndChoosingOpenTheSynergyStep()
        {
            Begin();
            // Adding Fresh to one herb makes the "fresh" search below match that herb and not the
            // other one.
            Inv.First(i => i.NameKey == "item.herb").Traits.Add(Assets.Fresh);
            IngredientSelectionUI ui = OpenPotionRecipe();
            List<IngredientRequirementToggle> tabs = Peek<List<IngredientRequirementToggle>>(ui, "toggles");
            // Each tab's requirement text reads chosen over required, so 0/1 here means nothing
            // has been chosen yet.
            Assert.Equal("0/1", Shown(Peek<Text>(tabs[0], "requirementText")));
            Assert.All(Listed(ui, "ingredientElementParent"), e => Assert.Equal("item.herb", ItemOf(e).NameKey));
            // Two herbs are listed, which gives the fresh search a second herb to filter out.
            Assert.Equal(2, Listed(ui, "ingredientElementParent").Count);

            InputField search = Peek<InputField>(Peek<SearchBar>(ui, "searchBar"), "searchBar");
            // Each search change needs a frame before the list is filtered.
            search.text = "fresh";
            Host.Frame();
            Assert.Single(Listed(ui, "ingredientElementParent"));
            // The ore search empties the list because the herb tab lists only herbs, not because
            // the inventory lacks ore.
            search.text = "ore";
            Host.Frame();
            Assert.Empty(Listed(ui, "ingredientElementParent"));
            // Searching "herb" restores both herbs, so index 0 below is a herb again.
            search.text = "herb";
            Host.Frame();

            GameObject herb = Listed(ui, "ingredientElementParent")[0];
            // Hovering an ingredient fills both the ingredient detail and the preview of the item
            // being made.
            herb.GetComponent<OnHoverGeneric>().OnPointerEnter(null);
            Assert.Equal("item.herb", Term(Peek<Text>(Peek<ItemDetailUI>(ui, "ingredientDetail"), "nameField")));
            Assert.Equal("12", Shown(Peek<Text>(Peek<SynthesisItemPreviewUI>(ui, "targetItemPreview"), "redAmountField")));

            // The item is kept before the click so that the later steps can find this same herb on
            // the ore tab.
            Item chosen = ItemOf(herb);
            ClickOn(herb);
            Assert.Equal("1/1", Shown(Peek<Text>(tabs[0], "requirementText")));
            Assert.All(Listed(ui, "ingredientElementParent"), e => Assert.Equal("item.ore", ItemOf(e).NameKey));
            Assert.Null(Find<CraftingSynergyUI>());

            // Deselected from the ore tab (it fits both), the herb lowers its own tab's count, not the one on view
            Set(chosen, "materialTypes", Item.MaterialType.Plant | Item.MaterialType.Mineral);
            // Giving the herb the Mineral type as well lets it appear on the ore tab, and
            // switching that tab on shows it there.
            tabs[1].GetComponentInChildren<Toggle>().isOn = true;
            // Clicking the herb that is already chosen deselects it. The assertion then expects
            // both tabs at 0/1, so the herb tab drops back while the ore tab is left unchanged.
            ClickOn(Listed(ui, "ingredientElementParent").Single(e => ItemOf(e) == chosen));
            Assert.Equal(("0/1", "0/1"), (Shown(Peek<Text>(tabs[0], "requirementText")), Shown(Peek<Text>(tabs[1], "requirementText"))));
            // Restoring the herb to Plant only keeps it off the ore tab. Turning the herb tab off
            // and then on again re-selects that tab so its list is rebuilt.
            Set(chosen, "materialTypes", Item.MaterialType.Plant);
            Toggle herbTab = tabs[0].GetComponentInChildren<Toggle>();
            herbTab.isOn = false;
            herbTab.isOn = true;
            // As in ChooseIngredients, two clicks at index 0 pick a herb and then an ore, which
            // completes both tabs and opens the synergy step.
            ClickOn(Listed(ui, "ingredientElementParent")[0]);
            ClickOn(Listed(ui, "ingredientElementParent")[0]);
            // The result's ingredients keep the order of the tabs: the herb first, then the ore.
            Assert.Equal(new[] { "item.herb", "item.ore" }, Find<CraftingSynergyUI>().CurrentItem.Ingredients.Select(i => i.NameKey));
        }

        [Fact]
        public void S3_SynergyStackShowsCostColoursQualityAndInherentBars()
        {
            Begin();
            CraftingSynergyUI synergy = ChooseIngredients();
            // StackIngredients does not advance a frame, so the Host.Frame on the next line is
            // what lets the cost and the preview update.
            StackIngredients(synergy);
            Host.Frame();
            SynthesisItemPreviewUI preview = Peek<SynthesisItemPreviewUI>(synergy, "previewUI");
            // The cost and preview numbers are fixed by the test assets; the later steps check how
            // they change, not how they are derived.
            Assert.Equal("IC: 13", Shown(Peek<Text>(synergy, "itemCostField")));
            Assert.Equal(new[] { "12", "15", "0", "10" }, new[] { "redAmountField", "blueAmountField", "yellowAmountField", "qualityField" }
                .Select(f => Shown(Peek<Text>(preview, f))));
            List<SynthesisItemInherentElement> bars = Peek<List<SynthesisItemInherentElement>>(preview, "itemInherentElements");
            Assert.Equal("trait.healing", Term(Peek<Text>(bars[0], "currentTraitField")));
            Assert.Equal("30", Shown(Peek<Text>(bars[0], "nextValueField")));
            Assert.Equal("trait.sturdy", Term(Peek<Text>(bars[1], "currentTraitField")));
            // The fill amount is compared as an exact float, so a bar computed as 15 of 40 must
            // come out equal to 15f / 40.
            Assert.Equal(15f / 40, Peek<Image>(bars[1], "bar").fillAmount);

            // Clicking the second stacked ingredient again takes it off the stack. The cost then
            // changes from 13 to 17, blue falls to 0, and the second inherent bar loses its trait
            // label.
            Children(Peek<Transform>(synergy, "ingredientElementParent"))[1].GetComponentInChildren<Button>().onClick.Invoke();
            Host.Frame();
            Assert.Equal("IC: 17", Shown(Peek<Text>(synergy, "itemCostField")));
            Assert.Equal("0", Shown(Peek<Text>(preview, "blueAmountField")));
            Assert.Equal("", Shown(Peek<Text>(bars[1], "currentTraitField")));

            // Deselecting the first takes the later one off the stack with it: unmarked, it is chosen again by a click
            List<GameObject> elements = Children(Peek<Transform>(synergy, "ingredientElementParent"));
            // This click puts the second ingredient back on the stack, so the next click on the
            // first one has a later entry that it can drag off.
            ClickOn(elements[1]);
            ClickOn(elements[0]);
            // The second element's indicator is off after the first is deselected, which shows it
            // left the stack together with the first.
            Assert.False(Peek<GameObject>(elements[1].GetComponent<IngredientElementForSynergy>(), "selectionIndicator").activeSelf);
            ClickOn(elements[1]);
            ClickOn(elements[0]);
            // Clicking the second and then the first again rebuilds the stack in a different
            // order, and cost 13 and blue 15 still match the first reading.
            Assert.Equal(("IC: 13", "15"), (Shown(Peek<Text>(synergy, "itemCostField")), Shown(Peek<Text>(preview, "blueAmountField"))));
        }

        [Fact]
        public void S4_AssistantAbilitiesChangeTheCraftedResult()
        {
            Begin();
            CraftingSynergyUI synergy = ChooseIngredients();
            StackIngredients(synergy);
            // Clicking the character grid is what brings up the assistant's ability elements for
            // FindAll.
            ClickOn(Peek<AdventureParty.UI.CharacterGridSelect>(synergy, "gridSelect").gameObject);
            var abilities = FindAll<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityElement>();
            Assert.Equal(new[] { "ability.quality", "ability.quantity" }, abilities.Select(a => Term(Peek<Text>(a, "nameField"))));
            // Each ability is clicked once and must show as selected straight away, with no frame
            // in between.
            foreach (var ability in abilities)
            {
                Peek<Button>(ability, "button").onClick.Invoke();
                Assert.True(Peek<Image>(ability, "selectedIcon").enabled);
            }
            // Quality, red, blue and bonus items are read from CurrentItem with both abilities on,
            // before anything is crafted.
            Assert.Equal((25, 7, 5, 1), (synergy.CurrentItem.Quality, synergy.CurrentItem.RedAmount, synergy.CurrentItem.BlueAmount, synergy.CurrentItem.BonusItems));
            int potions = Count("item.potion");
            // The crafted potions should number one plus BonusItems, that is 1 + 1 = 2 new
            // potions.
            Press(KeyCode.Return, 2);
            Assert.Equal(potions + 2, Count("item.potion"));
            // The new potions are expected at the end of the inventory list, so the last two
            // entries are the ones checked for quality 25.
            Assert.All(Inv.Skip(Inv.Count - 2), p => Assert.Equal(25, p.Quality));
        }

        [Fact]
        public void S6_CraftingUsesIngredientsSpendsHoursAndAddsTheItemWithChosenTraits()
        {
            Begin();
            // The herb gets Sturdy and Potent and the ore gets Fresh. Only Potent is expected
            // among the choosable traits below, and Sturdy turns up in the result's inherent
            // traits.
            Inv.First(i => i.NameKey == "item.herb").Traits.AddRange(new[] { Assets.Sturdy, Assets.Potent });
            Inv.First(i => i.NameKey == "item.ore").Traits.Add(Assets.Fresh);
            int hours = Hours, herbs = Count("item.herb"), ores = Count("item.ore"), potions = Count("item.potion");
            CraftingSynergyUI synergy = ChooseIngredients();
            StackIngredients(synergy);
            // Return on the synergy step opens the trait choice rather than finishing the craft.
            Press(KeyCode.Return, 1);
            TraitUI traits = Find<TraitUI>();
            // Single asserts that Potent is the only choosable trait here.
            GameObject trait = Listed(traits, "traitElementParent").Single();
            Assert.Same(Assets.Potent, trait.GetComponent<TraitUIElement>().TargetTrait);
            trait.GetComponentInChildren<OnHoverGeneric>().OnPointerEnter(null);
            Assert.Equal("trait.potent.desc", Term(Peek<Text>(traits, "traitDescriptionField")));
            ClickOn(trait);
            Press(KeyCode.Return, 1);
            // Unity overloads == for destroyed objects, so a destroyed trait window's gameObject
            // compares equal to null.
            Assert.True(traits.gameObject == null);  // the trait window closes

            // One herb and one ore are used up, one potion is added, and the clock moves on by 3
            // hours, as measured with the Hours helper.
            Assert.Equal((herbs - 1, ores - 1, potions + 1, hours + 3), (Count("item.herb"), Count("item.ore"), Count("item.potion"), Hours));
            Item made = Inv.Last();
            Assert.Equal(new[] { Assets.Potent }, made.Traits);
            // The inherent traits are compared in order, so Healing must come before Sturdy.
            Assert.Equal(new Trait[] { Assets.Healing, Assets.Sturdy }, made.InherentTraits);
            Assert.Equal(20, made.Quality);
            // The final result screen shows the made item's name and its quality of 20.
            ItemDetailUI shown = Peek<ItemDetailUI>(Find<FinalResultUI>(), "detailUI");
            Assert.Equal(("item.potion", "20"), (Term(Peek<Text>(shown, "nameField")), Shown(Peek<Text>(shown, "qualityField"))));
        }

        /// <summary>Gives the mage (the assistant) one more ability, unlocked at any friendship.</summary>
        void GiveAssistant(Synthesis.Recipes.CraftingAbilities.CraftingAbility ability)
        {
            // AbilityUnlocks is assigned here, not appended to, using an unlock that sets only its
            // ability field.
            Assets.MageMember.AbilityUnlocks = L(new AdventurePartyMember.CraftingAbilityUnlock { ability = ability });
        }

        /// <summary>Picks the assistant and clicks its ability with the given name.</summary>
        static void UseAbility(CraftingSynergyUI synergy, string nameKey)
        {
            // This opens the assistant's abilities and then clicks the one whose localized name
            // term matches nameKey. First throws if no element matches.
            ClickOn(Peek<AdventureParty.UI.CharacterGridSelect>(synergy, "gridSelect").gameObject);
            Peek<Button>(FindAll<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityElement>()
                .First(a => Term(Peek<Text>(a, "nameField")) == nameKey), "button").onClick.Invoke();
            Host.Frame();
        }

        [Fact]
        public void S5_InheritAbilityPassesAChosenInherentTraitToTheResult()
        {
            // The inherit ability's trait picker is built here, before Begin, and handed to the
            // ability asset as its inherentSelectUI.
            GameObject inheritSelect = Obj("InheritSelect");
            ItemDetailUI detail = MakeItemDetail(inheritSelect.transform, Assets);
            // The detail's inherent fields are flagged Inherent so that the FindAll below can tell
            // them apart from other TraitUIElements.
            Peek<List<TraitUIElement>>(detail, "inherentFields").ForEach(e => e.Inherent = true);
            // The asset gets its name, an extra-ingredient screen prefab, a required item type and
            // the picker object through named fields.
            GiveAssistant(Asset<Synthesis.Recipes.CraftingAbilities.InheritInherentAbility>("ability.inherit", ("nameKey", "ability.inherit"),
                ("extraIngedientSelectionUIPrefab", Prefabs.ExtraIngredientSelectionUI), ("requiredItemType", Assets.ReqConsumable), ("inherentSelectUI", inheritSelect)));
            Begin();
            CraftingSynergyUI synergy = ChooseIngredients();
            StackIngredients(synergy);
            // Using the ability opens a second ingredient choice that lists only items which fit
            // the required type. A single potion is expected there.
            UseAbility(synergy, "ability.inherit");

            Synthesis.Recipes.CraftingAbilities.UI.ExtraIngredientSelectionUI extra = Find<Synthesis.Recipes.CraftingAbilities.UI.ExtraIngredientSelectionUI>();
            GameObject potion = Listed(extra, "ingredientElementParent").Single();
            Assert.Equal("item.potion", ItemOf(potion).NameKey);
            ClickOn(potion);
            // Choosing the potion closes the extra ingredient screen; the inherent trait is then
            // picked from the inherit select UI.
            Assert.Null(Find<Synthesis.Recipes.CraftingAbilities.UI.ExtraIngredientSelectionUI>());
            // First picks the Healing field among the inherent ones, and that click sets
            // InheritedTrait on the item being made.
            ClickOn(FindAll<TraitUIElement>().First(e => e.Inherent && e.TargetTrait == Assets.Healing).gameObject);
            Assert.Same(Assets.Healing, synergy.CurrentItem.InheritedTrait);

            // As in S6, Return opens the trait choice, one trait is clicked and Return again
            // finishes. The inherited Healing must then appear among the new item's traits.
            Press(KeyCode.Return, 1);
            GameObject trait = Listed(Find<TraitUI>(), "traitElementParent").Single();
            ClickOn(trait);
            Press(KeyCode.Return, 1);
            Assert.Contains(Assets.Healing, Inv.Last().Traits);
        }

        /// <summary>Escape opens the pause menu; its button with the given field opens that UI.</summary>
        static void PauseMenuButton(string buttonField)
        {
            // The pause menu is opened with Escape, and the named private button field is invoked
            // directly.
            Press(KeyCode.Escape, 1);
            Peek<Button>(Find<PauseMenu>(), buttonField).onClick.Invoke();
            Host.Frame();
        }

        /// <summary>Answers the open confirmation popup.</summary>
        static void Confirm(bool yes = true)
        {
            // A frame before the click lets the popup come up. The frame after it lets the answer
            // take effect before the caller asserts.
            Host.Frame();
            Peek<Button>(Find<ConfirmationPopup>(), yes ? "yesButton" : "noButton").onClick.Invoke();
            Host.Frame();
        }

        static void Search(SearchBar bar, string text)
        {
            // The InputField sits inside the SearchBar under its own searchBar field. The frame
            // lets the list filter.
            Peek<InputField>(bar, "searchBar").text = text;
            Host.Frame();
        }

        [Fact]
        public void S7_InventoryViewShowsItemsDetailPagesAndFiltersBySearch()
        {
            Begin();
            // The sword is cloned so that the later detail checks use an inventory copy and leave
            // the shared asset alone.
            Inv.Add(Object.Instantiate(Assets.Sword));
            PauseMenuButton("inventoryButton");
            GeneralInventoryGridUI grid = Peek<GeneralInventoryGridUI>(Find<InventoryCanvas>(), "grid");
            // The grid must show the whole inventory in inventory order before anything is
            // filtered.
            Assert.Equal(Inv, Listed(grid, "itemParent").Select(ItemOf));
            // Console.Error is redirected into a StringWriter so that any error written during the
            // Tab press can be detected.
            var log = new System.IO.StringWriter();
            System.IO.TextWriter stderr = System.Console.Error;
            System.Console.SetError(log);
            Press(KeyCode.Tab, 1);  // no item shown yet: no page to turn, and no error
            // The error stream is restored before the assertion, so a failing assertion does not
            // leave later output redirected.
            System.Console.SetError(stderr);
            Assert.Equal("", log.ToString());

            ItemDetailUI detail = Peek<ItemDetailUI>(grid, "detailUI");
            // Hovering the potion fills the detail pane, which starts on the traits page.
            Listed(grid, "itemParent").First(e => ItemOf(e).NameKey == "item.potion").GetComponent<OnHoverGeneric>().OnPointerEnter(null);
            Assert.Equal(("item.potion", "10"), (Term(Peek<Text>(detail, "nameField")), Shown(Peek<Text>(detail, "qualityField"))));
            Assert.Equal("trait.healing", Term(Peek<Text>(Peek<List<TraitUIElement>>(detail, "inherentFields")[0], "nameField")));
            Assert.True(Peek<Transform>(detail, "traitsPage").gameObject.activeSelf);
            // Tab moves from the traits page to the material page, and only one page shows at a
            // time.
            Press(KeyCode.Tab, 1);
            Assert.True(Peek<Transform>(detail, "materialPage").gameObject.activeSelf);
            Assert.False(Peek<Transform>(detail, "traitsPage").gameObject.activeSelf);

            // The last element is the cloned sword, since it was added last. For equipment, Tab
            // reaches an equipment page that shows its attack.
            Listed(grid, "itemParent").Last().GetComponent<OnHoverGeneric>().OnPointerEnter(null);
            Press(KeyCode.Tab, 1);
            Transform equipment = Peek<Transform>(detail, "equipmentPage");
            Assert.True(equipment.gameObject.activeSelf);
            Assert.Equal(Assets.Sword.FullBonusAttack.ToString(), Shown(Peek<Text>(equipment.GetComponent<EquipmentDetailPage>(), "attackField")));
            // Clearing the detail with a null item and pressing Tab must blank the crafting value,
            // hide the blue icon and leave no page open.
            detail.SetUI((Item)null);
            Press(KeyCode.Tab, 1);
            Assert.Equal(("", false), (Shown(Peek<Text>(detail, "craftingValueField")), Peek<GameObject>(detail, "blueIcon").activeSelf));
            Assert.DoesNotContain(new[] { "traitsPage", "materialPage", "equipmentPage" }, p => Peek<Transform>(detail, p).gameObject.activeSelf);

            SearchBar bar = Peek<SearchBar>(grid, "searchBar");
            // Searching "ore" leaves two ore elements, one for each ore copy in the inventory.
            Search(bar, "ore");
            Assert.Equal(new[] { "item.ore", "item.ore" }, Listed(grid, "itemParent").Select(e => ItemOf(e).NameKey));
            // Searching "heal" leaves only the potion, the item whose inherent field showed
            // trait.healing above.
            Search(bar, "heal");
            Assert.Equal(new[] { "item.potion" }, Listed(grid, "itemParent").Select(e => ItemOf(e).NameKey));
        }

        [Fact]
        public void S8_DiscardAsksAndRemovesTheItemOnlyOnYes()
        {
            Begin();
            PauseMenuButton("inventoryButton");
            GeneralInventoryGridUI grid = Peek<GeneralInventoryGridUI>(Find<InventoryCanvas>(), "grid");
            Item potion = Inv.Single(i => i.NameKey == "item.potion");
            // Clicking an inventory item asks for confirmation before discarding it.
            ClickOn(Listed(grid, "itemParent").First(e => ItemOf(e) == potion));
            // Answering no keeps the potion; the same element is then found and clicked again for
            // the yes case.
            Confirm(false);
            Assert.Contains(potion, Inv);
            ClickOn(Listed(grid, "itemParent").First(e => ItemOf(e) == potion));
            Confirm();
            Assert.DoesNotContain(potion, Inv);
            // After the discard the grid still mirrors the inventory, and the popup is gone.
            Assert.Equal(Inv, Listed(grid, "itemParent").Select(ItemOf));
            Assert.Null(Find<ConfirmationPopup>());
        }

        /// <summary>A new inventory item cloned from an asset, with its fields set.</summary>
        static T Give<T>(T asset, params (string field, object value)[] fields) where T : Item
        {
            // The asset is cloned so that the field changes apply only to this inventory copy.
            T item = Object.Instantiate(asset);
            foreach (var (field, value) in fields)
            {
                // Fields are set by name before the item joins the inventory, so any list built
                // later already sees the values.
                Set(item, field, value);
            }
            // The clone is appended, which places it last in the inventory.
            Inv.Add(item);
            return item;
        }

        [Fact]
        public void S9_AffixAddsTheChosenMaterialsTraitsToTheWeapon()
        {
            Begin();
            // The affix screen is opened by instantiating its prefab directly, not through a world
            // object, and needs a frame before Find sees it.
            Equipment sword = Give(Assets.Sword);
            // Only the ore given an affixTrait is expected in the affix material grid, as the
            // Single on its listing checks.
            Item sharpOre = Give(Assets.Ore, ("affixTrait", Assets.Sharp));
            Object.Instantiate(Prefabs.AffixWeaponSelectUI);
            Host.Frame();
            Synthesis.Affix.UI.AffixWeaponSelectUI weapons = Find<Synthesis.Affix.UI.AffixWeaponSelectUI>();
            GeneralInventoryGridUI grid = Peek<GeneralInventoryGridUI>(weapons, "grid");
            ClickOn(Listed(grid, "itemParent").Single(e => ItemOf(e) == sword));

            var ingredients = Find<Synthesis.Affix.UI.AffixIngredientSelectUI>();
            // Choosing the sword in the weapon grid is what opens this material selection screen.
            GameObject material = Listed(Peek<GeneralInventoryGridUI>(ingredients, "grid"), "itemParent").Single();
            Assert.Same(sharpOre, ItemOf(material));
            ClickOn(material);
            ItemDetailUI preview = Peek<ItemDetailUI>(weapons, "detailUI");
            Assert.Equal("trait.sharp", Term(Peek<Text>(Peek<List<TraitUIElement>>(preview, "inherentFields")[0], "nameField")));
            // After a material is chosen, the weapon's detail previews Sharp while the sword
            // itself still has no inherent traits.
            Assert.Empty(sword.InherentTraits);

            // Return applies the affix: the sword gains Sharp, the ore leaves the inventory and
            // the weapon screen closes.
            Press(KeyCode.Return, 1);
            Assert.Equal(new[] { Assets.Sharp }, sword.InherentTraits);
            Assert.DoesNotContain(sharpOre, Inv);
            Assert.Null(Find<Synthesis.Affix.UI.AffixWeaponSelectUI>());
        }

        /// <summary>Opens the status of the first listed party member from the pause menu.</summary>
        Characters.UI.CharacterStatusUI OpenHeroStatus()
        {
            // The first character icon on the status screen is expected to be the hero.
            PauseMenuButton("statusButton");
            ClickOn(Peek<List<Characters.UI.CharacterIcon>>(Find<Characters.UI.StatusUI>(), "characterIcons")[0].gameObject);
            return Find<Characters.UI.CharacterStatusUI>();
        }

        [Fact]
        public void S10_StatusListsThePartyAndShowsStatsSlotsSkillsAndPassives()
        {
            Begin();
            Characters.UI.CharacterStatusUI status = OpenHeroStatus();
            var icons = Peek<List<Characters.UI.CharacterIcon>>(Find<Characters.UI.StatusUI>(), "characterIcons");
            // One icon per slot; only those of party members that are present are active. The hero
            // shows at index 0 and the mage at index 3, with the mage's face.
            Assert.Equal(new[] { true, false, false, true, false }, icons.Select(i => i.gameObject.activeSelf));
            Assert.Equal(Assets.MageMember.FaceIcon, Peek<Image>(icons[3], "icon").sprite);

            // The status values are read only after a frame, which lets the status screen fill in.
            Host.Frame();
            Assert.Equal("char.hero", Term(Peek<Text>(status, "nameField")));
            Assert.Equal(("20", "10", "100/100", "30/30"), (Shown(Peek<Text>(status, "attackText")), Shown(Peek<Text>(status, "defenseText")),
                Shown(Peek<Text>(status, "healthText")), Shown(Peek<Text>(status, "manaText"))));
            Assert.Equal(Assets.Hero.EquipmentSlots[0].Icon, Peek<Image>(Peek<List<Characters.UI.EquipmentSlotElement>>(status, "slots")[0], "icon").sprite);
            // The status screen starts on page 1 of 2. Tab turns it to the passives page, which
            // lists skills first and then passives.
            Assert.Equal("1/2", Shown(Peek<Text>(status, "pageField")));

            Press(KeyCode.Tab, 1);
            Characters.UI.PassivesPage page = Peek<Characters.UI.PassivesPage>(status, "passivesPage");
            Assert.True(page.gameObject.activeSelf);
            Assert.Equal(new[] { "skill.fireball", "skill.mend", "skill.bash", "skill.splash", "passive.fireMastery", "passive.swordMastery", "passive.waterMastery" },
                Peek<List<Characters.UI.StatusSkillElement>>(page, "elements").Select(e => Term(Peek<Text>(e, "nameField"))));
        }

        [Fact]
        public void S11_EquipListsFittingUnequippedItemsChangesStatsAndEscapeRestores()
        {
            Begin();
            Equipment sword = Give(Assets.Sword);
            // This second sword is given a quality of 100, the only difference from the first
            // copy.
            Equipment better = Give(Assets.Sword, ("quality", 100));
            Equipment worn = Give(Assets.Sword);
            // Putting worn on the mage's weapon slot keeps it out of the hero's list, which should
            // show only sword and better.
            Assets.Mage.EquipmentSlots[0].Equipment = worn;
            Characters.UI.CharacterStatusUI status = OpenHeroStatus();
            Button weaponSlot = Peek<Button>(Peek<List<Characters.UI.EquipmentSlotElement>>(status, "slots")[0], "button");
            weaponSlot.onClick.Invoke();
            Host.Frame();
            Characters.UI.EquipmentSelectUI select = Find<Characters.UI.EquipmentSelectUI>();
            // The first listing offers only unequipped swords that fit the slot, in inventory
            // order.
            Assert.Equal(new Item[] { sword, better }, Listed(select, "itemParent").Select(ItemOf));

            // Choosing an item equips it, closes the list and adds its FullBonusAttack to the base
            // attack of 20.
            ClickOn(Listed(select, "itemParent")[0]);
            Assert.Null(Find<Characters.UI.EquipmentSelectUI>());
            Assert.Same(sword, Assets.Hero.EquipmentSlots[0].Equipment);
            Assert.Equal((20 + sword.FullBonusAttack).ToString(), Shown(Peek<Text>(status, "attackText")));

            weaponSlot.onClick.Invoke();
            Host.Frame();
            select = Find<Characters.UI.EquipmentSelectUI>();
            // Once the hero has a weapon, the list ends with a null-target entry for the slot, and
            // the equipped sword is gone from it.
            Assert.Equal(new Item[] { better, null }, Listed(select, "itemParent").Select(ItemOf));
            Search(Peek<SearchBar>(select, "searchBar"), "herb");
            // The null-target entry stays through a search that matches no sword, so it is listed
            // on its own.
            Assert.Equal(new Item[] { null }, Listed(select, "itemParent").Select(ItemOf));
            Search(Peek<SearchBar>(select, "searchBar"), "");
            // After the search is cleared, hovering better previews its attack on the status
            // screen without equipping it.
            Listed(select, "itemParent")[0].GetComponent<OnHoverGeneric>().OnPointerEnter(null);
            Host.Frame();
            Assert.Equal((20 + better.FullBonusAttack).ToString(), Shown(Peek<Text>(status, "attackText")));
            // Escape closes the list and puts back the stats of the weapon that is really
            // equipped.
            Press(KeyCode.Escape, 1);
            Assert.Null(Find<Characters.UI.EquipmentSelectUI>());
            Assert.Same(sword, Assets.Hero.EquipmentSlots[0].Equipment);
            Assert.Equal((20 + sword.FullBonusAttack).ToString(), Shown(Peek<Text>(status, "attackText")));
        }

        /// <summary>
        /// The store is looked up by key on every use, which keeps the helper pointed at the same
        /// store object that the game uses.
        /// </summary>
        static Stores.Store GeneralStore => Stores.StoreInventorySerialization.GetStore("store.general");

        /// <summary>
        /// A store can hold several entries for one item, as S14 shows, so the counts of every
        /// matching entry are added up.
        /// </summary>
        static int Stock(string key) => GeneralStore.storeItems.Where(s => s.item.NameKey == key).Sum(s => s.count);

        /// <summary>Opens the shop's store UI through its interactable menu.</summary>
        Stores.UI.StoreUI OpenStore()
        {
            // Clicking the shop opens its interactable menu, and the store entry in that menu
            // opens the store UI.
            Click(Town.Shop.transform.position);
            MenuButton("menu.store");
            return Find<Stores.UI.StoreUI>();
        }

        /// <summary>
        /// Elements whose selected icon is already on are skipped, so calling this again for the
        /// same key picks another copy that is still unselected.
        /// </summary>
        static GameObject Element(Stores.UI.StoreUI store, string grid, string key) =>
            Listed(Peek<GeneralInventoryGridUI>(store, grid), "itemParent").First(e => ItemOf(e).NameKey == key && !Peek<Image>(e.GetComponent<InventoryItemElement>(), "selectedIcon").enabled);

        /// <summary>
        /// The price comes from the element's PriceTextField as shown text.
        /// </summary>
        static string Price(GameObject element) => Shown(Peek<Text>(element.GetComponent<PriceTextField>(), "priceField"));

        [Fact]
        public void S12_StoreBuysAndSellsAtItsPricesMovingMoneyItemsAndStock()
        {
            Begin();
            // Money is set to 200 so the 72 net spent below gives an exact check: 200 - 72 = 128.
            Currencies.Money = 200;
            // A sword entry with count 0 is inserted at the front of the store. The shop grid then
            // lists 4 elements.
            GeneralStore.storeItems.Insert(0, new Stores.Store.StoreItem { item = Assets.Sword, count = 0 });
            Stores.UI.StoreUI store = OpenStore();
            Host.Frame();
            Assert.Equal(4, Listed(Peek<GeneralInventoryGridUI>(store, "shopGrid"), "itemParent").Count);
            GameObject sword = Element(store, "shopGrid", "item.sword"), herb = Element(store, "playerGrid", "item.herb");
            Assert.Equal(("80", "8"), (Price(sword), Price(herb)));
            int herbs = Count("item.herb");

            // Buying the sword at 80 and selling a herb at 8 yields the shown tab -72, which is 8
            // - 80.
            ClickOn(sword);
            ClickOn(herb);
            Assert.Equal("-72", Shown(Peek<Text>(store, "tabText")));
            Press(KeyCode.Return, 1);
            Confirm();
            Assert.Null(Find<Stores.UI.StoreUI>());
            // The purchase confirms, the store UI closes, money becomes 128, one sword arrives and
            // one herb leaves.
            Assert.Equal((128f, 1, herbs - 1), (Currencies.Money, Count("item.sword"), Count("item.herb")));
            Assert.Equal(new[] { 0, 3, 0 }, GeneralStore.storeItems.Select(s => s.count));  // one bought sword lowers one stocked entry
        }

        [Fact]
        public void StoreTabStaysWithinTheMoneyAndDeselectingReversesIt()
        {
            Begin();
            // With money at 30, the sword's price of 80 cannot be covered, so clicking it leaves
            // CurrentTab at 0.
            Currencies.Money = 30;
            Stores.UI.StoreUI store = OpenStore();
            ClickOn(Element(store, "shopGrid", "item.sword"));
            Assert.Equal(0f, store.CurrentTab);
            GameObject herb = Element(store, "playerGrid", "item.herb");
            // Selling the herb counts as -8 on CurrentTab. The potion click then brings it to 26,
            // so that purchase added 34.
            ClickOn(herb);
            ClickOn(Element(store, "shopGrid", "item.potion"));
            Assert.Equal(26f, store.CurrentTab);
            // Element skips the selected potion, so this clicks a second copy. Adding it would
            // take the tab past the money, so the tab stays 26.
            ClickOn(Element(store, "shopGrid", "item.potion"));
            Assert.Equal(26f, store.CurrentTab);
            // Deselecting the sale would raise the tab to 34, over the 30 available, so the herb
            // stays sold and the tab stays 26.
            ClickOn(herb);
            Assert.Equal(26f, store.CurrentTab);
            Assert.Contains(ItemOf(herb), store.ItemsThePlayerIsSelling);
            // Deselecting the bought potion takes its 34 back off, leaving only the herb's -8 and
            // an empty buying list.
            ClickOn(Listed(Peek<GeneralInventoryGridUI>(store, "shopGrid"), "itemParent").First(e => store.ItemsThePlayerIsBuying.Contains(ItemOf(e))));
            Assert.Equal(-8f, store.CurrentTab);
            Assert.Empty(store.ItemsThePlayerIsBuying);
        }

        /// <summary>Rests a day at the inn (the scene reloads).</summary>
        void RestADay()
        {
            // Resting at the inn goes through the inn's menu button, and the three frames cover
            // the scene reload.
            Click(Town.Inn.transform.position);
            MenuButton("button.rest");
            Host.Frames(3);
        }

        [Fact]
        public void S13_StoreRestocksEveryDaysPerRestockDays()
        {
            Begin();
            // Only the first stored entry is set to 0; the assertions read stock summed per item
            // key.
            GeneralStore.storeItems[0].count = 0;
            RestADay();
            // One day of rest leaves the potion stock at 0, and the second rest brings it to 1
            // with swords at 2.
            Assert.Equal(0, Stock("item.potion"));
            RestADay();
            Assert.Equal((1, 2), (Stock("item.potion"), Stock("item.sword")));
        }

        [Fact]
        public void RestockKeepsTheRemainderDaysAndStopsAtTheCap()
        {
            Begin();
            // Two extra days are added straight to the clock's Hours field before resting.
            GameTime.GameTimeHandler.CurrentDateTime.Hours += 24 * 2;
            RestADay();
            // LastRestockedDay moves from 2 to 4 on the next rest, and each item gains one:
            // potions 4 to 5, swords 2 to 3.
            Assert.Equal((4, 2, 2), (Stock("item.potion"), Stock("item.sword"), GeneralStore.LastRestockedDay));
            RestADay();
            Assert.Equal((5, 3, 4), (Stock("item.potion"), Stock("item.sword"), GeneralStore.LastRestockedDay));
            // Twenty more days would add far more stock, yet both items stop at 5.
            GameTime.GameTimeHandler.CurrentDateTime.Hours += 24 * 20;
            RestADay();
            Assert.Equal((5, 5), (Stock("item.potion"), Stock("item.sword")));
        }

        /// <summary>Opens the shop's inherit UI and clicks the inventory potion.</summary>
        Stores.UI.StoreInheritUI InheritPotion()
        {
            // The inherit entry of the shop menu opens the inherit UI.
            Click(Town.Shop.transform.position);
            MenuButton("menu.inherit");
            Stores.UI.StoreInheritUI ui = Find<Stores.UI.StoreInheritUI>();
            // Single requires exactly one potion in the inventory grid, which holds both for the
            // starting potion and later for the given second one.
            GameObject potion = Listed(Peek<GeneralInventoryGridUI>(ui, "inventoryGrid"), "itemParent").Single();
            ClickOn(potion);
            return ui;
        }

        [Fact]
        public void S14_StoreInheritGivesAnInventoryItemToTheStoreReplacingOneWhenFull()
        {
            Begin();
            // The starting potion is kept so the test can check that this same object moves into
            // the store.
            Item potion = Inv.Single(i => i.NameKey == "item.potion");
            InheritPotion();
            Confirm();
            Assert.DoesNotContain(potion, Inv);
            // The inherited item becomes the last store entry rather than a copy of it.
            Assert.Same(potion, GeneralStore.storeItems.Last().item);
            Assert.Null(Find<Stores.UI.StoreInheritUI>());

            Item second = Give(Assets.Potion);
            // Adding a gel and a herb entry fills the store, so the next inherit offers a
            // replacement grid.
            GeneralStore.storeItems.Add(new Stores.Store.StoreItem { item = Assets.Gel, count = 1 });
            GeneralStore.storeItems.Add(new Stores.Store.StoreItem { item = Assets.Herb, count = 1 });
            Stores.UI.StoreInheritUI ui = InheritPotion();
            GeneralInventoryGridUI replace = Peek<GeneralInventoryGridUI>(ui, "replacementGrid");
            // The replacement grid lists every store entry in store order.
            Assert.Equal(GeneralStore.storeItems.Select(s => s.item), Listed(replace, "itemParent").Select(ItemOf));
            // Replacing the gel removes its entry and appends the new potion at the end, so the
            // herb shifts up into the gel's old place.
            ClickOn(Listed(replace, "itemParent").Single(e => ItemOf(e).NameKey == "item.gel"));
            Confirm();
            Assert.Equal(new[] { "item.potion", "item.sword", "item.potion", "item.herb", "item.potion" }, GeneralStore.storeItems.Select(s => s.item.NameKey));
            Assert.Same(second, GeneralStore.storeItems.Last().item);
        }

        [Fact]
        public void S15_GatheredItemsGetQualityAndTraitsByWorldLevelAndDifficulty()
        {
            Begin();
            // Clicking the gathering node opens its collection UI, which needs a frame before its
            // drops are listed.
            Click(Town.Node.transform.position);
            Host.Frame();
            List<Item> drops = Listed(Find<CollectionNodeUI>(), "ingredientElementParent").Select(ItemOf).ToList();
            Assert.NotEmpty(drops);
            // Every drop must have a quality between 15 and 30 inclusive.
            Assert.All(drops, d => Assert.InRange(d.Quality, 15, 30));
            // Each drop's traits must come only from Sturdy and Fresh, so a drop with no traits
            // also passes.
            Assert.All(drops, d => Assert.Subset(new HashSet<Trait> { Assets.Sturdy, Assets.Fresh }, new HashSet<Trait>(d.Traits)));
            // At least one drop must carry a trait, so a roll that gives every drop no traits
            // fails this test.
            Assert.Contains(drops, d => d.Traits.Count > 0);
        }

        [Fact]
        public void ChangeAssistantSwitchesToTheNextAssistantsAbilitiesAndCostsGateThem()
        {
            // The change ability is set up with assistantChangeValue 1, and a smith member holding
            // only the quality ability is added as the next assistant.
            GiveAssistant(Asset<Synthesis.Recipes.CraftingAbilities.ChangeAssistant>("ability.change", ("nameKey", "ability.change"), ("assistantChangeValue", 1)));
            Assets.PartyMembers.Add(Asset<AdventurePartyMember>("member.smith", ("unlocked", true), ("character", Assets.SlimeCharacter), ("faceIcon", Spr("face.smith")),
                ("abilities", L(new AdventurePartyMember.CraftingAbilityUnlock { ability = Assets.IncreaseQualityAbility }))));
            Begin();
            CraftingSynergyUI synergy = ChooseIngredients();
            // After the change, the ability UI shows the smith's face and lists only the quality
            // ability.
            UseAbility(synergy, "ability.change");
            var abilityUI = Peek<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityUI>(synergy, "abilityUI");
            Assert.Equal("face.smith", Peek<Image>(abilityUI, "assistantIcon").sprite.name);
            var quality = FindAll<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityElement>().Single();
            Assert.Equal("ability.quality", Term(Peek<Text>(quality, "nameField")));

            // Before any ingredient is stacked, clicking quality leaves it unselected and the
            // item's quality at 0.
            Peek<Button>(quality, "button").onClick.Invoke();
            Assert.False(Peek<Image>(quality, "selectedIcon").enabled);
            Assert.Equal(0, synergy.CurrentItem.Quality);
            // Once the stack is filled and a frame has passed, the quality element is looked up
            // again instead of reusing the earlier reference, and this time the click selects it.
            StackIngredients(synergy);
            Host.Frame();
            quality = FindAll<Synthesis.Recipes.CraftingAbilities.UI.CraftingAbilityElement>().Single();
            Peek<Button>(quality, "button").onClick.Invoke();
            Assert.True(Peek<Image>(quality, "selectedIcon").enabled);
        }
    }
}
