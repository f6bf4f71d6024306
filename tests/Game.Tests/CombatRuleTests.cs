/*
 * Checks the numeric rules of combat one at a time. Each test starts a real battle against the
 * town's slime, then calls effects, passives and turn hooks directly instead of clicking through
 * menus. Most tests use StartPlainBattle so the hero carries no passives, then measure health lost
 * or stats through Run, Lost, Tough and Attack from CombatTestsBase. The passive test collects
 * every concrete PassiveEffect type by reflection and looks up its setup in PassiveCases, so the
 * two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CombatSystem;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using LevelSelect.Difficulty;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static Example.Builders;
using DamageType = CombatSystem.Attack.DamageType;
using Stat = Characters.Stats.Stat;

namespace Game.Tests
{
    /// <summary>The rules the combat jobs rest on: turn order, damage, heals, buffs, passives, synergy, XP and difficulty.</summary>
    public class CombatRuleTests : CombatTestsBase
    {
        /// <summary>A battle against the slime with a hero without passives, so numbers are plain.</summary>
        void StartPlainBattle()
        {
            // The town has to be running before the hero asset is edited, and the edit has to land
            // before StartBattle so the battle's hero starts without passives.
            StartTown();
            Assets.Hero.Passives = new List<PassiveEffect>();
            StartBattle(false);
        }

        /// <summary>
        /// Builds a StatBuffEffect on its own source that raises attack by amount for duration
        /// ticks of the given type. The buff's name key equals the asset key, so two calls with the
        /// same key count as one buff for merging. By default it stacks and is neither cleanseable
        /// nor purgeable.
        /// </summary>
        static StatBuffEffect StatBuff(string key, float amount, int duration, Buff.BuffDurationType type, Buff.MergeType merge = Buff.MergeType.Stack, bool cleanse = false, bool purge = false)
        {
            return Asset<StatBuffEffect>(key, ("buffNameKey", key), ("Source", true), ("stats", Stat.attack), ("baseValue", amount), ("duration", duration),
                ("durationType", type), ("mergeType", merge), ("cleanseable", cleanse), ("purgeable", purge));
        }

        /// <summary>
        /// Raises the unit's turn-start event by hand, which ticks Turn-type buffs and turn
        /// passives without running the turn order.
        /// </summary>
        static void TurnStarts(GameObject unit) => unit.GetComponent<UnitTurnTakingInterface>().OnTurnStart(unit);

        [Fact]
        public void AnActionsDelayDecidesHowManyTurnsOthersTakeBeforeTheUnitAgain()
        {
            // The hero already has four skills, so this one with turnOrderMultiplier 3 shows at
            // index 4 of the skill menu. Between its use and the hero's next turn the slime must
            // start exactly 3 turns.
            StartTown();
            SimpleUnitAction slow = MakeAction("skill.slow", Target(TargetRestriction.TargetType.SingleEnemy), Effects(Damage(1, DamageType.Physical)));
            Host.SetField(slow, "turnOrderMultiplier", 3f);
            Assets.Hero.Skills.Add(new Characters.CharacterSkill { TargetUnitAction = slow });
            StartBattle(false);
            int turns = 0;
            // Subscribed after the battle has started, so only the slime turns that follow the
            // skill are counted.
            Slime.GetComponent<UnitTurnTakingInterface>().OnTurnStart += u => turns++;

            OpenSkills(Hero)[4].Button.onClick.Invoke();
            ClickUnit(Slime);
            WaitForTurn(Hero);
            Assert.Equal(3, turns);
        }

        [Fact]
        public void ADeadUnitsTurnEndsOnce()
        {
            StartTown();
            // A second party member in slot 1 gives the battle a player unit whose health can be
            // zeroed without ending the fight.
            AdventureParty.PlayerParty.Instance.SetSlot(1, Assets.MageMember);
            StartBattle(false);
            GameObject mage = Handler.Players.UnitInstances[1];
            // Zeroing health after the start leaves the mage in the turn order as a dead unit
            // while three rounds pass.
            mage.GetComponent<HealthComponent>().CurrentHealth = 0;
            int starts = 0, ends = 0;
            mage.GetComponent<UnitTurnTakingInterface>().OnTurnStart += u => starts++;
            mage.GetComponent<UnitTurnTakingInterface>().OnTurnEnd += u => ends++;
            for (int i = 0; i < 3; i++)
            {
                WaitForTurn(Hero);
                Buttons(Hero).AttackButton.onClick.Invoke();
                ClickUnit(Slime);
            }
            // A dead unit still gets turn starts, and each one must be matched by exactly one turn
            // end.
            Assert.True(starts > 0);
            Assert.Equal(starts, ends);
        }

        [Fact]
        public void ABattleWithAnEmptyEnemySlotIsWonWhenItsEnemiesDie()
        {
            StartTown();
            // Builds the combat by hand instead of through StartBattle so the enemy team can carry
            // a null in slot 0. The slime then sits at index 1, which the Slime property (index 0)
            // would not reach.
            Handler = UnityEngine.Object.Instantiate(Prefabs.CombatPrefab).GetComponent<TurnOrderHandler>();
            UnityEngine.Object.Instantiate(Prefabs.CombatCanvas, Handler.transform);
            Handler.Players = ScriptableObject.CreateInstance<Team>();
            Handler.Players.UnitCharacters = L(Assets.Hero);
            Handler.Enemies = ScriptableObject.CreateInstance<Team>();
            Handler.Enemies.UnitCharacters = L(null, Assets.SlimeCharacter);
            Handler.InitCombat(Encounter);
            Handler.StartCombat();
            GameObject slime = Handler.Enemies.UnitInstances[1];
            // One hit kills. The XP screen appearing shows the battle counted as won even though
            // slot 0 never held a unit.
            slime.GetComponent<HealthComponent>().CurrentHealth = 1;

            WaitForTurn(Hero);
            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(slime);
            Assert.NotNull(Find<CombatSystem.UI.XPUI>());
        }

        /// <summary>
        /// The hero's attack is checked to be 20, and the rows give the loss for that attack: Water
        /// 100 against defense 500 loses 14, Holy 100 against 500 loses 108, and a zero-base
        /// Physical hit still takes the floor of 1.
        /// </summary>
        [Theory]
        [InlineData(DamageType.Water, 100, 500, 14)]
        [InlineData(DamageType.Holy, 100, 500, 108)]
        [InlineData(DamageType.Physical, 0, 5, 1)]
        public void DamageScalesByAttackMinusDefenseByTypeAndIsAtLeastOne(DamageType type, int baseDamage, int defense, int expected)
        {
            StartPlainBattle();
            Slime.GetComponent<StatsComponent>().UnitStats.Defense = defense;
            Assert.Equal(20, Attack(Hero));
            Assert.Equal(expected, Lost(Hero, Slime, Damage(baseDamage, type)));
        }

        /// <summary>
        /// Rows: Health alone adds 20 health, Mana alone adds 20 mana, and both flags add 20 to
        /// each. A dead hero is not healed unless the effect targets the dead; with targetsDead it
        /// goes from 0 to 20.
        /// </summary>
        [Theory]
        [InlineData(ResourceTarget.Health, false, false, 20, 0)]
        [InlineData(ResourceTarget.Mana, false, false, 0, 20)]
        [InlineData(ResourceTarget.Health | ResourceTarget.Mana, false, false, 20, 20)]
        [InlineData(ResourceTarget.Health, true, false, 0, 0)]
        [InlineData(ResourceTarget.Health, true, true, 20, 0)]
        public void HealsFillTheFlaggedResourcesAndOnlyReviveWhenTheyTargetTheDead(ResourceTarget target, bool dead, bool targetsDead, int health, int mana)
        {
            StartPlainBattle();
            HealthComponent hp = Hero.GetComponent<HealthComponent>();
            ManaComponent mp = Hero.GetComponent<ManaComponent>();
            // Health at 50 (or 0) and mana at 5 leave room under the hero's 100 and 30, so each
            // added 20 is visible.
            hp.CurrentHealth = dead ? 0 : 50;
            mp.CurrentMana = 5;
            HealEffect heal = Asset<HealEffect>("Heal", ("PrimaryTarget", true), ("resourceTarget", target), ("baseHealing", 20), ("targetsDead", targetsDead));

            Run(heal, Slime, Hero);
            Assert.Equal((dead ? 0 : 50) + health, hp.CurrentHealth);
            Assert.Equal(5 + mana, mp.CurrentMana);
            // The dead list must agree with health: a unit at 0 is in it, and a healed unit is
            // not.
            Assert.Equal(hp.CurrentHealth == 0, Handler.Players.DeadUnitInstances.Contains(Hero));
        }

        [Theory]
        [InlineData(Buff.BuffDurationType.Turn)]
        [InlineData(Buff.BuffDurationType.Attack)]
        [InlineData(Buff.BuffDurationType.AttackReceive)]
        public void ABuffTicksOnlyOnItsDurationTypeAndEndsWhenItRunsOut(Buff.BuffDurationType type)
        {
            StartPlainBattle();
            // Both units get 10000 health so the hits used as ticks cannot kill either.
            Tough(Hero);
            Tough(Slime);
            // Fires one tick source: a turn start for the hero, a hit the hero deals to the slime,
            // or a hit the hero receives from it.
            void Trigger(Buff.BuffDurationType t)
            {
                if (t == Buff.BuffDurationType.Turn)
                {
                    TurnStarts(Hero);
                }
                else
                {
                    Run(Damage(1, DamageType.Physical), t == Buff.BuffDurationType.Attack ? Hero : Slime, t == Buff.BuffDurationType.Attack ? Slime : Hero);
                }
            }
            Run(StatBuff("buff.up", 10, 2, type), Hero, null);

            // Each other tick source fires twice, the buff's full duration. A buff that counted
            // the wrong events would already be gone.
            foreach (var other in new[] { Buff.BuffDurationType.Turn, Buff.BuffDurationType.Attack, Buff.BuffDurationType.AttackReceive }.Where(t => t != type))
            {
                Trigger(other);
                Trigger(other);
            }
            // After one matching tick the buff is still up (20 + 10). The second tick uses it up,
            // attack returns to 20 and the manager holds no buffs.
            Trigger(type);
            Assert.Equal(30, Attack(Hero));
            Trigger(type);
            Assert.Equal(20, Attack(Hero));
            Assert.Empty(Hero.GetComponent<BuffManager>().GetBuffsAndDebuffs());
        }

        /// <summary>
        /// Two buffs named buff.up, worth 10 then 4, go on a hero with attack 20. Stack adds up to
        /// 14, TakeHighest keeps 10, TakeLowest keeps 4 and Ignore keeps the first 10. Every row
        /// leaves one buff.
        /// </summary>
        [Theory]
        [InlineData(Buff.MergeType.Stack, 14)]
        [InlineData(Buff.MergeType.TakeHighest, 10)]
        [InlineData(Buff.MergeType.TakeLowest, 4)]
        [InlineData(Buff.MergeType.Ignore, 10)]
        public void ASecondBuffOfTheSameNameMergesByItsMergeType(Buff.MergeType merge, int bonus)
        {
            StartPlainBattle();
            Run(StatBuff("buff.up", 10, 2, Buff.BuffDurationType.Turn, merge), Hero, null);
            Run(StatBuff("buff.up", 4, 2, Buff.BuffDurationType.Turn, merge), Hero, null);
            Assert.Equal(20 + bonus, Attack(Hero));
            Assert.Single(Hero.GetComponent<BuffManager>().GetBuffsAndDebuffs());
        }

        [Fact]
        public void CleanseRemovesCleanseableBuffsAndPurgePurgeableOnes()
        {
            StartPlainBattle();
            // Buffs of 1, 2 and 4 lift attack from 20 to 27: a can be cleansed, b purged, and c
            // neither.
            Run(StatBuff("buff.a", 1, 5, Buff.BuffDurationType.Turn, cleanse: true), Hero, null);
            Run(StatBuff("buff.b", 2, 5, Buff.BuffDurationType.Turn, purge: true), Hero, null);
            Run(StatBuff("buff.c", 4, 5, Buff.BuffDurationType.Turn), Hero, null);

            // Cleanse with room for 5 removes only a (27 − 1 = 26). Purge then removes only b (26
            // − 2 = 24), leaving c.
            Run(Asset<CleanseEffect>("Cleanse", ("Source", true), ("count", 5)), Hero, null);
            Assert.Equal(26, Attack(Hero));
            Run(Asset<PurgeEffect>("Purge", ("Source", true), ("count", 5)), Hero, null);
            Assert.Equal(24, Attack(Hero));
            Assert.Equal(new[] { "buff.c" }, Hero.GetComponent<BuffManager>().GetBuffsAndDebuffs().Select(b => b.BuffNameKey));
        }

        [Fact]
        public void ADamageOverTimeHitsOnEachOfItsTurnsThenEnds()
        {
            StartPlainBattle();
            // A 5-damage, two-turn burn is put on the slime by the hero. The slime's pool is
            // raised after the burn is applied, and each turn start's loss is recorded.
            var dot = new DamageOverTime { DamageAmount = 5, Duration = 2, DurationType = Buff.BuffDurationType.Turn, BuffNameKey = "buff.burn" };
            Run(Asset<DamageOverTimeEffect>("Burn", ("PrimaryTarget", true), ("damageOverTime", dot)), Hero, Slime);
            HealthComponent hp = Tough(Slime);

            var lost = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                int before = hp.CurrentHealth;
                TurnStarts(Slime);
                lost.Add(before - hp.CurrentHealth);
            }
            // Three turn starts give two ticks of 5, then nothing, and the burn is gone from the
            // slime.
            Assert.Equal(new[] { 5, 5, 0 }, lost);
            Assert.Empty(Slime.GetComponent<BuffManager>().GetBuffsAndDebuffs());
        }

        [Fact]
        public void ADamageRedirectPassesAShareToItsSourceUntilItEnds()
        {
            StartPlainBattle();
            // The redirect sits on the slime's buff manager and is tied to the hero, which takes
            // the share. It lasts until the slime's next turn start.
            new DamageRedirect { DamageReductionPercent = 0.5f, Duration = 1, DurationType = Buff.BuffDurationType.Turn, BuffNameKey = "buff.guard" }.Apply(Hero, Slime);
            HealthComponent hero = Tough(Hero);

            // While active, the hero takes 50 of a 100-base hit on the slime. Once it ends, the
            // slime loses more and the hero loses nothing further.
            int shared = Lost(Hero, Slime, Damage(100, DamageType.Physical));
            Assert.Equal(10000 - 50, hero.CurrentHealth);
            TurnStarts(Slime);
            Assert.True(Lost(Hero, Slime, Damage(100, DamageType.Physical)) > shared);
            Assert.Equal(10000 - 50, hero.CurrentHealth);
            Assert.Empty(Slime.GetComponent<BuffManager>().GetBuffsAndDebuffs());
        }

        [Fact]
        public void NewStatsRaiseTheMaximumAndCurrentHealthAndMana()
        {
            StartPlainBattle();
            // A copy of the current stats is edited and passed to SetStats. The hero's 100 health
            // and 30 mana become 120 and 40, with current values rising along with the maximum.
            Characters.Stats stats = UnityEngine.Object.Instantiate(Hero.GetComponent<StatsComponent>().UnitStats);
            stats.Health += 20;
            stats.Mana += 10;
            Hero.GetComponent<StatsComponent>().SetStats(stats);

            Assert.Equal((120, 120), (Hero.GetComponent<HealthComponent>().CurrentHealth, Hero.GetComponent<HealthComponent>().CurrentMaxHealth));
            Assert.Equal((40, 40), (Hero.GetComponent<ManaComponent>().CurrentMana, Hero.GetComponent<ManaComponent>().CurrentMaxMana));
        }

        [Fact]
        public void APreviewAttackOrADotTickPaysNothingAndRunsNoPerAttackEffects()
        {
            StartPlainBattle();
            // Three passives that react to attacks or item use: a heal on item use, an item-based
            // damage reduction and an extra hit paid with 5 mana.
            foreach (PassiveEffect p in new PassiveEffect[] { Asset<HealOnItemUse>("p", ("healAtMaxQuality", 100f)), Asset<ItemsReduceDamageReceived>("p"),
                Asset<ConvertResourceToExtraHitPassive>("p", ("damage", 10f), ("resourceCost", ResourceTarget.Mana), ("cost", 5f)) })
            {
                UnityEngine.Object.Instantiate(p).ApplyToUnit(Hero);
            }
            // A one-attack +10 buff and an attack-type burn on the hero would both be used up by a
            // real attack.
            Run(StatBuff("buff.up", 10, 1, Buff.BuffDurationType.Attack), Hero, null);
            var dot = new DamageOverTime { DamageAmount = 5, Duration = 2, DurationType = Buff.BuffDurationType.Attack, BuffNameKey = "buff.burn" };
            Run(Asset<DamageOverTimeEffect>("Burn", ("PrimaryTarget", true), ("damageOverTime", dot)), Slime, Hero);
            HealthComponent hp = Tough(Hero);
            // 5000 of a 10000 maximum, so a heal from the item passive would show.
            hp.CurrentHealth = 5000;
            ManaComponent mp = Hero.GetComponent<ManaComponent>();

            // A preview attack with the potion must leave health, mana (30), attack (30) and both
            // buffs as they were.
            Hero.GetComponent<AttackFactoryComponent>().CreateAttack(10, DamageType.Physical, Stat.attack, 1, 1, ResourceTarget.Health, Potion, preview: true);
            Assert.Equal(5000, hp.CurrentHealth);
            Assert.Equal(30, mp.CurrentMana);
            Assert.Equal(30, Attack(Hero));
            Assert.Equal(new[] { "buff.up", "buff.burn" }, Hero.GetComponent<BuffManager>().GetBuffsAndDebuffs().Select(b => b.BuffNameKey));

            // Next a turn-type burn from the hero ticks on the slime. The hero's mana staying at
            // 30 shows the tick did not fire the mana-paid extra hit.
            var burn = new DamageOverTime { DamageAmount = 5, Duration = 2, DurationType = Buff.BuffDurationType.Turn, BuffNameKey = "buff.burn" };
            Run(Asset<DamageOverTimeEffect>("Burn", ("PrimaryTarget", true), ("damageOverTime", burn)), Hero, Slime);
            TurnStarts(Slime);
            Assert.Equal(30, mp.CurrentMana);
        }

        [Fact]
        public void APassiveBuffHooksItsPassiveUntilItEnds()
        {
            StartPlainBattle();
            // Puts a physical-doubling passive on the hero for one turn. A 100-base hit then takes
            // 212 instead of 106, until the hero's next turn start removes it.
            PassiveEffect doubled = Asset<DamageBonusPassive>("Double", ("damageType", DamageType.Physical), ("multiplier", 2f));
            var buff = new PassiveAsBuff { Passive = doubled, Duration = 1, DurationType = Buff.BuffDurationType.Turn, BuffNameKey = "buff.double" };
            Run(Asset<PassiveBuffEffect>("Empower", ("Source", true), ("passiveBuff", buff)), Hero, null);

            Assert.Equal(212, Lost(Hero, Slime, Damage(100, DamageType.Physical)));
            TurnStarts(Hero);
            Assert.Equal(106, Lost(Hero, Slime, Damage(100, DamageType.Physical)));
        }

        /// <summary>
        /// Names every concrete PassiveEffect subclass in its assembly. Each must have an entry in
        /// PassiveCases, or the lookup in the test throws.
        /// </summary>
        public static IEnumerable<object[]> PassiveTypes => typeof(PassiveEffect).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(PassiveEffect)) && !t.IsAbstract).Select(t => new object[] { t.Name });

        /// <summary>
        /// Health the slime loses to a 10-base physical hit from the hero.
        /// </summary>
        static float Hit(GameObject hero, GameObject slime) => Lost(hero, slime, Damage(10, DamageType.Physical));

        /// <summary>
        /// Sets the unit to 5000 of 10000 health, runs the action and returns the health after it,
        /// so heals have room to show.
        /// </summary>
        static float HealthAfter(GameObject hero, Action act)
        {
            HealthComponent hp = Tough(hero);
            hp.CurrentHealth = 5000;
            act();
            return hp.CurrentHealth;
        }

        /// <summary>For each passive: how it is made, whether it goes on the slime, what number it hooks, and which way it moves it.</summary>
        static readonly Dictionary<string, (Func<PassiveEffect> make, bool onSlime, Func<GameObject, GameObject, float> probe, int sign)> PassiveCases =
            new Dictionary<string, (Func<PassiveEffect>, bool, Func<GameObject, GameObject, float>, int)>
        {
            // Only ModifyDamageTaken goes on the slime, since it changes what the slime receives.
            // Sign −1 marks the three passives that lower the probed number (ModifyDamageTaken,
            // CleanseOnHeal, ItemsReduceDamageReceived); the rest must raise it.
            [nameof(DamageBonusPassive)] = (() => Asset<DamageBonusPassive>("p", ("damageType", DamageType.Physical), ("multiplier", 2f)), false, Hit, 1),
            [nameof(ModifyDamageTaken)] = (() => Asset<ModifyDamageTaken>("p", ("affectedTypes", DamageType.Physical), ("damageMultiplier", 0.5f)), true, Hit, -1),
            [nameof(MultiHitDamageBonusPassive)] = (() => Asset<MultiHitDamageBonusPassive>("p", ("perMultiHit", 1f)), false, Hit, 1),
            [nameof(ExtraHitPassive)] = (() => Asset<ExtraHitPassive>("p", ("damage", 10f), ("damageType", DamageType.Physical), ("resourceTarget", ResourceTarget.Health)), false, Hit, 1),
            [nameof(ExtraHitsPerHealthPassive)] = (() => Asset<ExtraHitsPerHealthPassive>("p", ("damage", 5f), ("damageType", DamageType.Physical), ("healthPerHit", 10f)), false, Hit, 1),
            [nameof(ExtraHitsPerManaPassive)] = (() => Asset<ExtraHitsPerManaPassive>("p", ("damage", 5f), ("damageType", DamageType.Physical), ("manaPerHit", 10f)), false, Hit, 1),
            [nameof(ConvertResourceToExtraHitPassive)] = (() => Asset<ConvertResourceToExtraHitPassive>("p", ("damage", 10f), ("damageType", DamageType.Physical),
                ("resourceCost", ResourceTarget.Mana), ("cost", 5f)), false, Hit, 1),
            [nameof(DamageBuffOverTurns)] = (() => Asset<DamageBuffOverTurns>("p", ("startingPercent", 2f)), false, Hit, 1),
            [nameof(ItemDamagePassive)] = (() => Asset<ItemDamagePassive>("p", ("multiplier", 2f), ("itemScaling", false)), false,
                (h, s) => Lost(h, s, Damage(10, DamageType.Physical), Potion), 1),
            [nameof(FireAttacksMakeDoTsPassive)] = (() => Asset<FireAttacksMakeDoTsPassive>("p", ("multiplier", 0.5f), ("duration", 2), ("durationType", Buff.BuffDurationType.Turn),
                ("buffNameKey", "buff.burn")), false, (h, s) => { Run(Damage(10, DamageType.Fire), h, s); return s.GetComponent<BuffManager>().GetBuffsAndDebuffs().Count; }, 1),
            [nameof(HealingBonus)] = (() => Asset<HealingBonus>("p", ("multiplier", 2f)), false, (h, s) => HealthAfter(h, () => Run(Heal(20), h, h)), 1),
            [nameof(CleanseOnHeal)] = (() => Asset<CleanseOnHeal>("p", ("count", 1)), false, (h, s) =>
            {
                // A cleanseable buff, then a self-heal: with the passive the heal cleanses it, so
                // the count of cleanseable buffs falls.
                Run(StatBuff("buff.a", 1, 5, Buff.BuffDurationType.Turn, cleanse: true), h, null);
                Run(Heal(20), h, h);
                return h.GetComponent<BuffManager>().GetCleansableBuffs().Count;
            }, -1),
            [nameof(StatBuffOnHealMade)] = (() => Asset<StatBuffOnHealMade>("p", ("statsToBuff", Stat.attack), ("baseAmount", 5f), ("buffNameKey", "buff.heal")), false,
                (h, s) => { Run(Heal(20), h, h); return Attack(h); }, 1),
            [nameof(HealOnTurn)] = (() => Asset<HealOnTurn>("p", ("multiplier", 10f), ("resourceTarget", ResourceTarget.Health)), false, (h, s) => HealthAfter(h, () => TurnStarts(h)), 1),
            [nameof(HealOnManaSpent)] = (() => Asset<HealOnManaSpent>("p", ("multiplier", 1f)), false, (h, s) => HealthAfter(h, () => h.GetComponent<ManaComponent>().CurrentMana -= 10), 1),
            [nameof(HealOnItemUse)] = (() => Asset<HealOnItemUse>("p", ("healAtMaxQuality", 100f)), false, (h, s) => HealthAfter(h, () => Run(Damage(10, DamageType.Physical), h, s, null, Potion)), 1),
            [nameof(ItemsReduceDamageReceived)] = (() => Asset<ItemsReduceDamageReceived>("p", ("reductionAtMaxQuality", 0.5f)), false, (h, s) =>
            {
                // Big is what the hero loses to the slime's 1000-base hit. Use is the hero hitting
                // with the potion, which starts the reduction.
                float Big() => Lost(s, h, Damage(1000, DamageType.Physical));
                void Use() => Lost(h, s, Damage(10, DamageType.Physical), Potion);
                float plain = Big();
                Use();
                float reduced = Big();
                Assert.InRange(reduced, plain * 0.9f, plain);  // a potion of quality 10 takes off a twentieth
                for (int use = 0; use < 2; use++)  // the reduction ends with the turn, also after a second item use in it
                {
                    Use();
                    Assert.Equal(reduced, Big());
                    TurnStarts(h);
                    Assert.Equal(plain, Big());
                    Use();
                }
                return reduced;
            }, -1),
            [nameof(ManaOnDamageTaken)] = (() => Asset<ManaOnDamageTaken>("p", ("multiplier", 1f)), false, (h, s) =>
            {
                // Mana is zeroed first so the returned value is exactly what one hit gave back.
                h.GetComponent<ManaComponent>().CurrentMana = 0;
                Lost(s, h, Damage(10, DamageType.Physical));
                return h.GetComponent<ManaComponent>().CurrentMana;
            }, 1),
            [nameof(StatBuffOnDamageTaken)] = (() => Asset<StatBuffOnDamageTaken>("p", ("statsToBuff", Stat.defense), ("multiplier", 1f), ("buffNameKey", "buff.hurt"),
                ("buffDescriptionKey", "buff.hurt.text")), false, (h, s) =>
                {
                    // The buff must carry the passive's description key as well as raising
                    // defense.
                    Lost(s, h, Damage(10, DamageType.Physical));
                    Assert.All(h.GetComponent<BuffManager>().GetBuffsAndDebuffs(), b => Assert.Equal("buff.hurt.text", b.BuffDescriptionKey));
                    return Defense(h);
                }, 1),
            [nameof(StatBuffAtDamageOrManaThreshold)] = (() => Asset<StatBuffAtDamageOrManaThreshold>("p", ("statsToBuff", Stat.attack), ("amount", 10f), ("minimumPercent", 0),
                ("maximumPercent", 50), ("buffNameKey", "buff.low")), false, (h, s) =>
                {
                    // 1000 of 10000 is 10% health, inside the 0–50% band, so the buff applies.
                    Tough(h).CurrentHealth = 1000;
                    int low = Attack(h);
                    h.GetComponent<HealthComponent>().CurrentHealth = 10000;  // leaving the threshold ends the buff
                    Assert.Equal(20, Attack(h));
                    return low;
                }, 1),
        };

        /// <summary>
        /// The first combat consumable in the inventory, used as the item in item-based probes.
        /// </summary>
        static Synthesis.Item Potion => Inventory.InventoryObject.Instance.ItemsInInventory.First(i => i is Synthesis.CombatConsumableItem);

        [Theory]
        [MemberData(nameof(PassiveTypes))]
        public void EveryPassiveChangesTheNumberItHooks(string type)
        {
            // before is probed without the passive and after with it. Only the sign of the change
            // is compared with the case's sign.
            var (make, onSlime, probe, sign) = PassiveCases[type];
            StartPlainBattle();
            float before = probe(Hero, Slime);
            UnityEngine.Object.Instantiate(make()).ApplyToUnit(onSlime ? Slime : Hero);
            float after = probe(Hero, Slime);
            Assert.Equal(sign, Math.Sign(after - before));
        }

        /// <summary>
        /// Rows: by default any shared flag runs the effect (First in First|Second runs, First
        /// against Second does not). With exact the flags must be equal. Inverse flips the result,
        /// also together with exact (First against First|Third runs).
        /// </summary>
        [Theory]
        [InlineData(Synergy.First, false, false, Synergy.First | Synergy.Second, true)]
        [InlineData(Synergy.First, false, false, Synergy.Second, false)]
        [InlineData(Synergy.First, true, false, Synergy.First | Synergy.Second, false)]
        [InlineData(Synergy.First | Synergy.Second, true, false, Synergy.First | Synergy.Second, true)]
        [InlineData(Synergy.First, false, true, Synergy.Second, true)]
        [InlineData(Synergy.First, false, true, Synergy.First, false)]
        [InlineData(Synergy.First, true, true, Synergy.First | Synergy.Third, true)]
        public void ASynergyRequiringEffectRunsOnlyWhenTheTeamsFlagsMatch(Synergy required, bool exact, bool inverse, Synergy team, bool runs)
        {
            StartPlainBattle();
            Handler.Players.CurrentSynergy = team;
            var effect = Asset<SynergyRequiringEffect>("Needs", ("requiredSynergy", required), ("exact", exact), ("inverse", inverse), ("effect", Damage(10, DamageType.Physical)));
            // The wrapped 10-base hit only lands when the effect runs, so any health lost means it
            // ran.
            Assert.Equal(runs, Lost(Hero, Slime, effect) > 0);
        }

        [Fact]
        public void SynergyEffectsReplaceOrAddToTheTeamsFlags()
        {
            StartPlainBattle();
            // The players start with First. An additive change ORs in Third, and a non-additive
            // change replaces the flags with Second.
            Assert.Equal(Synergy.First, Handler.Players.CurrentSynergy);
            var add = Asset<ChangeTeamSynergyEffect>("Add", ("targetSynergy", Synergy.Third));
            add.Additive = true;
            Run(add, Hero, null);
            Assert.Equal(Synergy.First | Synergy.Third, Handler.Players.CurrentSynergy);
            Run(Asset<ChangeTeamSynergyEffect>("Set", ("targetSynergy", Synergy.Second)), Hero, null);
            Assert.Equal(Synergy.Second, Handler.Players.CurrentSynergy);

            // An additive random change must keep the Second bit and leave a value from 2 to 15.
            var random = Asset<AddRandomTeamSynergyEffect>("Random");
            random.Additive = true;
            Run(random, Hero, null);
            Assert.True((Handler.Players.CurrentSynergy & Synergy.Second) != 0);
            Assert.InRange((int)Handler.Players.CurrentSynergy, 2, 15);
        }

        [Fact]
        public void XpFollowsTheCurveAndLevelsStopAtTheCap()
        {
            // A copy, so edits leave the shared hero asset alone. A level-1 character needs 125
            // XP, and 1000 XP buys four levels at 125, 158, 199 and 251 (733 in all). That ends at
            // level 5 with 267 left, and LevelUp returns the levels gained.
            Characters.Character c = UnityEngine.Object.Instantiate(Assets.Hero);
            Assert.Equal(125, c.XpForLevel);
            c.Xp = 1000;
            Assert.True(c.LevelUpReady());
            Assert.Equal(4, c.LevelUp());
            Assert.Equal(5, c.Level);
            Assert.Equal(1000 - 125 - 158 - 199 - 251, c.Xp);

            // At MAXLEVEL, XpForLevel is −1 and LevelUp gains nothing, however much XP is held.
            c.Level = Characters.Character.MAXLEVEL;
            c.Xp = 5000;
            Assert.Equal(-1, c.XpForLevel);
            Assert.Equal(0, c.LevelUp());
            Assert.Equal(Characters.Character.MAXLEVEL, c.Level);
        }

        /// <summary>
        /// Rows: base level 1 under a floor of 3 gives 3, base 10 above the floor stays 10, and two
        /// stars turn the floored 3 into 5.
        /// </summary>
        [Theory]
        [InlineData(1, 3, 1, 3)]
        [InlineData(1, 3, 10, 10)]
        [InlineData(2, 3, 1, 5)]
        public void EnemiesTakeTheWorldFloorThenTheStarLevel(int stars, int floor, int baseLevel, int level)
        {
            StartTown();
            DifficultyHandler.StarLevel = stars;
            // Sets the floor on the modifier of the current world level.
            Host.SetField(DifficultyHandler.PossibleWorldModifiers[DifficultyHandler.WorldLevel], "floor", floor);
            Assets.SlimeCharacter.Level = baseLevel;
            StartBattle(false);

            Assert.Equal(level, Slime.GetComponent<CharacterComponent>().OurCharacter.Level);
            // Max health must equal 40 × 1.1^(level/10) truncated; level 3 gives 41.16, so 41. The
            // asset keeping its base level shows the battle's character is a separate object.
            Assert.Equal((int)(40 * Mathf.Pow(1.1f, level / 10f)), Slime.GetComponent<HealthComponent>().CurrentMaxHealth);
            Assert.Equal(baseLevel, Assets.SlimeCharacter.Level);
        }
    }
}
