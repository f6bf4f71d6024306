/*
 * Builds the non-combat UI prefabs: item list elements, item detail panels, inventory grids,
 * overworld and store menus, save and load, dialog, the crafting chain, character status, level
 * select and the pause menu. Every builder writes into the shared Prefabs object, and many prefabs
 * are given earlier ones as fields, so build order matters. Item elements and the confirmation
 * popup come first, each crafting screen is built after the screen it holds as a prefab, and the
 * status and level select menus come before the pause menu that links them. Helpers such as
 * MakeItemDetail and MakeInventoryGrid build fresh children on each call, so every screen gets its
 * own copy.
 */
using System.Collections.Generic;
using AdventureParty.UI;
using Characters.UI;
using CombatSystem.UI;
using Dialog;
using GameTime.UI;
using Inventory.UI;
using LevelSelect.Difficulty.UI;
using LevelSelect.UI;
using Library.UI;
using Overworld.UI;
using Serialization.UI;
using Stores.UI;
using Synthesis.Affix.UI;
using Synthesis.Recipes;
using Synthesis.Recipes.CraftingAbilities;
using Synthesis.Recipes.CraftingAbilities.UI;
using Synthesis.Recipes.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The prefabs the game instantiates (all kept under <see cref="Builders.PrefabHolder"/>).</summary>
    public class Prefabs
    {
        /// <summary>
        /// Each field holds one prefab root under the prefab holder; builders fill them in stages
        /// (combat UI, units, UI, combat), so a field stays null until its stage has run.
        /// </summary>
        public GameObject ItemElement, StoreItemElement, ConfirmationPopup, MenuButton, InteractableMenu, CollectionNodeUI;
        public GameObject SaveFileElement, SaveLoadGameUI, StoreUI, StoreInheritUI, InventoryCanvas, DialogUI;
        public GameObject RecipeBook, IngredientSelectionUI, CraftingSynergyUI, TraitUI, FinalResultUI, ExtraIngredientSelectionUI;
        public GameObject AffixWeaponSelectUI, AffixIngredientSelectUI, StatusUI, CharacterStatusUI, EquipmentSelectUI;
        public GameObject PauseMenu, LevelSelectUI, DifficultySelectUI;
        public GameObject XPUI, LevelUpUI, CombatMenu, SkillMenu, SkillButton, CombatItemMenu, HighlightZone, TurnParticles;
        public GameObject FloatingText, UnitStatus, ExpandedUnitStatus, BuffIcon, CombatPrefab, CombatCanvas;
        /// <summary>
        /// PlayerUnit and EnemyUnit are set by MakeUnitPrefabs before the assets exist; Bush is set
        /// last, in MakeGame.
        /// </summary>
        public GameObject PlayerUnit, EnemyUnit, Bush;
    }

    public static partial class Builders
    {
        /// <summary>An inventory list element: InventoryItemElement on a button with a hover handler.</summary>
        public static GameObject MakeItemElement(string name, bool store)
        {
            // With no parent, Obj makes this a prefab root under the inactive holder.
            GameObject go = Obj(name);
            go.AddComponent<Image>();
            go.AddComponent<OnHoverGeneric>();
            Button button = go.AddComponent<Button>();
            // The Selected image starts disabled, so a new element shows as unselected.
            Image selected = MakeImage(go.transform, "Selected");
            selected.enabled = false;
            // nullSprite is a blank placeholder sprite named empty.
            Add<InventoryItemElement>(go, ("button", button), ("selectedIcon", selected), ("nullSprite", Spr("empty")));
            // Store elements also get a price text and a StoreInventoryElement; plain item
            // elements do not.
            if (store)
            {
                Add<PriceTextField>(go, ("priceField", MakeText(go.transform, "Price")));
                go.AddComponent<StoreInventoryElement>();
            }
            return go;
        }

        /// <summary>
        /// A named child holding a TraitUIElement with a Name text and a Button child; MakeButton
        /// gives that button its own Label text as well.
        /// </summary>
        static TraitUIElement MakeTraitElement(Transform parent, string name)
        {
            GameObject go = Obj(name, parent);
            Button button = MakeButton(go.transform, "Button");
            return Add<TraitUIElement>(go, ("nameField", MakeText(go.transform, "Name")), ("button", button));
        }

        /// <summary>The item inspector used by most item UIs: name, icon, quality, colours, trait, material and equipment pages.</summary>
        public static ItemDetailUI MakeItemDetail(Transform parent, GameAssets a)
        {
            // Each call builds a whole new detail panel under parent, so every screen that holds
            // one has its own.
            GameObject go = Obj("ItemDetail", parent);
            GameObject traits = Obj("TraitsPage", go.transform);
            GameObject materials = Obj("MaterialPage", go.transform);
            // With no parent, the material icon becomes a separate prefab root under the holder,
            // used as MaterialPage's icon prefab rather than shown inside the panel.
            GameObject icon = Obj("MaterialIcon");
            Add<MaterialIconElement>(icon, ("icon", MakeImage(icon.transform)), ("nameField", MakeText(icon.transform)));
            // The material page lists four categories in the order plant, mineral, consumable,
            // equipment, and is its own content parent.
            Add<MaterialPage>(materials, ("iconPrefab", icon), ("contentParent", materials.transform),
                ("categories", L(a.ReqPlant, a.ReqMineral, a.ReqConsumable, a.ReqEquipment)));
            GameObject equipment = Obj("EquipmentPage", go.transform);
            Add<EquipmentDetailPage>(equipment, ("attackField", MakeText(equipment.transform, "Atk")), ("defenseField", MakeText(equipment.transform, "Def")),
                ("speedField", MakeText(equipment.transform, "Spd")), ("healthField", MakeText(equipment.transform, "Hp")), ("manaField", MakeText(equipment.transform, "Mp")));
            // All three pages start hidden; the trait elements added to the traits page afterwards
            // are inactive along with it.
            traits.SetActive(false);
            materials.SetActive(false);
            equipment.SetActive(false);
            var inherents = new List<TraitUIElement>();
            var traitFields = new List<TraitUIElement>();
            // Four inherent fields and three trait fields, all on the traits page.
            for (int i = 0; i < 4; i++) inherents.Add(MakeTraitElement(traits.transform, "Inherent" + i));
            for (int i = 0; i < 3; i++) traitFields.Add(MakeTraitElement(traits.transform, "Trait" + i));
            // The four colour icons are bare child objects with no component of their own; the
            // detail UI receives their GameObjects.
            return Add<ItemDetailUI>(go, ("nameField", MakeText(go.transform, "Name")), ("icon", MakeImage(go.transform, "Icon")),
                ("qualityField", MakeText(go.transform, "Quality")), ("craftingValueField", MakeText(go.transform, "Value")),
                ("redIcon", Obj("Red", go.transform)), ("blueIcon", Obj("Blue", go.transform)), ("yellowIcon", Obj("Yellow", go.transform)), ("purpleIcon", Obj("Purple", go.transform)),
                ("traitsPage", traits.transform), ("inherentFields", inherents), ("traitFields", traitFields), ("materialPage", materials.transform),
                ("equipmentPage", equipment.transform), ("pageNumberField", MakeText(go.transform, "Page")));
        }

        /// <summary>
        /// Each grid gets its own search bar, Items parent and item detail panel; element is the
        /// list element prefab, plain or store.
        /// </summary>
        public static GeneralInventoryGridUI MakeInventoryGrid(Transform parent, string name, GameObject element, GameAssets a)
        {
            GameObject go = Obj(name, parent);
            return Add<GeneralInventoryGridUI>(go, ("searchBar", MakeSearchBar(go.transform)), ("itemElement", element),
                ("itemParent", Obj("Items", go.transform).transform), ("detailUI", MakeItemDetail(go.transform, a)));
        }

        /// <summary>
        /// Marker has no parent, so it is a separate prefab root, shared by both inherent elements
        /// as their markerPrefab.
        /// </summary>
        static SynthesisItemPreviewUI MakeSynthesisPreview(Transform parent)
        {
            GameObject go = Obj("SynthesisPreview", parent);
            GameObject marker = Obj("Marker");
            marker.AddComponent<RectTransform>();
            marker.AddComponent<Image>();
            var elements = new List<SynthesisItemInherentElement>();
            // Two inherent rows, each given the same four bar colours in order: red, blue, yellow,
            // and purple as (0.5, 0, 0.5).
            for (int i = 0; i < 2; i++)
            {
                GameObject e = Obj("Inherent" + i, go.transform);
                elements.Add(Add<SynthesisItemInherentElement>(e, ("BarColors", L(Color.red, Color.blue, Color.yellow, new Color(0.5f, 0, 0.5f, 1))),
                    ("bar", MakeImage(e.transform, "Bar")), ("currentValueField", MakeText(e.transform, "Current")), ("nextValueField", MakeText(e.transform, "Next")),
                    ("currentTraitField", MakeText(e.transform, "Trait")), ("markerPrefab", marker)));
            }
            return Add<SynthesisItemPreviewUI>(go, ("qualityField", MakeText(go.transform, "Quality")), ("redAmountField", MakeText(go.transform, "Red")),
                ("blueAmountField", MakeText(go.transform, "Blue")), ("yellowAmountField", MakeText(go.transform, "Yellow")),
                ("purpleAmountField", MakeText(go.transform, "Purple")), ("itemInherentElements", elements));
        }

        /// <summary>
        /// A named child whose CharacterIcon holds a button and a Face image.
        /// </summary>
        static CharacterIcon MakeCharacterIcon(Transform parent, string name)
        {
            GameObject go = Obj(name, parent);
            return Add<CharacterIcon>(go, ("button", MakeButton(go.transform)), ("icon", MakeImage(go.transform, "Face")));
        }

        /// <summary>Every UI prefab the overworld, crafting and store jobs instantiate.</summary>
        public static void MakeUIPrefabs(Prefabs p, GameAssets a)
        {
            // Built first because the grids, menus and popups below take these as fields.
            p.ItemElement = MakeItemElement("ItemElement", false);
            p.StoreItemElement = MakeItemElement("StoreItemElement", true);
            p.ConfirmationPopup = MakeConfirmationPopup().gameObject;

            // Overworld menus
            p.MenuButton = Obj("MenuButton");
            Button menuButton = MakeButton(p.MenuButton.transform);
            // text is the Localize on the button's first child, the Label that MakeButton creates.
            // MenuButton in Builders.Core finds buttons by that Localize's Term, so the Label must
            // stay child 0.
            Add<OverworldInteractableMenuButton>(p.MenuButton, ("button", menuButton), ("text", menuButton.transform.GetChild(0).GetComponent<I2.Loc.Localize>()));
            // The interactable menu is given MenuButton as its button prefab and a Buttons child
            // as the parent.
            p.InteractableMenu = MakeMenu("InteractableMenu");
            Add<OverworldInteractableMenu>(p.InteractableMenu, ("buttonPrefab", p.MenuButton), ("buttonParent", Obj("Buttons", p.InteractableMenu.transform).transform));
            // Passing true sets EscapeToBack's hide field; the other menus built here leave it
            // false.
            p.CollectionNodeUI = MakeMenu("CollectionNodeUI", null, true);
            Add<CollectionNodeUI>(p.CollectionNodeUI, ("ingredientElementParent", Obj("Items", p.CollectionNodeUI.transform).transform),
                ("ingredientListElementPrefab", p.ItemElement), ("detailUI", MakeItemDetail(p.CollectionNodeUI.transform, a)),
                ("claimAllButton", MakeButton(p.CollectionNodeUI.transform, "ClaimAll")));

            // Save and load
            p.SaveFileElement = Obj("SaveFileElement");
            // MakeSaveFileElement runs twice: on the file-entry prefab root, and on the NewSave
            // child, whose component becomes newSaveElement.
            MakeSaveFileElement(p.SaveFileElement);
            p.SaveLoadGameUI = Obj("SaveLoadGameUI");
            GameObject newSave = Obj("NewSave", p.SaveLoadGameUI.transform);
            Add<SaveLoadGameUI>(p.SaveLoadGameUI, ("saveLoadTextField", MakeText(p.SaveLoadGameUI.transform, "Title")), ("newSaveElement", MakeSaveFileElement(newSave)),
                ("saveElementPrefab", p.SaveFileElement), ("contentParent", Obj("Files", p.SaveLoadGameUI.transform).transform));

            // Stores and inventory
            p.StoreUI = Obj("StoreUI");
            // Both store grids use the store item element, so both sides carry price fields; the
            // tab sprites are blank placeholders.
            Add<StoreUI>(p.StoreUI, ("shopGrid", MakeInventoryGrid(p.StoreUI.transform, "ShopGrid", p.StoreItemElement, a)),
                ("playerGrid", MakeInventoryGrid(p.StoreUI.transform, "PlayerGrid", p.StoreItemElement, a)), ("confirmationPrefab", p.ConfirmationPopup),
                ("tabText", MakeText(p.StoreUI.transform, "Tab")), ("tabIcon", MakeImage(p.StoreUI.transform, "TabIcon")),
                ("positiveTab", Spr("tab.positive")), ("negativeTab", Spr("tab.negative")));
            p.StoreInheritUI = MakeMenu("StoreInheritUI");
            // StoreInheritUI and InventoryCanvas use the plain item element and share the one
            // confirmation popup prefab.
            Add<StoreInheritUI>(p.StoreInheritUI, ("inventoryGrid", MakeInventoryGrid(p.StoreInheritUI.transform, "InventoryGrid", p.ItemElement, a)),
                ("confirmPrefab", p.ConfirmationPopup), ("replacementGrid", MakeInventoryGrid(p.StoreInheritUI.transform, "ReplacementGrid", p.ItemElement, a)));
            p.InventoryCanvas = MakeMenu("InventoryCanvas");
            Add<InventoryCanvas>(p.InventoryCanvas, ("grid", MakeInventoryGrid(p.InventoryCanvas.transform, "Grid", p.ItemElement, a)), ("confirmPrefab", p.ConfirmationPopup));

            // Dialog
            p.DialogUI = Obj("DialogUI");
            GameObject nameParent = Obj("NamePanel", p.DialogUI.transform);
            var portraits = new List<Image>();
            // Four portrait images, Portrait0 to Portrait3, in list order.
            for (int i = 0; i < 4; i++) portraits.Add(MakeImage(p.DialogUI.transform, "Portrait" + i));
            // charactersPerSecond is 200; the name text is a child of NamePanel, which is passed
            // as nameParent.
            Add<DialogUI>(p.DialogUI, ("charactersPerSecond", 200f), ("nameParent", nameParent.transform), ("nameField", MakeText(nameParent.transform, "Name")),
                ("dialogField", MakeText(p.DialogUI.transform, "Dialog")), ("characterPortraits", portraits),
                ("nextButton", MakeButton(p.DialogUI.transform, "Next")), ("backGroundImage", MakeImage(p.DialogUI.transform, "Background")));

            // Crafting prefabs are built before status ones; neither group reads fields the other
            // sets.
            MakeCraftingPrefabs(p, a);
            MakeStatusPrefabs(p, a);
        }

        /// <summary>
        /// Adds a Button child (with its own Label) plus Name and Time texts on go, and returns the
        /// SaveFileElement.
        /// </summary>
        static SaveFileElement MakeSaveFileElement(GameObject go)
        {
            MakeButton(go.transform);
            return Add<SaveFileElement>(go, ("nameField", MakeText(go.transform, "Name")), ("timeField", MakeText(go.transform, "Time")));
        }

        static void MakeCraftingPrefabs(Prefabs p, GameAssets a)
        {
            // Final result and trait choice
            p.FinalResultUI = Obj("FinalResultUI");
            // FinalResultUI is built first because TraitUI takes it as completedItemUIPrefab.
            Add<FinalResultUI>(p.FinalResultUI, ("detailUI", MakeItemDetail(p.FinalResultUI.transform, a)));
            // The trait element is its own prefab root, given to TraitUI as traitElementPrefab
            // along with a Traits parent.
            GameObject traitElement = Obj("TraitElement");
            Button traitButton = MakeButton(traitElement.transform);
            Add<TraitUIElement>(traitElement, ("nameField", MakeText(traitElement.transform, "Name")), ("button", traitButton));
            p.TraitUI = Obj("TraitUI");
            Add<TraitUI>(p.TraitUI, ("traitDescriptionField", MakeText(p.TraitUI.transform, "Description")), ("traitElementParent", Obj("Traits", p.TraitUI.transform).transform),
                ("traitElementPrefab", traitElement), ("detailUI", MakeItemDetail(p.TraitUI.transform, a)), ("completedItemUIPrefab", p.FinalResultUI));

            // Synergy stack, assistant and abilities
            GameObject synergyElement = Obj("SynergyIngredient");
            // The synergy ingredient prefab gets a Button child, and its Selected indicator child
            // starts inactive.
            MakeButton(synergyElement.transform);
            GameObject indicator = Obj("Selected", synergyElement.transform);
            indicator.SetActive(false);
            // The three trait name texts, Trait0 to Trait2, are passed as one list.
            Add<IngredientElementForSynergy>(synergyElement, ("itemCostField", MakeText(synergyElement.transform, "Cost")),
                ("traitNameFields", L(MakeText(synergyElement.transform, "Trait0"), MakeText(synergyElement.transform, "Trait1"), MakeText(synergyElement.transform, "Trait2"))),
                ("itemIcon", MakeImage(synergyElement.transform, "Icon")), ("selectionIndicator", indicator));
            // Ability elements start with their Selected image disabled.
            GameObject abilityElement = Obj("AbilityElement");
            Image abilitySelected = MakeImage(abilityElement.transform, "Selected");
            abilitySelected.enabled = false;
            Add<CraftingAbilityElement>(abilityElement, ("nameField", MakeText(abilityElement.transform, "Name")), ("descriptionField", MakeText(abilityElement.transform, "Description")),
                ("costField", MakeText(abilityElement.transform, "Cost")), ("button", MakeButton(abilityElement.transform)), ("selectedIcon", abilitySelected));
            p.CraftingSynergyUI = Obj("CraftingSynergyUI");
            Transform s = p.CraftingSynergyUI.transform;
            GameObject abilityPanel = Obj("Abilities", s);
            GameObject assistantPanel = Obj("AssistantPanel", abilityPanel.transform);
            // The assistant panel, inside the ability panel, starts inactive; its Assistant image
            // is still given to CraftingAbilityUI.
            assistantPanel.SetActive(false);
            CraftingAbilityUI abilityUI = Add<CraftingAbilityUI>(abilityPanel, ("craftingAbilityElement", abilityElement),
                ("craftingAbilityParent", Obj("List", abilityPanel.transform).transform), ("assistantIcon", MakeImage(assistantPanel.transform, "Assistant")));
            GameObject gridPanel = Obj("AssistantSelect", s);
            GameObject grid = Obj("Grid", gridPanel.transform);
            // The assistant grid holds three character icons.
            CharacterGridSelect gridSelect = Add<CharacterGridSelect>(grid, ("characterIcons", L(MakeCharacterIcon(grid.transform, "Icon0"), MakeCharacterIcon(grid.transform, "Icon1"), MakeCharacterIcon(grid.transform, "Icon2"))));
            // Needs p.TraitUI, built above, as traitUIPrefab; the ability UI and grid select are
            // components inside this prefab, not separate prefabs.
            Add<CraftingSynergyUI>(p.CraftingSynergyUI, ("ingredientElementParent", Obj("Ingredients", s).transform), ("ingredientElementPrefab", synergyElement),
                ("itemCostField", MakeText(s, "ItemCost")), ("previewUI", MakeSynthesisPreview(s)), ("abilityUI", abilityUI),
                ("traitUIPrefab", p.TraitUI), ("gridSelect", gridSelect));

            // Ingredient choice
            p.IngredientSelectionUI = Obj("IngredientSelectionUI");
            // IngredientSelectionUI takes CraftingSynergyUI as a field, so it is built after it.
            Transform t = p.IngredientSelectionUI.transform;
            var toggles = new List<IngredientRequirementToggle>();
            // Three requirement tabs, and only tab 0's toggle starts on (i == 0). Each Toggle sits
            // on a Toggle child, not on the tab that holds the IngredientRequirementToggle.
            for (int i = 0; i < 3; i++)
            {
                GameObject tab = Obj("Tab" + i, t);
                MakeToggle(tab.transform, "Toggle", i == 0);
                toggles.Add(Add<IngredientRequirementToggle>(tab, ("requirementImage", MakeImage(tab.transform, "Icon")), ("requirementText", MakeText(tab.transform, "Count"))));
            }
            Add<IngredientSelectionUI>(p.IngredientSelectionUI, ("toggles", toggles), ("targetItemPreview", MakeSynthesisPreview(t)),
                ("ingredientDetail", MakeItemDetail(t, a)), ("ingredientElementParent", Obj("Ingredients", t).transform),
                ("ingredientListElementPrefab", p.ItemElement), ("craftingSynergyUI", p.CraftingSynergyUI), ("searchBar", MakeSearchBar(t)));

            // Recipe book: category toggles, recipe list and viewer; ingredient choice opens under its first child
            GameObject recipeElement = Obj("RecipeElement");
            // The recipe element prefab is itself the button, with an image and hover handler,
            // plus three status icons and name and quantity texts.
            recipeElement.AddComponent<Image>();
            recipeElement.AddComponent<OnHoverGeneric>();
            recipeElement.AddComponent<Button>();
            Add<RecipeSelectElementUI>(recipeElement, ("CraftableIcon", MakeImage(recipeElement.transform, "Craftable")), ("CannotCraftIcon", MakeImage(recipeElement.transform, "CannotCraft")),
                ("OneStepRemovedCraftable", MakeImage(recipeElement.transform, "OneStep")), ("NameField", MakeText(recipeElement.transform, "Name")),
                ("QuantityField", MakeText(recipeElement.transform, "Quantity")));
            p.RecipeBook = MakeMenu("RecipeBook");
            Transform r = p.RecipeBook.transform;
            // Panel is created before any other child, so it is the RecipeBook's child 0.
            Obj("Panel", r);
            GameObject viewer = Obj("Viewer", r);
            var requirementUIs = new List<IngredientRequirementUI>();
            // Three ingredient requirement rows inside the viewer.
            for (int i = 0; i < 3; i++)
            {
                GameObject e = Obj("Requirement" + i, viewer.transform);
                requirementUIs.Add(Add<IngredientRequirementUI>(e, ("ingredientIcon", MakeImage(e.transform, "Icon")), ("ingredientNameField", MakeText(e.transform, "Name")),
                    ("quantityField", MakeText(e.transform, "Quantity")), ("notEnoughIngredientIcon", MakeImage(e.transform, "NotEnough"))));
            }
            // The viewer's default target sprite is a blank placeholder named unknown.
            RecipeViewer recipeViewer = Add<RecipeViewer>(viewer, ("defaultTargetSprite", Spr("unknown")), ("quantityField", MakeText(viewer.transform, "Quantity")),
                ("itemDetailUI", MakeItemDetail(viewer.transform, a)), ("ingredientRequirements", requirementUIs));
            // Consumables starts on and is the default menu, while Equipment starts off; each
            // startsOn value matches its toggle's isOn.
            Toggle consumables = MakeToggle(r, "Consumables", true);
            Add<RecipeCategoryToggle>(consumables.gameObject, ("category", a.ReqConsumable), ("startsOn", true));
            Toggle equipment = MakeToggle(r, "Equipment", false);
            Add<RecipeCategoryToggle>(equipment.gameObject, ("category", a.ReqEquipment), ("startsOn", false));
            // RecipeSelectUI needs IngredientSelectionUI built first; its recipe list is
            // a.Recipes.
            Add<RecipeSelectUI>(p.RecipeBook, ("recipes", a.Recipes), ("elementPrefab", recipeElement), ("listParent", Obj("Recipes", r).transform),
                ("defaultMenu", consumables), ("IngredientSelectUI", p.IngredientSelectionUI), ("viewer", recipeViewer));

            // Extra ingredient (inherit a trait) and affix
            p.ExtraIngredientSelectionUI = MakeMenu("ExtraIngredientSelectionUI");
            Transform x = p.ExtraIngredientSelectionUI.transform;
            GameObject search = Obj("Search", x);
            // The search bar here is a bare InputField on a Search child, not a SearchBar
            // component as in the grids.
            Add<ExtraIngredientSelectionUI>(p.ExtraIngredientSelectionUI, ("ingredientElementParent", Obj("Items", x).transform), ("ingredientListElementPrefab", p.ItemElement),
                ("searchBar", search.AddComponent<InputField>()), ("detailUI", MakeItemDetail(x, a)));
            p.AffixIngredientSelectUI = Obj("AffixIngredientSelectUI");
            // The affix requirement is a RecipeRequirement asset made on the spot with
            // HasAffixTrait set, not one taken from GameAssets.
            Add<AffixIngredientSelectUI>(p.AffixIngredientSelectUI, ("hasAffixTraitRequirement", Asset<RecipeRequirement>("req.affix", ("descriptionKey", "req.affix"), ("HasAffixTrait", true))),
                ("grid", MakeInventoryGrid(p.AffixIngredientSelectUI.transform, "Grid", p.ItemElement, a)));
            p.AffixWeaponSelectUI = MakeMenu("AffixWeaponSelectUI");
            // Built after AffixIngredientSelectUI because it holds that as
            // affixIngredientSelectPrefab; a.ReqEquipment is its affixable weapon requirement.
            Add<AffixWeaponSelectUI>(p.AffixWeaponSelectUI, ("affixableWeaponRequirement", a.ReqEquipment), ("grid", MakeInventoryGrid(p.AffixWeaponSelectUI.transform, "Grid", p.ItemElement, a)),
                ("detailUI", MakeItemDetail(p.AffixWeaponSelectUI.transform, a)), ("affixIngredientSelectPrefab", p.AffixIngredientSelectUI));
        }

        static void MakeStatusPrefabs(Prefabs p, GameAssets a)
        {
            // Equipment choice, character status, party status
            GameObject unequip = MakeImage(null, "Unequip").gameObject;
            // The unequip image was made with no parent, so it is its own prefab root under the
            // holder.
            p.EquipmentSelectUI = MakeMenu("EquipmentSelectUI");
            Add<EquipmentSelectUI>(p.EquipmentSelectUI, ("searchBar", MakeSearchBar(p.EquipmentSelectUI.transform)), ("itemElement", p.ItemElement),
                ("itemParent", Obj("Items", p.EquipmentSelectUI.transform).transform), ("detailUI", MakeItemDetail(p.EquipmentSelectUI.transform, a)), ("unequipImage", unequip));
            p.CharacterStatusUI = MakeMenu("CharacterStatusUI");
            Transform c = p.CharacterStatusUI.transform;
            GameObject statsPage = Obj("StatsPage", c);
            GameObject passivesPage = Obj("PassivesPage", c);
            // The passives page starts hidden while the stats page stays active, matching the
            // pages list order of stats, then passives.
            passivesPage.SetActive(false);
            var skillElements = new List<StatusSkillElement>();
            // Seven skill rows, each with a hover handler and a Description child that holds its
            // text.
            for (int i = 0; i < 7; i++)
            {
                GameObject e = Obj("Skill" + i, passivesPage.transform);
                e.AddComponent<OnHoverGeneric>();
                GameObject description = Obj("Description", e.transform);
                skillElements.Add(Add<StatusSkillElement>(e, ("nameField", MakeText(e.transform, "Name")), ("icon", MakeImage(e.transform, "Icon")),
                    ("manaField", MakeText(e.transform, "Mana")), ("descriptionParent", description.transform), ("descriptionField", MakeText(description.transform, "Text"))));
            }
            var slots = new List<EquipmentSlotElement>();
            // Two equipment slots on the stats page.
            for (int i = 0; i < 2; i++)
            {
                GameObject e = Obj("Slot" + i, statsPage.transform);
                slots.Add(Add<EquipmentSlotElement>(e, ("icon", MakeImage(e.transform, "Icon")), ("nameField", MakeText(e.transform, "Name")), ("button", MakeButton(e.transform))));
            }
            // equipmentSelectParent is the status UI's own root; EquipmentSelectUI must exist
            // first because it is the prefab used there.
            Add<CharacterStatusUI>(p.CharacterStatusUI, ("passivesPage", Add<PassivesPage>(passivesPage, ("elements", skillElements))),
                ("nameField", MakeText(c, "Name")), ("attackText", MakeText(c, "Atk")), ("defenseText", MakeText(c, "Def")), ("speedText", MakeText(c, "Spd")),
                ("healthText", MakeText(c, "Hp")), ("manaText", MakeText(c, "Mp")), ("pages", L(statsPage.transform, passivesPage.transform)), ("slots", slots),
                ("equipmentSelectParent", c), ("equipmentSelectUIPrefab", p.EquipmentSelectUI), ("pageField", MakeText(c, "Page")),
                ("friendshipLevelIcons", L(MakeImage(c, "Friend0"), MakeImage(c, "Friend1"), MakeImage(c, "Friend2"))));
            p.StatusUI = MakeMenu("StatusUI");
            var icons = new List<CharacterIcon>();
            // The icon count is PlayerParty.PARTYSIZE plus the number of party members in the
            // assets; a size of 3 with 2 members would give 5 icons.
            for (int i = 0; i < AdventureParty.PlayerParty.PARTYSIZE + a.PartyMembers.Count; i++) icons.Add(MakeCharacterIcon(p.StatusUI.transform, "Icon" + i));
            Add<StatusUI>(p.StatusUI, ("characterStatusUIPrefab", p.CharacterStatusUI), ("characterIcons", icons));

            // Level select and difficulty, pause menu
            p.DifficultySelectUI = MakeMenu("DifficultySelectUI");
            Transform d = p.DifficultySelectUI.transform;
            var stars = new List<Image>();
            // Each star is the image of a Star button child.
            for (int i = 0; i < 3; i++) stars.Add(MakeButton(d, "Star" + i).image);
            Add<StarDifficultyUI>(Obj("Stars", d), ("starImages", stars));
            // The single level portrait is an object named levelSelect.forest, the same string as
            // the Forest button's levelId.
            Add<DifficultySelectUI>(p.DifficultySelectUI, ("levelNameField", MakeText(d, "LevelName")), ("levelPortraits", L(Obj("levelSelect.forest", d))),
                ("beginLevelButton", MakeButton(d, "Begin")), ("quantityField", MakeText(d, "Quantity")), ("qualityField", MakeText(d, "Quality")));
            p.LevelSelectUI = MakeMenu("LevelSelectUI");
            // Holds DifficultySelectUI as its prefab, so that is built first.
            Add<LevelSelectUI>(p.LevelSelectUI, ("difficultySelectPrefab", p.DifficultySelectUI));
            GameObject level = MakeButton(p.LevelSelectUI.transform, "Forest").gameObject;
            // Forest sets minimumWorldLevel 0; the Town button sets noDifficulty instead and sets
            // no minimum.
            Add<LevelSelectButton>(level, ("levelId", "levelSelect.forest"), ("minimumWorldLevel", 0));
            GameObject town = MakeButton(p.LevelSelectUI.transform, "Town").gameObject;
            Add<LevelSelectButton>(town, ("levelId", "levelSelect.townLevel"), ("noDifficulty", true));
            p.PauseMenu = MakeMenu("PauseMenu");
            Transform m = p.PauseMenu.transform;
            // partyUIPrefab and statusUIPrefab both get p.StatusUI, and the map prefab is the
            // level select UI; every linked prefab is built earlier, in this method or in
            // MakeUIPrefabs.
            Add<PauseMenu>(p.PauseMenu, ("inventoryButton", MakeButton(m, "Inventory")), ("partyButton", MakeButton(m, "Party")), ("statusButton", MakeButton(m, "Status")),
                ("questsButton", MakeButton(m, "Quests")), ("mapButton", MakeButton(m, "Map")), ("inventoryCanvasPrefab", p.InventoryCanvas),
                ("partyUIPrefab", p.StatusUI), ("statusUIPrefab", p.StatusUI), ("mapUIPrefab", p.LevelSelectUI));
        }
    }
}
