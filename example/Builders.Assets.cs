/*
 * Builds the game's data assets in code and gathers them into one GameAssets object: traits,
 * items, recipes, actions, characters, drop tables, party members, unlocks, difficulty modifiers
 * and a cutscene. Each asset comes from Asset<T> in the other Builders part, which creates the
 * ScriptableObject, names it and sets its serialized fields by name through Set. The helpers here
 * wrap the shapes of those calls that recur. MakeAssets builds in dependency order, because later
 * assets hold references to earlier ones: traits before the items that carry them, items before
 * recipes, and actions before trees and characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AdventureParty;
using Characters;
using CombatSystem;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.BehaviourTreeComponents;
using CombatSystem.Units.PassiveEffects;
using Dialog;
using Inventory;
using Inventory.DropTables;
using Inventory.Serialization;
using LevelSelect.Difficulty;
using LevelSelect.Difficulty.DifficultyModifiers;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using Overworld.OnZoneEnterEvents;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Recipes.CraftingAbilities;
using Synthesis.Traits;
using Synthesis.Traits.EquipmentTraits;
using Unlocks;
using UnityEngine;

namespace Example
{
    /// <summary>The game's data assets, as the project's asset files would hold them.</summary>
    public class GameAssets
    {
        /// <summary>
        /// MakeAssets sets every field of this class; nothing else here writes them.
        /// </summary>
        public Trait Sturdy, Potent, Fresh, Healing, Sharp;
        public TraitSerializationList TraitSerialization;
        public TraitList RandomTraits;
        public Item Herb, Ore, Gel;
        public CombatConsumableItem Potion;
        public Equipment Sword;
        public RecipeRequirement ReqPlant, ReqMineral, ReqConsumable, ReqEquipment;
        public Recipe HerbRecipe, OreRecipe, GelRecipe, PotionRecipe, SwordRecipe;
        public RecipeList Recipes;
        public SimpleUnitAction Attack, Fireball, Mend, Bash, Splash, Flee, SlimeAttack;
        public PassiveEffect FireMastery, SwordMastery, WaterMastery;
        public Character Hero, Mage, SlimeCharacter;
        public Enemy Slime;
        public BehaviourTree SlimeTree;
        public DropTable NodeTable, SlimeTable;
        public CraftingAbility IncreaseQualityAbility, AdditionalQuantityAbility;
        public AdventurePartyMember HeroMember, MageMember;
        public List<AdventurePartyMember> PartyMembers;
        public UnlockList Unlocks;
        public List<DifficultyModifier> StarModifiers, WorldModifiers;
        public DifficultyModifier MobDifficulty;
        public Cutscene Intro;
    }

    public static partial class Builders
    {
        /// <summary>Makes a list of a private nested [Serializable] type, each element with its fields set.</summary>
        public static IList NestedList(Type owner, string nested, params (string field, object value)[][] elements)
        {
            // NonPublic is needed because element types such as TraitListElement are private. The
            // list is made as List<t> through reflection, so its element type matches the field it
            // is assigned to.
            Type t = owner.GetNestedType(nested, BindingFlags.Public | BindingFlags.NonPublic);
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(t));
            foreach (var fields in elements)
            {
                // The true argument lets Activator use a non-public parameterless constructor.
                // Each element's (field, value) pairs are then applied through Set in the order
                // given.
                object e = Activator.CreateInstance(t, true);
                foreach (var (field, value) in fields)
                {
                    Set(e, field, value);
                }
                list.Add(e);
            }
            return list;
        }

        /// <summary>
        /// Groups one element's fields into an array, so NestedList's params array of arrays can be
        /// written as one F(...) argument per element.
        /// </summary>
        static (string, object)[] F(params (string, object)[] fields)
        {
            return fields;
        }

        public static Stats MakeStats(int atk, int def, int spd, int hp, int mp)
        {
            // The five base stats come from the arguments. The growth rates are the same for every
            // character built here: 1.05 for speed and 1.1 for the rest. For example,
            // MakeStats(20, 10, 60, 100, 30) gives attack 20, defense 10, speed 60, health 100 and
            // mana 30.
            return Asset<Stats>("Stats", ("attack", atk), ("defense", def), ("speed", spd), ("health", hp), ("mana", mp),
                ("attackGrowth", 1.1f), ("defenseGrowth", 1.1f), ("speedGrowth", 1.05f), ("healthGrowth", 1.1f), ("manaGrowth", 1.1f));
        }

        public static TargetRestriction Target(TargetRestriction.TargetType type, float range = 0, bool dead = false)
        {
            // These are set through public properties rather than Set. Range defaults to 0 and
            // dead targets are excluded unless asked for.
            return new TargetRestriction { Type = type, Range = range, CanTargetDead = dead };
        }

        public static EffectList Effects(params ActionEffectScriptableObject[] effects)
        {
            // L turns the params array into a List<ActionEffectScriptableObject>, the list stored
            // in the effects field.
            return Asset<EffectList>("Effects", ("effects", L(effects)));
        }

        public static SimpleUnitAction MakeAction(string key, TargetRestriction target, EffectList effects, int mana = 0)
        {
            // A mana cost of 0 leaves requirements null. Any other cost gives a list holding one
            // ManaRequirement, so Fireball (10) gets manaNeeded 10 and Attack gets null. The
            // explicit type argument makes the list's element type the base requirement type, not
            // ManaRequirement.
            ActionRequirementList req = mana == 0 ? null : Asset<ActionRequirementList>("Requirements",
                ("requirements", L<ActionRequirementScriptableObject>(Asset<ManaRequirement>("Mana", ("manaNeeded", mana)))));
            // The key serves as the asset name, the name key and the icon's name. The description
            // key appends ".desc", so "skill.fireball" gives "skill.fireball.desc".
            return Asset<SimpleUnitAction>(key, ("nameKey", key), ("descriptionKey", key + ".desc"), ("icon", Spr(key)),
                ("target", target), ("requirements", req), ("effects", effects));
        }

        public static DamageEffect Damage(int amount, CombatSystem.Attack.DamageType type)
        {
            // Hits the primary target and scales with the attack stat. Secondary targets are left
            // unset; Splash turns them on afterwards.
            return Asset<DamageEffect>("Damage", ("PrimaryTarget", true), ("scaling", Stats.Stat.attack), ("damageType", type), ("baseDamage", amount));
        }

        public static HealEffect Heal(int amount)
        {
            // Heals the primary target's health with no stat scaling, so the amount is used as
            // given.
            return Asset<HealEffect>("Heal", ("PrimaryTarget", true), ("scaling", Stats.Stat.None), ("resourceTarget", ResourceTarget.Health), ("baseHealing", amount));
        }

        public static Character MakeCharacter(string key, int level, Stats stats, GameObject combatPrefab, List<CharacterSkill> skills, List<PassiveEffect> passives, BehaviourTree tree = null)
        {
            // Every call makes two new EquipmentSlot assets, so characters never share slots. The
            // armor slot accepts Armor or Accessory through the flag OR. PlayerParty.Save writes
            // this slot count, two, for each member.
            var slots = L(Asset<EquipmentSlot>("WeaponSlot", ("icon", Spr("slot.weapon")), ("equipmentCategories", Equipment.EquipmentCategory.Weapon)),
                Asset<EquipmentSlot>("ArmorSlot", ("icon", Spr("slot.armor")), ("equipmentCategories", Equipment.EquipmentCategory.Armor | Equipment.EquipmentCategory.Accessory)));
            return Asset<Character>(key, ("CharacterNameKey", key), ("combatFaceIcon", Spr(key)), ("combatPrefab", combatPrefab), ("level", level),
                ("baseStats", stats), ("equipmentSlots", slots), ("skills", skills), ("passives", passives), ("logicTree", tree));
        }

        static CharacterSkill Skill(ScriptableObject action)
        {
            return new CharacterSkill { TargetUnitAction = action };
        }

        static Recipe MakeRecipe(int id, Item result, string unlockKey, int hours, int produced, List<Recipe.RequirementEntry> requirements, List<Recipe.InherentTraitOption> inherents)
        {
            // The asset is named after the result, for example "Recipe item.herb". Null
            // requirement or inherent lists are replaced with empty ones, so neither field is left
            // null.
            return Asset<Recipe>("Recipe " + result.name, ("serializationId", id), ("resultingItem", result), ("itemsProduced", produced),
                ("hoursSpent", hours), ("unlockKey", unlockKey), ("requirements", requirements ?? new List<Recipe.RequirementEntry>()),
                ("inherentTraits", inherents ?? new List<Recipe.InherentTraitOption>()));
        }

        static Recipe.RequirementEntry Needs(RecipeRequirement requirement, int quantity)
        {
            // A plain object, not an asset; its two fields are set by name with Set.
            var e = new Recipe.RequirementEntry();
            Set(e, "requirement", requirement);
            Set(e, "quantity", quantity);
            return e;
        }

        /// <summary>An inherent-trait option of a recipe: a colour, its value thresholds and the trait each gives.</summary>
        public static Recipe.InherentTraitOption Inherent(Item.CraftingType colour, List<int> thresholds, List<Trait> results)
        {
            // Thresholds and results are separate lists, set side by side with Set.
            var o = new Recipe.InherentTraitOption();
            Set(o, "requiredCraftingType", colour);
            Set(o, "valueThresholds", thresholds);
            Set(o, "inherentResults", results);
            return o;
        }

        static T MakeItem<T>(string key, Item.MaterialType m1, Item.MaterialType2 m2, Item.CraftingType colours, int value, int cost, int price, params (string, object)[] more) where T : Item
        {
            // Every item starts at quality 10. The extra pairs in more are applied after the
            // common fields, so they can add fields or overwrite these defaults.
            T item = Asset<T>(key, ("nameKey", key), ("icon", Spr(key)), ("materialTypes", m1), ("materialType2s", m2), ("quality", 10),
                ("craftingValue", value), ("itemCost", cost), ("craftingTypes", colours), ("basePrice", price));
            foreach (var (field, v) in more)
            {
                Set(item, field, v);
            }
            return item;
        }

        /// <summary>A behaviour tree for an enemy: pick a random living player, then use the action.</summary>
        public static BehaviourTree MakeEnemyTree(ScriptableObject action)
        {
            // Targets are chosen at random for the primary and every other target becomes
            // secondary. The select task is added before the begin task, matching the summary's
            // order: choose targets, then use the action.
            SelectTargets select = new SelectTargets();
            select.PrimaryAtRandom = new BBParameter<bool> { value = true };
            select.AllOthersAsSecondary = new BBParameter<bool> { value = true };
            BeginAction begin = new BeginAction();
            begin.UnitAction = new BBParameter<UnityEngine.Object> { value = action };
            BehaviourTree tree = ScriptableObject.CreateInstance<BehaviourTree>();
            tree.name = "EnemyTree";
            tree.conditionKey = "myTurn";
            tree.tasks.Add(select);
            tree.tasks.Add(begin);
            return tree;
        }

        /// <summary>Makes every data asset; the combat prefabs are needed by the characters.</summary>
        public static GameAssets MakeAssets(GameObject playerUnitPrefab, GameObject enemyUnitPrefab)
        {
            GameAssets a = new GameAssets();
            // Traits
            a.Potent = Asset<DamageMultiplierTrait>("trait.potent", ("nameKey", "trait.potent"), ("descriptionKey", "trait.potent.desc"), ("serializationId", 1), ("damageMultiplier", 1.5f));
            // Fresh and Potent are made before Sturdy because Sturdy refers to both, combining
            // with Fresh into Potent.
            a.Fresh = Asset<IngredientQualityTrait>("trait.fresh", ("nameKey", "trait.fresh"), ("descriptionKey", "trait.fresh.desc"), ("serializationId", 2), ("qualityBonus", 10));
            a.Sturdy = Asset<Trait>("trait.sturdy", ("nameKey", "trait.sturdy"), ("descriptionKey", "trait.sturdy.desc"), ("serializationId", 0),
                ("combinesWith", a.Fresh), ("combinationResult", a.Potent));
            // Healing carries its own effect list with a 30-point Heal.
            a.Healing = Asset<ConsumableEffectTrait>("trait.healing", ("nameKey", "trait.healing"), ("descriptionKey", "trait.healing.desc"), ("serializationId", 3),
                ("effects", Effects(Heal(30))));
            // Damage-type passives: Fire 1.2, Physical 1.1, Water 1.1.
            a.FireMastery = Asset<DamageBonusPassive>("passive.fireMastery", ("nameKey", "passive.fireMastery"), ("descriptionKey", "passive.fireMastery.desc"),
                ("icon", Spr("passive")), ("damageType", CombatSystem.Attack.DamageType.Fire), ("multiplier", 1.2f));
            a.SwordMastery = Asset<DamageBonusPassive>("passive.swordMastery", ("nameKey", "passive.swordMastery"), ("descriptionKey", "passive.swordMastery.desc"),
                ("icon", Spr("passive")), ("damageType", CombatSystem.Attack.DamageType.Physical), ("multiplier", 1.1f));
            a.WaterMastery = Asset<DamageBonusPassive>("passive.waterMastery", ("nameKey", "passive.waterMastery"), ("descriptionKey", "passive.waterMastery.desc"),
                ("icon", Spr("passive")), ("damageType", CombatSystem.Attack.DamageType.Water), ("multiplier", 1.1f));
            // Made after FireMastery, which it grants. Sword carries this trait.
            a.Sharp = Asset<PassiveGrantingTrait>("trait.sharp", ("nameKey", "trait.sharp"), ("descriptionKey", "trait.sharp.desc"), ("serializationId", 4), ("passive", a.FireMastery));
            // List order Sturdy, Potent, Fresh, Healing, Sharp matches serializationIds 0 to 4, so
            // each trait's index equals its id.
            a.TraitSerialization = Asset<TraitSerializationList>("Traits", ("traits", L<ScriptableObject>(a.Sturdy, a.Potent, a.Fresh, a.Healing, a.Sharp)));
            // Two private TraitListElement entries, Sturdy and Fresh, each with probability 1.
            // NodeTable uses this list as its random traits.
            a.RandomTraits = Asset<TraitList>("RandomTraits", ("elements", NestedList(typeof(TraitList), "TraitListElement",
                F(("Item", a.Sturdy), ("Probability", 1f)), F(("Item", a.Fresh), ("Probability", 1f)))));

            // Items
            a.Herb = MakeItem<Item>("item.herb", Item.MaterialType.Plant, 0, Item.CraftingType.Red, 12, 3, 10);
            // Herb, Gel and Potion pass a literal 0 as the second material type; C# converts 0
            // implicitly to any enum's zero value.
            a.Ore = MakeItem<Item>("item.ore", Item.MaterialType.Mineral, Item.MaterialType2.Metal, Item.CraftingType.Blue, 15, 4, 15);
            // Gel has two crafting colours, combined as flags.
            a.Gel = MakeItem<Item>("item.gel", Item.MaterialType.Animal, 0, Item.CraftingType.Yellow | Item.CraftingType.Red, 8, 2, 8);
            // The Potion gets 2 uses and Healing as an inherent trait, both applied through
            // MakeItem's extra pairs.
            a.Potion = MakeItem<CombatConsumableItem>("item.potion", Item.MaterialType.Liquid, 0, Item.CraftingType.Red, 10, 5, 25,
                ("uses", 2), ("inherentTraits", L<Trait>(a.Healing)));
            // Fields of the potion's Action object are set after MakeItem returns: it targets a
            // single ally and plays a NullEffect as its animation effect.
            Set(a.Potion.Action, "target", Target(TargetRestriction.TargetType.SingleAlly));
            Set(a.Potion.Action, "animEffects", Effects(Asset<NullEffect>("Null")));
            // A Weapon with +5 attack and +2 speed, carrying the Sharp trait.
            a.Sword = MakeItem<Equipment>("item.sword", Item.MaterialType.Mineral, Item.MaterialType2.Metal, Item.CraftingType.Blue, 20, 8, 60,
                ("category", Equipment.EquipmentCategory.Weapon), ("baseBonusAttack", 5), ("baseBonusSpeed", 2), ("traits", L<Trait>(a.Sharp)));

            // Requirements and recipes (every item the inventory can hold has a recipe: that is how it is saved)
            a.ReqPlant = Asset<RecipeRequirement>("req.plant", ("descriptionKey", "req.plant"), ("icon", Spr("req.plant")), ("materialTypeRequirement", Item.MaterialType.Plant));
            // Each requirement matches by material type. Consumable matches Liquid, the Potion's
            // type.
            a.ReqMineral = Asset<RecipeRequirement>("req.mineral", ("descriptionKey", "req.mineral"), ("icon", Spr("req.mineral")), ("materialTypeRequirement", Item.MaterialType.Mineral));
            a.ReqConsumable = Asset<RecipeRequirement>("req.consumable", ("descriptionKey", "req.consumable"), ("icon", Spr("req.consumable")), ("materialTypeRequirement", Item.MaterialType.Liquid));
            // Matches any of the three equipment categories through the flag OR.
            a.ReqEquipment = Asset<RecipeRequirement>("req.equipment", ("descriptionKey", "req.equipment"), ("icon", Spr("req.equipment")),
                ("equipmentCategoryRequirement", Equipment.EquipmentCategory.Weapon | Equipment.EquipmentCategory.Armor | Equipment.EquipmentCategory.Accessory));
            // Pairs thresholds with results by position: Red gives Healing at 0 and again at 30,
            // Blue gives Sturdy at 10 and Potent at 40. Only the Potion recipe uses this list.
            var colourTraits = L(Inherent(Item.CraftingType.Red, L(0, 30), L<Trait>(a.Healing, a.Healing)), Inherent(Item.CraftingType.Blue, L(10, 40), L<Trait>(a.Sturdy, a.Potent)));
            // Raw materials use unlock key "material", take 0 hours and have no requirements or
            // inherent traits. Ids 0 to 4 follow the order of the Recipes list below.
            a.HerbRecipe = MakeRecipe(0, a.Herb, "material", 0, 1, null, null);
            a.OreRecipe = MakeRecipe(1, a.Ore, "material", 0, 1, null, null);
            a.GelRecipe = MakeRecipe(2, a.Gel, "material", 0, 1, null, null);
            // The Potion needs one plant and one mineral and takes 3 hours. The Sword needs two
            // minerals and takes 6 hours; its Red option has a single threshold, 20.
            a.PotionRecipe = MakeRecipe(3, a.Potion, "default", 3, 1, L(Needs(a.ReqPlant, 1), Needs(a.ReqMineral, 1)), colourTraits);
            a.SwordRecipe = MakeRecipe(4, a.Sword, "default", 6, 1, L(Needs(a.ReqMineral, 2)),
                L(Inherent(Item.CraftingType.Blue, L(10, 40), L<Trait>(a.Sturdy, a.Sharp)), Inherent(Item.CraftingType.Red, L(20), L<Trait>(a.Potent))));
            // List order matches each recipe's serializationId, 0 to 4.
            a.Recipes = Asset<RecipeList>("Recipes", ("recipes", L<ScriptableObject>(a.HerbRecipe, a.OreRecipe, a.GelRecipe, a.PotionRecipe, a.SwordRecipe)));

            // Actions, characters, enemy
            a.Attack = MakeAction("skill.attack", Target(TargetRestriction.TargetType.SingleEnemy), Effects(Damage(10, CombatSystem.Attack.DamageType.Physical)));
            // Costs 10 mana. Bash and Mend cost 5 and Splash costs 8; Attack, Flee and SlimeAttack
            // have no cost.
            a.Fireball = MakeAction("skill.fireball", Target(TargetRestriction.TargetType.SingleEnemy), Effects(Damage(15, CombatSystem.Attack.DamageType.Fire)), 10);
            a.Mend = MakeAction("skill.mend", Target(TargetRestriction.TargetType.SingleAlly), Effects(Heal(20)), 5);
            a.Bash = MakeAction("skill.bash", Target(TargetRestriction.TargetType.SingleEnemy), Effects(Damage(20, CombatSystem.Attack.DamageType.Physical)), 5);
            // Damage sets only PrimaryTarget, so SecondaryTargets is set afterwards to make Splash
            // also hit the secondary targets.
            DamageEffect splash = Damage(12, CombatSystem.Attack.DamageType.Water);
            Set(splash, "SecondaryTargets", true);
            a.Splash = MakeAction("skill.splash", Target(TargetRestriction.TargetType.AllEnemies), Effects(splash), 8);
            // Targets nothing and carries a single FleeEffect.
            a.Flee = MakeAction("skill.run", Target(TargetRestriction.TargetType.None), Effects(Asset<FleeEffect>("Flee")));
            a.SlimeAttack = MakeAction("skill.slimeAttack", Target(TargetRestriction.TargetType.SingleEnemy), Effects(Damage(8, CombatSystem.Attack.DamageType.Physical)));
            // Built before SlimeCharacter, which holds it as its logic tree.
            a.SlimeTree = MakeEnemyTree(a.SlimeAttack);
            // Hero and Mage share the same action assets for their four skills and list the three
            // passives in different orders.
            a.Hero = MakeCharacter("char.hero", 1, MakeStats(20, 10, 60, 100, 30), playerUnitPrefab, L(Skill(a.Fireball), Skill(a.Mend), Skill(a.Bash), Skill(a.Splash)),
                L(a.FireMastery, a.SwordMastery, a.WaterMastery));
            a.Mage = MakeCharacter("char.mage", 1, MakeStats(12, 6, 50, 70, 60), playerUnitPrefab, L(Skill(a.Fireball), Skill(a.Mend), Skill(a.Bash), Skill(a.Splash)),
                L(a.WaterMastery, a.FireMastery, a.SwordMastery));
            // The slime has empty skill and passive lists and 0 mana; it acts through SlimeTree.
            a.SlimeCharacter = MakeCharacter("char.slime", 1, MakeStats(8, 5, 40, 40, 0), enemyUnitPrefab, new List<CharacterSkill>(), new List<PassiveEffect>(), a.SlimeTree);
            // Herb has chance 2 and Ore chance 1. Only NodeTable draws from RandomTraits.
            a.NodeTable = Asset<DropTable>("NodeTable", ("materialTypes", L(Item.MaterialType.Plant, Item.MaterialType.Mineral)), ("randomTraits", a.RandomTraits),
                ("drops", L(new DropTable.DropElement { Element = a.Herb, Chance = 2 }, new DropTable.DropElement { Element = a.Ore, Chance = 1 })));
            a.SlimeTable = Asset<DropTable>("SlimeTable", ("materialTypes", L(Item.MaterialType.Animal)),
                ("drops", L(new DropTable.DropElement { Element = a.Gel, Chance = 1 })));
            // Gives 150 xp and 120 money, with 1 to 2 drops from SlimeTable and a 0.5 recursive
            // drop chance.
            a.Slime = Asset<Enemy>("enemy.slime", ("character", a.SlimeCharacter), ("xp", 150), ("money", 120), ("lootTable", a.SlimeTable),
                ("minimumDrops", 1), ("maximumDrops", 2), ("recursiveDropChance", 0.5f));

            // Party, unlocks, difficulty, cutscene
            a.IncreaseQualityAbility = Asset<IncreaseQuality>("ability.quality", ("nameKey", "ability.quality"), ("descriptionKey", "ability.quality.desc"),
                ("costText", "5 R"), ("redCost", 5), ("flatQualityIncrease", 15));
            // costText is a separate string from redCost and blueCost, so changing a cost does not
            // update its text.
            a.AdditionalQuantityAbility = Asset<AdditionalQuantity>("ability.quantity", ("nameKey", "ability.quantity"), ("descriptionKey", "ability.quantity.desc"),
                ("costText", "10 B"), ("blueCost", 10), ("bonusQuanity", 1));
            // The Hero starts unlocked, with one private GatheringBoost entry: Plant at multiplier
            // 1.5 and friendship multiplier 0.
            a.HeroMember = Asset<AdventurePartyMember>("member.hero", ("unlocked", true), ("character", a.Hero), ("friendshipLevel", 1), ("faceIcon", Spr("face.hero")),
                ("gatheringBoosts", NestedList(typeof(AdventurePartyMember), "GatheringBoost", F(("materialType", Item.MaterialType.Plant), ("multiplier", 1.5f), ("friendshipMultiplier", 0f)))),
                ("abilities", L(new AdventurePartyMember.CraftingAbilityUnlock { ability = a.IncreaseQualityAbility, requiredFriendshipLevel = 0 })));
            // The Mage starts locked at friendship level 2, which equals the required level of its
            // second ability.
            a.MageMember = Asset<AdventurePartyMember>("member.mage", ("unlocked", false), ("character", a.Mage), ("friendshipLevel", 2), ("faceIcon", Spr("face.mage")),
                ("abilities", L(new AdventurePartyMember.CraftingAbilityUnlock { ability = a.IncreaseQualityAbility, requiredFriendshipLevel = 0 },
                    new AdventurePartyMember.CraftingAbilityUnlock { ability = a.AdditionalQuantityAbility, requiredFriendshipLevel = 2 })));
            // PlayerParty.Save stores members by their index in its roster. If this list is that
            // roster, changing its order changes what saved indices point to.
            a.PartyMembers = L(a.HeroMember, a.MageMember);
            // Includes "default" and "material", the unlock keys the recipes use.
            a.Unlocks = Asset<UnlockList>("Unlocks", ("keys", L("default", "material", "intro.seen", "mage.joined", "world.set", "battle.won")));
            // star1 changes level by 0; star2 and star3 raise it by 2 and 5 and increase loot
            // quality and quantity. lootQualityModfier is the field's name as written.
            a.StarModifiers = L<DifficultyModifier>(Asset<LevelDifficulty>("star1", ("nameId", "star1"), ("levelModifier", 0f)),
                Asset<LevelDifficulty>("star2", ("nameId", "star2"), ("levelModifier", 2f), ("lootQualityModfier", 0.5f), ("lootQuantityMultiplier", 1.5f)),
                Asset<LevelDifficulty>("star3", ("nameId", "star3"), ("levelModifier", 5f), ("lootQualityModfier", 1f), ("lootQuantityMultiplier", 2f)));
            // Both world modifiers use floor 1; world1 also adds a 0.5 loot quality modifier.
            a.WorldModifiers = L<DifficultyModifier>(Asset<LevelFloorDifficulty>("world0", ("nameId", "world0"), ("floor", 1)),
                Asset<LevelFloorDifficulty>("world1", ("nameId", "world1"), ("floor", 1), ("lootQualityModfier", 0.5f)));
            // Points to encounter id "slimes".
            a.MobDifficulty = Asset<EncounterDifficulty>("mob.slimes", ("nameId", "mob.slimes"), ("encounterID", "slimes"));
            a.Intro = Asset<Cutscene>("Intro", ("dialogScreens", L(new DialogScreen { characterNameKey = "char.elder", textKey = "dialog.welcome" },
                new DialogScreen { characterNameKey = "", textKey = "dialog.goodLuck" })));
            return a;
        }

        /// <summary>A zone event asset of type T with its lists set.</summary>
        public static T ZoneEvent<T>(string name, List<string> unlockKeys, List<string> ignoreKeys, List<string> keysToSet, int priority, params (string, object)[] more) where T : ZoneEvent
        {
            // zoneNames always starts as a new empty list. The extra pairs are applied afterwards,
            // so they can replace it or any of the other lists.
            T e = Asset<T>(name, ("zoneNames", new List<string>()), ("unlockKeys", unlockKeys), ("ignoreKeys", ignoreKeys), ("keysToSet", keysToSet), ("priority", priority));
            foreach (var (field, v) in more)
            {
                Set(e, field, v);
            }
            return e;
        }
    }
}
