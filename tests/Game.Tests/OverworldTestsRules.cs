/*
 * Tests the overworld's game rules against the shared singletons: save and load round trips, date
 * roll-over, zone-event and zone-change unlock gating, save-file numbering, difficulty scaling and
 * party gathering boosts. Every test except the date theory starts with Begin(), then changes
 * global state and asserts on what the managers report afterwards. SaveNew and LoadFile let the
 * tests refer to save files by name instead of by list position.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdventureParty;
using Example;
using GameTime;
using Inventory;
using LevelSelect.Difficulty;
using Overworld.OnZoneEnterEvents;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Serialization;
using Synthesis;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Unlocks;
using Xunit;
using static Example.Builders;

namespace Game.Tests
{
    /// <summary>The rules the overworld jobs rest on: save round trips, dates, unlock gating, save numbering, difficulty, party.</summary>
    public partial class OverworldTests
    {
        /// <summary>
        /// Finds the file a save created by comparing the save list before and after the save;
        /// Single throws if the save added no file or more than one.
        /// </summary>
        static string SaveNew()
        {
            List<string> before = SerializationManager.Instance.GetSaveFileList().Select(f => f.SaveName).ToList();
            SerializationManager.Instance.Save(null);
            return SerializationManager.Instance.GetSaveFileList().Select(f => f.SaveName).Except(before).Single();
        }

        /// <summary>
        /// Single throws when no save, or more than one, has this name.
        /// </summary>
        static void LoadFile(string name)
        {
            SerializationManager.Instance.Load(SerializationManager.Instance.GetSaveFileList().Single(f => f.SaveName == name));
        }

        /// <summary>
        /// Builds two saves whose states differ in party slots, unlocks, money and difficulty, then
        /// loads them in alternation twice, so each load starts from the other file's state rather
        /// than a fresh one.
        /// </summary>
        [Fact]
        public void PartyUnlocksDateAndDifficultyComeBackFromEachFileAndASecondLoad()
        {
            Begin();
            PlayerParty.Instance.SetSlot(0, null);
            PlayerParty.Instance.SetSlot(2, Assets.MageMember);
            Assets.Hero.Xp = 42;
            Currencies.Money = 12.5f;
            GameTimeHandler.CurrentDateTime.Hours += 24 * 400 + 7;
            DifficultyHandler.StarLevel = 3;
            string first = SaveNew();

            PlayerParty.Instance.SetSlot(0, Assets.HeroMember);
            PlayerParty.Instance.SetSlot(2, null);
            Assets.MageMember.Unlocked = false;
            UnlockManager.Unlock("battle.won");
            UnlockManager.Unlock("unlisted.key");
            Currencies.Money = 3;
            DifficultyHandler.StarLevel = 1;
            // The first file's expected WorldLevel of 1 is never set here; it is whatever was in
            // effect at the first save.
            DifficultyHandler.WorldLevel = 0;
            string second = SaveNew();
            // Numbering starts at 1 because a SaveFile00000 already exists in the save folder, as
            // the numbering test shows.
            Assert.Equal(("SaveFile00001.fssav", "SaveFile00002.fssav"), (first, second));

            for (int i = 0; i < 2; i++)
            {
                LoadFile(first);
                // Clearing slot 0 moves the hero out of the three active slots and into the
                // inactive list.
                Assert.Equal(new[] { null, null, Assets.MageMember }, PlayerParty.Instance.ActiveCharacters);
                Assert.Equal(new[] { Assets.HeroMember }, PlayerParty.Instance.InactiveCharacters);
                Assert.Equal(42, Assets.Hero.Xp);
                Assert.Equal(12.5f, Currencies.Money);
                Assert.False(UnlockManager.Unlocked("battle.won"));
                Assert.True(UnlockManager.Unlocked("mage.joined"));
                GameTime.DateTime d = GameTimeHandler.CurrentDateTime;
                // From day zero, 400 days is one 365-day year plus 35 days: 31 for January and 4
                // into February, with 0-based day and month.
                Assert.Equal((7, 4, 1, 1, 400), (d.Hours, d.Days, d.Months, d.Years, d.PureDays));
                Assert.Equal((1, 3), (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel));
                Assert.Equal(5, InventoryObject.Instance.ItemsInInventory.Count);

                LoadFile(second);
                Assert.Equal(new[] { Assets.HeroMember, null, null }, PlayerParty.Instance.ActiveCharacters);
                Assert.Empty(PlayerParty.Instance.InactiveCharacters);
                Assert.True(UnlockManager.Unlocked("battle.won"));
                Assert.False(UnlockManager.Unlocked("unlisted.key"));
                Assert.Equal(3f, Currencies.Money);
                Assert.Equal((0, 1), (DifficultyHandler.WorldLevel, DifficultyHandler.StarLevel));
                Assert.Equal(5, InventoryObject.Instance.ItemsInInventory.Count);
            }
        }

        /// <summary>
        /// 59 days is 31 for January plus 28 for February, so the date lands on day 0 of month 2,
        /// hour 5; 365 days gives year 1, day 0.
        /// </summary>
        [Theory]
        [InlineData(23, 23, 0, 0, 0)]
        [InlineData(24 * 59 + 5, 5, 0, 2, 0)]      // 1 March: February has 28 days
        [InlineData(24 * 365, 0, 0, 0, 1)]
        public void TheDateRollsHoursIntoDaysMonthsAndYears(int hours, int hour, int day, int month, int year)
        {
            GameTime.DateTime d = new GameTime.DateTime();
            d.Hours += hours;
            // DayOfWeek is expected to be the whole days elapsed modulo 7.
            Assert.Equal((hour, day, month, year, hours / 24, hours / 24 % 7), (d.Hours, d.Days, d.Months, d.Years, d.PureDays, d.DayOfWeek));

            // Reaches the same date by adding whole days to Days instead of hours, so Days must
            // roll into months and years just as Hours does.
            GameTime.DateTime byDays = new GameTime.DateTime();
            byDays.Hours = hour;
            byDays.Days += hours / 24;
            Assert.Equal((hour, day, month, year, hours / 24), (byDays.Hours, byDays.Days, byDays.Months, byDays.Years, byDays.PureDays));
            // Daytime is strict at both ends: hours 6 and 18 count as night.
            Assert.Equal(hour > 6 && hour < 18, d.Daytime);
        }

        [Fact]
        public void ZoneEventsRunByUnlockKeysIgnoreKeysZoneAndPriority()
        {
            Begin();
            List<string> ran = new List<string>();
            UnlockManager.Unlock("have");
            // Builds an event through the ZoneEvent builder and restricts it to one zone when one
            // is given.
            ZoneEvent E(string name, List<string> needs, List<string> ignores, List<string> sets, int priority, string zone = null)
            {
                ZoneEvent e = ZoneEvent<ZoneEvent>(name, needs, ignores, sets, priority);
                if (zone != null)
                {
                    Set(e, "zoneNames", L(zone));
                }
                return e;
            }
            GameObject go = SceneObj("Events", Vector3.zero);
            Add<GameEventHandler>(go, ("triggerKey", "townLevel"), ("runOnStart", true), ("zoneEvents", L(
                E("needsMissing", L("missing"), L<string>(), L("set.needsMissing"), 5),
                E("ignored", L<string>(), L("have"), L("set.ignored"), 5),
                E("otherZone", L<string>(), L<string>(), L("set.otherZone"), 5, "forestLevel"),
                E("late", L("set.first"), L<string>(), L("set.late"), 1),
                E("first", L("have"), L("missing"), L("set.first"), 3, "townLevel"),
                E("tooEarly", L("set.late"), L<string>(), L("set.tooEarly"), 2))));
            go.SetActive(true);
            string[] keys = { "needsMissing", "ignored", "otherZone", "late", "first", "tooEarly" };
            // Only first and late run. needsMissing lacks "missing", ignored is blocked by "have",
            // and otherZone is limited to forestLevel. first (priority 3) sets set.first, which
            // late (priority 1) needs. tooEarly (priority 2) is checked before late sets its key,
            // so events are checked once each, from higher to lower priority.
            Assert.Equal(new[] { "late", "first" }, keys.Where(k => UnlockManager.Unlocked("set." + k)));

            // back in town the intro and the mage's joining don't run again
            SceneManager.LoadScene("townLevel");
            Host.Frames(3);
            Assert.Null(Find<Dialog.DialogUI>());
        }

        [Fact]
        public void ZoneChangeOffersItsButtonOnlyWhenUnlocked()
        {
            Begin();
            foreach (string key in new[] { "forest.open", "default" })
            {
                GameObject go = SceneObj("Gate", new Vector3(0, 20, 0));
                go.AddComponent<Collider>();
                var menu = Add<CreateOverworldInteractableMenuOnClick>(go, ("menuPrefab", Prefabs.InteractableMenu));
                Add<ZoneChange>(go, ("menu", menu), ("buttonNameKey", "button.gate"), ("unlockKey", key), ("scene", "forestLevel"), ("hourChange", 1));
                go.SetActive(true);
                Click(go.transform.position);
                // "forest.open" is never unlocked here, so only the "default" gate shows its
                // button.
                Assert.Equal(key == "default", MenuTerms().Contains("button.gate"));
                MenuButton("menu.exit");
                // Unity destroys the object at the end of the frame, so the frame step keeps the
                // next gate's click from hitting this one.
                Object.Destroy(go);
                Host.Frame();
            }
        }

        [Fact]
        public void SaveFilesAreNumberedFromTheFirstOpenNumber()
        {
            Begin();
            Assert.Equal("SaveFile00001.fssav", SaveNew());
            Assert.Equal("SaveFile00002.fssav", SaveNew());
            File.Delete(Path.Combine(SaveFolder, "SaveFile00001.fssav"));
            File.Copy(Path.Combine(SaveFolder, "SaveFile00000.fssav"), Path.Combine(SaveFolder, "SaveFile12345.fssav"));
            File.WriteAllText(Path.Combine(SaveFolder, "notes.txt"), "not a save");
            // The lowest free number is reused: 1 after its deletion, then 3. The copied 12345
            // does not move the counter, and notes.txt is not counted as a save.
            Assert.Equal("SaveFile00001.fssav", SaveNew());
            Assert.Equal("SaveFile00003.fssav", SaveNew());
            Assert.Equal(new[] { 0, 1, 2, 3, 12345 }, SerializationManager.Instance.GetSaveFileList().Select(f => f.Number).OrderBy(n => n));

            Click(Town.Inn.transform.position);
            MenuButton("button.load");
            // The load menu shows the out-of-sequence file under its number.
            Assert.Contains("Save File 12345", Children(Peek<Transform>(Find<Serialization.UI.SaveLoadGameUI>(), "contentParent"))
                .Select(e => Peek<UnityEngine.UI.Text>(e.GetComponent<Serialization.UI.SaveFileElement>(), "nameField").text));
        }

        [Theory]
        [InlineData(0, 1, 1f, 1f, 50, 50, 3, 3)]
        [InlineData(0, 2, 1.5f, 1.5f, 50, 52, 3, 5)]
        [InlineData(1, 3, 2f, 2.5f, 50, 55, 3, 8)]
        public void DifficultyScalesLootAndEnemyLevels(int world, int stars, float quantity, float quality, int highLevel, int highResult, int lowLevel, int lowResult)
        {
            Begin();
            DifficultyHandler.WorldLevel = world;
            DifficultyHandler.StarLevel = stars;
            // Rows: stars 1 gives 1 and 1, stars 2 gives 1.5 and 1.5, world 1 with stars 3 gives 2
            // and 2.5.
            Assert.Equal((quantity, quality), (DifficultyHandler.LootQuantityMultiplier, DifficultyHandler.LootQualityModifier));
            foreach (var (level, result) in new[] { (highLevel, highResult), (lowLevel, lowResult) })
            {
                Characters.Character enemy = Object.Instantiate(Assets.SlimeCharacter);
                enemy.Level = level;
                DifficultyHandler.ModifyEnemy(enemy);
                Assets.MobDifficulty.ModifyEnemy(enemy);
                // In each row the level-3 enemy gains as many levels as the level-50 one (0, 2,
                // 5), so the rise does not scale with the starting level.
                Assert.Equal(result, enemy.Level);
            }

            // A fresh handler's list changes the static getters, so AdditiveModifiers is shared;
            // the extra modifier multiplies quantity by 3 and adds 0.25 to quality.
            new DifficultyHandler().AdditiveModifiers.Add(Asset<DifficultyModifier>("extra", ("lootQuantityMultiplier", 3f), ("lootQualityModfier", 0.25f)));
            Assert.Equal((quantity * 3, quality + 0.25f), (DifficultyHandler.LootQuantityMultiplier, DifficultyHandler.LootQualityModifier));
            Click(Town.Node.transform.position);
            Host.Frame();
            int drops = Children(Peek<Transform>(Find<CollectionNodeUI>(), "ingredientElementParent")).Count;
            // Bounds scale 2 and 3 by the loot multiplier, truncate, then apply ×1.5 and truncate
            // again; with quantity 1.5: 2×4.5=9, 13.5→13, and 3×4.5=13.5→13, 19.5→19.
            Assert.InRange(drops, (int)((int)(2 * quantity * 3) * 1.5f), (int)((int)(3 * quantity * 3) * 1.5f));
        }

        [Fact]
        public void EverySlottedMembersGatheringBoostMultipliesByTypeAndFriendship()
        {
            Begin();
            PlayerParty party = PlayerParty.Instance;
            // One boost: metal drops ×2, plus 0.5 per friendship level.
            AdventurePartyMember miner = Asset<AdventurePartyMember>("member.miner", ("friendshipLevel", 2),
                ("gatheringBoosts", NestedList(typeof(AdventurePartyMember), "GatheringBoost", new (string, object)[] { ("materialType2", Item.MaterialType2.Metal), ("multiplier", 2f), ("friendshipMultiplier", 0.5f) })));
            party.SetSlot(1, miner);
            // Truncation happens after the hero's step: 5×1.5×4 untruncated would be 30, not 28.
            Assert.Equal(28, party.GetModifiedDropCount(5, L(Item.MaterialType.Plant), L(Item.MaterialType2.Metal)));  // hero: x1.5 = 7; miner: x2 x(1 + 0.5 x friendship 2)
            // Neither the hero's nor the miner's boost matches minerals without a second type, so
            // the count stays 5.
            Assert.Equal(5, party.GetModifiedDropCount(5, L(Item.MaterialType.Mineral), new List<Item.MaterialType2>()));  // no boost for minerals
        }
    }
}
