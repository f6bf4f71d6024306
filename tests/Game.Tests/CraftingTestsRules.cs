/*
 * Tests the rules under crafting, inventory and stores by driving game objects directly. Synthesis
 * stacks are built from cloned asset items, recalculated and checked against worked colour, cost
 * and quality totals. Trait combining, save and load round trips, equipment slot rules, recipe
 * unlocks and drop tables are each checked in their own tests. Town tests first start a game
 * through Begin. Drop tests set static difficulty state through Difficulty, then sample results 40
 * times through Roll, so their assertions are about ranges and membership rather than exact
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using AdventureParty;
using Inventory;
using Inventory.DropTables;
using LevelSelect.Difficulty;
using Serialization;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Recipes.CraftingAbilities;
using Synthesis.Traits;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static Example.Builders;

namespace Game.Tests
{
    /// <summary>The rules under the crafting, inventory and store jobs: synthesis, traits, saving, slots, unlocks and drops.</summary>
    public class CraftingTestsRules : GameTest
    {
        /// <summary>
        /// Instantiates a copy of the asset and sets each named field on the copy through Set, so
        /// tests can change quality, traits or colour without touching the asset itself.
        /// </summary>
        static T Clone<T>(T asset, params (string field, object value)[] fields) where T : Item
        {
            T item = Object.Instantiate(asset);
            foreach (var (field, value) in fields)
            {
                Set(item, field, value);
            }
            return item;
        }

        /// <summary>A potion synthesis with the given ingredients, all on the stack.</summary>
        SynthesisItem Synthesis(int maxCost, params Item[] ingredients)
        {
            SynthesisItem s = new SynthesisItem { Recipe = Assets.PotionRecipe, MaxCost = maxCost };
            s.Ingredients.AddRange(ingredients);
            s.IngredientsAsStack();
            // Calculate runs after the stack is filled, so the returned synthesis already has its
            // colour amounts, cost and quality totals.
            s.Calculate();
            return s;
        }

        [Fact]
        public void SynthesisStackCountsItemsWithinTheCostBudgetAndAveragesQuality()
        {
            Item herb = Clone(Assets.Herb, ("quality", 30)), gel = Clone(Assets.Gel), ore = Clone(Assets.Ore);
            // A budget of 6 is too small for these three items, so CostRemaining is expected to go
            // negative, at -3, rather than stopping at zero.
            SynthesisItem s = Synthesis(6, herb, gel, ore);
            Assert.Equal((-3, 20, 0, 8, 0), (s.CostRemaining, s.RedAmount, s.BlueAmount, s.YellowAmount, s.PurpleAmount));
            // The expected quality uses integer division: 40 / 3 is 13.
            Assert.Equal(40 / 3, s.Quality);

            // Raising the budget to 20 and passing a second ore to Calculate shifts the remaining
            // cost from -3 to 7, the blue amount to 30 and the quality to 25.
            s.MaxCost = 20;
            s.Calculate(Clone(Assets.Ore, ("quality", 50)));
            Assert.Equal((7, 30, 25), (s.CostRemaining, s.BlueAmount, s.Quality));
            // After the gel is removed, its 8 yellow is gone and the remaining cost rises to 17.
            s.RemoveStackItem(gel);
            Assert.Equal((17, 12, 0, 10), (s.CostRemaining, s.RedAmount, s.YellowAmount, s.Quality));
            Assert.False(s.ContainsStackItem(ore));
        }

        [Theory]
        [InlineData(5, 0, new string[0])]
        [InlineData(10, 0, new[] { "trait.sturdy" })]
        [InlineData(29, 45, new[] { "trait.sturdy", "trait.potent" })]
        [InlineData(30, 39, new string[0])]
        public void InherentTraitsComeFromTheHighestThresholdReached(int red, int blue, string[] expected)
        {
            // Red has thresholds 10 and 30, with Sturdy at 10 and a null trait at 30. Blue has a
            // single threshold of 40, with Potent.
            Recipe recipe = Asset<Recipe>("recipe", ("resultingItem", Assets.Potion), ("inherentTraits", L(
                Inherent(Item.CraftingType.Red, L(10, 30), L<Trait>(Assets.Sturdy, null)), Inherent(Item.CraftingType.Blue, L(40), L<Trait>(Assets.Potent)))));
            // Traced cases: red 5 gives nothing, and red 10 gives Sturdy. Red 29 with blue 45
            // gives Sturdy and Potent. Red 30 reaches the null entry and blue 39 is under 40, so
            // neither colour gives a trait. Only the highest threshold reached counts.
            SynthesisItem s = new SynthesisItem { Recipe = recipe, RedAmount = red, BlueAmount = blue, IngredientQuality = 150 };
            Item made = s.MakeAResultItem(null);
            Assert.Equal(expected, made.InherentTraits.Select(t => t.NameKey));
            // The expected quality is the Item.MAXQUALITY constant for an ingredient quality of
            // 150.
            Assert.Equal(Item.MAXQUALITY, made.Quality);
        }

        /// <summary>Each crafting ability on the stack (after a herb: red 12, an ore: blue 15 and a purple gel: 8) and what it changes.</summary>
        [Theory]
        [InlineData("AddOtherColor", "redBoost", 5, "red", 17)]
        [InlineData("AdditionalQuantity", "bonusQuanity", 2, "bonus", 2)]
        [InlineData("ConvertPurpleToOthers", "purpleCost", 3, "purple,red,blue,yellow", 5, 15, 18, 3)]
        [InlineData("CostReduction", "amount", 3, "itemCost", 2)]
        [InlineData("ExtraCostAvailable", "extraCost", 10, "costRemaining", 21)]
        [InlineData("IncreaseCraftingValue", "flatCraftingValue", 5, "craftingValue", 25)]
        public void EachCraftingAbilityChangesTheSynthesis(string type, string field, int value, string observed, params int[] expected)
        {
            // Looks up the ability class by name in the CraftingAbility assembly. Each InlineData
            // type string must therefore name a class in Synthesis.Recipes.CraftingAbilities, or
            // GetType returns null.
            CraftingAbility ability = (CraftingAbility)ScriptableObject.CreateInstance(typeof(CraftingAbility).Assembly.GetType("Synthesis.Recipes.CraftingAbilities." + type));
            Set(ability, field, value);
            // IncreaseCraftingValue is the only case that needs a second field. The theory passes
            // just one, so the multiplier is set here.
            if (type == "IncreaseCraftingValue")
            {
                Set(ability, "multiplierCraftingValue", 3f);
            }
            // The gel is given the purple type so that ConvertPurpleToOthers has purple to spend.
            // The base totals are red 12, blue 15, purple 8 and cost remaining 11.
            SynthesisItem s = Synthesis(20, Clone(Assets.Herb), Clone(Assets.Ore), Clone(Assets.Gel, ("craftingTypes", Item.CraftingType.Purple)));
            Assert.True(ability.CheckCraftingAbility(s, null));
            s.AddOrRemoveItem(ability);
            Item made = s.MakeAResultItem(null);
            var values = new Dictionary<string, int>
            {
                ["red"] = s.RedAmount, ["blue"] = s.BlueAmount, ["yellow"] = s.YellowAmount, ["purple"] = s.PurpleAmount, ["bonus"] = s.BonusItems,
                ["itemCost"] = made.ItemCost, ["costRemaining"] = s.CostRemaining, ["craftingValue"] = made.CraftingValue, ["quality"] = made.Quality,
            };
            // Splits the observed keys on commas and compares their values in order with the
            // expected numbers. For example, a purple cost of 3 takes purple from 8 to 5 and adds
            // 3 to each other colour: red 12 to 15, blue 15 to 18 and yellow 0 to 3.
            Assert.Equal(expected, observed.Split(',').Select(k => values[k]));
            // Adding the same ability a second time toggles it off. Red, bonus items and remaining
            // cost must go back to their base values.
            s.AddOrRemoveItem(ability);
            Assert.Equal((12, 0, 11), (s.RedAmount, s.BonusItems, s.CostRemaining));
        }

        [Fact]
        public void AbilitiesNeedTheirColourCost()
        {
            // A single herb gives red 12 and no blue, so these costs are tested against those
            // totals.
            SynthesisItem s = Synthesis(20, Clone(Assets.Herb));
            // These lines change shared ability assets rather than clones.
            Assets.AdditionalQuantityAbility.BlueCost = 10;
            Assert.False(Assets.AdditionalQuantityAbility.CheckCraftingAbility(s, null));
            // A red cost equal to the red amount passes, while one more than it fails.
            Assets.IncreaseQualityAbility.RedCost = 12;
            Assert.True(Assets.IncreaseQualityAbility.CheckCraftingAbility(s, null));
            Assets.IncreaseQualityAbility.RedCost = 13;
            Assert.False(Assets.IncreaseQualityAbility.CheckCraftingAbility(s, null));
        }

        [Fact]
        public void TraitsCombineInPairsAndDuplicatesGo()
        {
            List<string> Combine(params Trait[] traits) => Trait.TraitCombining(traits.ToList()).Select(t => t.NameKey).ToList();
            // Sturdy and Fresh combine to Potent in either order.
            Assert.Equal(new[] { "trait.potent" }, Combine(Assets.Sturdy, Assets.Fresh));
            Assert.Equal(new[] { "trait.potent" }, Combine(Assets.Fresh, Assets.Sturdy));
            // A trait with no partner, Healing, is kept ahead of the combined result.
            Assert.Equal(new[] { "trait.healing", "trait.potent" }, Combine(Assets.Sturdy, Assets.Healing, Assets.Fresh));
            // With two Sturdy, only one pairs with Fresh and the other is kept. Two Sturdy on
            // their own are not combined.
            Assert.Equal(new[] { "trait.sturdy", "trait.potent" }, Combine(Assets.Sturdy, Assets.Sturdy, Assets.Fresh));
            Assert.Equal(new[] { "trait.sturdy", "trait.sturdy" }, Combine(Assets.Sturdy, Assets.Sturdy));
            List<Trait> list = L<Trait>(Assets.Potent, Assets.Healing, Assets.Potent, Assets.Healing);
            // Keeps the first occurrence of each trait in order, and returns a new list, since the
            // input still has all 4 entries afterwards.
            Assert.Equal(new Trait[] { Assets.Potent, Assets.Healing }, Trait.RemoveDuplicates(list));
            Assert.Equal(4, list.Count);
        }

        /// <summary>Starts a new game in town and skips the intro.</summary>
        void Begin()
        {
            StartTown();
            // Presses Return while a dialog is open, capped at ten presses so the loop ends even
            // if the dialog never closes.
            for (int i = 0; i < 10 && Find<Dialog.DialogUI>() != null; i++)
            {
                Press(KeyCode.Return, 1);
            }
        }

        static List<Item> Inv => InventoryObject.Instance.ItemsInInventory;

        /// <summary>
        /// The property calls GetStore on every use, so reads after a load go through the lookup
        /// again.
        /// </summary>
        static Stores.Store GeneralStore => Stores.StoreInventorySerialization.GetStore("store.general");

        /// <summary>Saves to a new file, then loads that file the given number of times.</summary>
        static void SaveAndLoad(int loads)
        {
            // Saves to a new file, then takes the file with the highest Number as the one just
            // written.
            SerializationManager.Instance.Save(null);
            SaveFile file = SerializationManager.Instance.GetSaveFileList().OrderBy(f => f.Number).Last();
            for (int i = 0; i < loads; i++)
            {
                SerializationManager.Instance.Load(file);
            }
        }

        [Fact]
        public void ItemsStoresAndEquipmentSurviveSaveAndLoadTwice()
        {
            Begin();
            Equipment sword = Clone(Assets.Sword, ("quality", 55), ("baseBonusDefense", 3), ("inherentTraits", L(Assets.Sturdy)));
            Inv.Add(sword);
            // An item made from an unlisted asset is added last. The expected list below leaves it
            // out, so it must not come back after loading.
            Inv.Add(Clone(Asset<Item>("unlisted", ("nameKey", "item.unlisted"))));
            // Exactly one combat consumable must already be in the inventory after Begin.
            Inv.OfType<CombatConsumableItem>().Single().Uses = 1;
            Assets.Hero.EquipmentSlots[0].Equipment = sword;
            GeneralStore.storeItems[0].count = 2;
            GeneralStore.storeItems.Add(new Stores.Store.StoreItem { item = Clone(Assets.Herb, ("traits", L(Assets.Fresh, Assets.Sturdy))), count = 4 });
            GeneralStore.LastRestockedDay = 7;
            string before = string.Join(";", Inv.Take(Inv.Count - 1).Select(Describe));

            SaveAndLoad(2);
            Assert.Equal(before, string.Join(";", Inv.Select(Describe)));
            // Once the unlisted item is gone, the sword is last in the inventory, and the loaded
            // slot must hold that same loaded sword.
            Assert.Equal(Inv[Inv.Count - 1], Assets.Hero.EquipmentSlots[0].Equipment);
            Assert.Null(Assets.Hero.EquipmentSlots[1].Equipment);
            // Reads the private static stores list by reflection. After two loads it must still
            // hold exactly one store, so loading does not add duplicates.
            Assert.Single(((System.Collections.IList)typeof(Stores.StoreInventorySerialization).GetField("stores",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)));
            // All three store items are expected at quality 10, including the added herb, and the
            // first item keeps its changed count of 2.
            Assert.Equal(("item.potion:10:2,item.sword:10:1,item.herb:10:4", 7), (string.Join(",", GeneralStore.storeItems.Select(s => s.item.NameKey + ":" + s.item.Quality + ":" + s.count)),
                GeneralStore.LastRestockedDay));
            Assert.Equal(new Trait[] { Assets.Fresh, Assets.Sturdy }, GeneralStore.storeItems[2].item.Traits);
        }

        /// <summary>
        /// Builds a one-line signature of every field the save must keep. Equipment bonuses and
        /// consumable uses are appended only for those types.
        /// </summary>
        static string Describe(Item i)
        {
            Equipment e = i as Equipment;
            return i.NameKey + " q" + i.Quality + " v" + i.CraftingValue + " c" + i.ItemCost + " " + i.CraftingTypes + " [" + string.Join(",", i.InherentTraits.Select(t => t.NameKey))
                + "] [" + string.Join(",", i.Traits.Select(t => t.NameKey)) + "]" + (e == null ? "" : " " + e.BaseBonusAttack + "/" + e.BaseBonusDefense + "/" + e.BaseBonusSpeed)
                + (i is CombatConsumableItem c ? " uses " + c.Uses : "");
        }

        [Fact]
        public void EquipmentSlotsTakeOnlyTheirCategories()
        {
            Equipment armor = Asset<Equipment>("armor", ("nameKey", "item.armor"), ("category", Equipment.EquipmentCategory.Armor));
            Equipment ring = Asset<Equipment>("ring", ("nameKey", "item.ring"), ("category", Equipment.EquipmentCategory.Accessory));
            EquipmentSlot weapon = Assets.Hero.EquipmentSlots[0], body = Assets.Hero.EquipmentSlots[1];
            // Armor is refused by the weapon slot, whether the slot is empty (it stays null) or
            // holds a sword (it keeps the sword).
            weapon.Equipment = armor;
            Assert.Null(weapon.Equipment);
            weapon.Equipment = Assets.Sword;
            weapon.Equipment = armor;
            Assert.Same(Assets.Sword, weapon.Equipment);
            body.Equipment = ring;
            Assert.Same(ring, body.Equipment);
            // The slot icon follows the equipped item. It falls back to the slot's own armor
            // sprite when the slot is emptied.
            Assert.Same(ring.Icon, body.Icon);
            body.Equipment = null;
            Assert.Equal("slot.armor", body.Icon.name);
        }

        [Fact]
        public void RecipeBookListsOnlyUnlockedRecipes()
        {
            // The unlock key is set before Begin, so the recipe starts the game locked.
            Set(Assets.SwordRecipe, "unlockKey", "smithing");
            Begin();
            Click(Town.Cauldron.transform.position);
            Synthesis.Recipes.UI.RecipeSelectUI book = Find<Synthesis.Recipes.UI.RecipeSelectUI>();
            UnityEngine.UI.Toggle equipment = book.GetComponentsInChildren<UnityEngine.UI.Toggle>().First(t => t.name == "Equipment");
            equipment.isOn = true;
            // Host.Frame lets the book rebuild its list before the children are counted.
            Host.Frame();
            Assert.Empty(Children(Peek<Transform>(book, "listParent")));
            Unlocks.UnlockManager.Unlock("smithing");
            // Toggling the category off and on again makes the book rebuild the list after the
            // unlock.
            equipment.isOn = false;
            equipment.isOn = true;
            Host.Frame();
            Assert.Single(Children(Peek<Transform>(book, "listParent")));
        }

        /// <summary>Sets the difficulty as the save and the level select would: world level and star level.</summary>
        void Difficulty(int world, int star)
        {
            DifficultyHandler.PossibleWorldModifiers = Assets.WorldModifiers;
            DifficultyHandler.PossibleStarModifiers = Assets.StarModifiers;
            DifficultyHandler.WorldLevel = world;
            DifficultyHandler.StarLevel = star;
        }

        /// <summary>
        /// Calls the factory 40 times, so random outcomes can be checked by their range and
        /// membership.
        /// </summary>
        static List<T> Roll<T>(System.Func<T> make) => Enumerable.Range(0, 40).Select(_ => make()).ToList();

        [Theory]
        [InlineData(0, 1, 10, 20)]
        [InlineData(1, 3, 25, 50)]
        public void DropQualityScalesWithWorldAndStarLevelAndTraitsComeFromTheLists(int world, int star, int low, int high)
        {
            Difficulty(world, star);
            Set(Assets.NodeTable, "mandatoryTraits", Asset<TraitList>("Mandatory", ("elements", NestedList(typeof(TraitList), "TraitListElement", new[] { ("Item", (object)Assets.Healing) }))));
            List<Item> drops = Roll(Assets.NodeTable.MakeItem);
            List<int> qualities = drops.Select(d => d.Quality).ToList();
            // The lowest and highest rolls must each fall within a quarter of the span from their
            // end. For world 0 and star 1 the quarter is 10 / 4 = 2, so the minimum is in 10–12
            // and the maximum in 18–20. For world 1 and star 3 it is 25 / 4 = 6, giving 25–31 and
            // 44–50.
            Assert.InRange(qualities.Min(), low, low + (high - low) / 4);
            Assert.InRange(qualities.Max(), high - (high - low) / 4, high);
            // The mandatory Healing trait always comes first. Any further traits are only Sturdy
            // or Fresh, at least one drop has more than one trait, and no drop repeats a trait.
            Assert.All(drops, d => Assert.Same(Assets.Healing, d.Traits[0]));
            Assert.All(drops, d => Assert.Subset(new HashSet<Trait> { Assets.Healing, Assets.Sturdy, Assets.Fresh }, new HashSet<Trait>(d.Traits)));
            Assert.Contains(drops, d => d.Traits.Count > 1);
            Assert.All(drops, d => Assert.Equal(d.Traits.Count, d.Traits.Distinct().Count()));
        }

        [Fact]
        public void DropsAboveTheWorldLevelNeverComeAndTieredTablesTierUpWithIt()
        {
            // A chance of 1 for every element means the world level alone decides what can drop.
            DropTable.DropElement Drop(Item item, int level) => new DropTable.DropElement { Element = item, Chance = 1, MinimumWorldLevel = level };
            DropTable random = Asset<DropTable>("Random", ("drops", L(Drop(Assets.Herb, 0), Drop(Assets.Gel, 2))));
            DropTable tiered = Asset<DropTable>("Tiered", ("tieredList", true), ("drops", L(Drop(Assets.Herb, 0), Drop(Assets.Ore, 1), Drop(Assets.Gel, 2))));
            TraitList traits = Asset<TraitList>("TieredTraits", ("tieredList", true), ("elements", NestedList(typeof(TraitList), "TraitListElement",
                new[] { ("Item", (object)Assets.Sturdy), ("MinimumWorldLevel", 0) }, new[] { ("Item", (object)Assets.Potent), ("MinimumWorldLevel", 1) })));
            // At world level 0, the tiered table gives only the herb, and the tiered traits give
            // only Sturdy.
            Difficulty(0, 3);
            Assert.All(Roll(tiered.MakeItem), d => Assert.Equal("item.herb", d.NameKey));
            Assert.All(Roll(() => traits.GetTraits(1)[0]), t => Assert.Same(Assets.Sturdy, t));
            Difficulty(1, 3);
            // At world level 1, the gel needs level 2 and never drops. The tiered table now gives
            // both herb and ore, and Potent becomes possible.
            Assert.All(Roll(random.MakeItem), d => Assert.Equal("item.herb", d.NameKey));
            Assert.Equal(new[] { "item.herb", "item.ore" }, Roll(tiered.MakeItem).Select(d => d.NameKey).Distinct().OrderBy(n => n));
            Assert.Contains(Assets.Potent, Roll(() => traits.GetTraits(1)[0]));
        }

        [Fact]
        public void LootQuantityFollowsTheDifficultyMultiplier()
        {
            Difficulty(0, 3);
            // At world 0 and star 3, the slime's drop count must be at least 2 and reach at least
            // 3 but never more than 4 over 40 rolls.
            List<int> counts = Roll(() => Assets.Slime.MakeDrops().Count);
            Assert.Equal(2, counts.Min());
            Assert.InRange(counts.Max(), 3, 4);
        }
    }
}
