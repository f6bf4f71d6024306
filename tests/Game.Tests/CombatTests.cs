/*
 * Drives whole combat flows through the running game. A battle starts by messaging the town's
 * encounter with OnTriggerEnter; the tests then press keys, invoke menu buttons and click units
 * with the simulated mouse, advancing frames with Host. CombatTestsBase keeps the current
 * TurnOrderHandler in Handler, and Hero and Slime read its first player and enemy slots, so they
 * only work after StartBattle or a direct assignment. Its effect helpers run an effect's coroutine
 * to completion in one call and measure loss against a 10000 pool, while CombatTests walks jobs C1
 * to C17 and reads private UI state through Peek.
 */
using System.Collections.Generic;
using System.Linq;
using CombatSystem;
using CombatSystem.Encounters;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using Dialog;
using Example;
using LevelSelect.Difficulty;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static Example.Builders;

namespace Game.Tests
{
    /// <summary>Shared steps of the combat tests: a battle started by touching the town's slime, turns, clicks and effects.</summary>
    public abstract class CombatTestsBase : GameTest
    {
        /// <summary>
        /// Set by StartBattle or directly by a test. Once the battle ends the handler object is
        /// destroyed and compares equal to null.
        /// </summary>
        protected TurnOrderHandler Handler;
        /// <summary>
        /// First slot of each team; tests needing a null slot or a second unit read the lists
        /// directly.
        /// </summary>
        protected GameObject Hero => Handler.Players.UnitInstances[0];
        protected GameObject Slime => Handler.Enemies.UnitInstances[0];
        /// <summary>
        /// The town's encounter; its private combatInstance holds the battle once the trigger has
        /// run.
        /// </summary>
        protected EncounterObject Encounter => Town.Encounter.GetComponent<EncounterObject>();

        /// <summary>Starts the town, closes the intro and walks the player into the slime.</summary>
        protected TurnOrderHandler StartBattle(bool startTown = true)
        {
            if (startTown)
            {
                StartTown();
            }
            // Presses Return up to five times while a dialog is open, so the intro cannot block
            // the walk into the slime.
            for (int i = 0; i < 5 && Find<DialogUI>() != null; i++)
            {
                Press(KeyCode.Return, 1);
            }
            // Simulates the physics trigger with the player's collider. The encounter then creates
            // the combat, read back from its private combatInstance field.
            Town.Encounter.SendMessage("OnTriggerEnter", Town.Player.GetComponent<Collider>());
            Handler = Peek<GameObject>(Encounter, "combatInstance").GetComponent<TurnOrderHandler>();
            // One frame lets the battle begin, so the first turn's menu is up when this returns.
            Host.Frame();
            return Handler;
        }

        protected static GameObject Menu(GameObject unit)
        {
            // The menu instance made for the unit's turns; null until it has been created.
            return Peek<GameObject>(unit.GetComponent<CreateMenuOnPlayerTurn>(), "instance");
        }

        protected static PlayerCombatUI Buttons(GameObject unit)
        {
            return Menu(unit).GetComponent<PlayerCombatUI>();
        }

        /// <summary>Hover on a unit, then click it (through the combat camera), as Program.Battle does.</summary>
        protected static void ClickUnit(GameObject unit)
        {
            // A frame passes with the button down and another after release, so targeting sees a
            // hover and then a click.
            Host.MousePosition = unit.transform.position;
            Host.MouseDown(0);
            Host.Frame();
            Host.MouseUp(0);
            Host.Frame();
        }

        /// <summary>Runs frames until it is the unit's turn (its menu shows).</summary>
        protected static void WaitForTurn(GameObject unit, int frames = 200)
        {
            // Stops once the menu exists and is active, or when the frame budget runs out, then
            // asserts it is active.
            for (int i = 0; i < frames && !(Menu(unit) != null && Menu(unit).activeSelf); i++)
            {
                Host.Frame();
            }
            Assert.True(Menu(unit).activeSelf);
        }

        protected static List<PlayerSkillUIElement> OpenSkills(GameObject unit)
        {
            // Opening the skills hides the main menu. The list is read in on-screen order from the
            // skill menu's element parent.
            Buttons(unit).SkillsButton.onClick.Invoke();
            GameObject skills = Peek<GameObject>(unit.GetComponent<CreateSkillMenuAction>(), "instance");
            return Children(Peek<Transform>(skills.GetComponent<PlayerSkillUI>(), "elementParent")).Select(e => e.GetComponent<PlayerSkillUIElement>()).ToList();
        }

        /// <summary>Runs an effect to its end, as an action's EffectList does.</summary>
        protected static void Run(ActionEffectScriptableObject effect, GameObject source, GameObject primary, List<GameObject> others = null, Synthesis.Item item = null)
        {
            // Defaults to a no-op completion callback and an empty list of other targets. MoveNext
            // is called until the coroutine ends, so every step runs synchronously and yielded
            // waits are passed over.
            var routine = ((IActionEffect)effect).Action(source, primary, others ?? new List<GameObject>(), () => { }, item);
            while (routine.MoveNext())
            {
            }
        }

        /// <summary>Gives the unit a large health pool so hits can be measured, and returns its health component.</summary>
        protected static HealthComponent Tough(GameObject unit)
        {
            HealthComponent health = unit.GetComponent<HealthComponent>();
            // The maximum is set before the current value, so current never exceeds the maximum
            // even for a moment.
            health.CurrentMaxHealth = 10000;
            health.CurrentHealth = 10000;
            return health;
        }

        /// <summary>The health the target loses to the effect.</summary>
        protected static int Lost(GameObject source, GameObject target, ActionEffectScriptableObject effect, Synthesis.Item item = null)
        {
            // Resetting the target to 10000 first makes the result independent of earlier damage.
            HealthComponent health = Tough(target);
            Run(effect, source, target, null, item);
            return 10000 - health.CurrentHealth;
        }

        protected static int Attack(GameObject unit) => unit.GetComponent<StatsComponent>().UnitStats.Attack;

        protected static int Defense(GameObject unit) => unit.GetComponent<StatsComponent>().UnitStats.Defense;
    }

    /// <summary>One test per combat job (C1..C17), driven from its start to what the player sees or keeps.</summary>
    public class CombatTests : CombatTestsBase
    {
        [Fact]
        public void C1_TouchingAnEnemyStartsTheBattle()
        {
            StartTown();
            // Three stars lift the level-1 slime to 6 in battle while the asset keeps level 1. The
            // town player is hidden and the hero's menu is up.
            DifficultyHandler.StarLevel = 3;
            StartBattle(false);

            Assert.False(Town.Player.activeSelf);
            Assert.NotNull(Handler.GetComponentInChildren<CombatCanvasHUD>());
            Assert.Equal(PlayerParty().ActiveCharacters.Count, Handler.Players.UnitInstances.Count);
            Assert.Equal("char.hero", Hero.name);
            Assert.Single(Handler.Enemies.UnitInstances);
            Assert.Equal(6, Slime.GetComponent<CharacterComponent>().OurCharacter.Level);
            Assert.Equal(1, Assets.SlimeCharacter.Level);
            Assert.True(Menu(Hero).activeSelf);
        }

        [Fact]
        public void C2_KeyBStartsTheTestBattleAndItRunsToItsEnd()
        {
            // Builds a test-combat scene by hand around TestCombatStart. Until B is pressed the
            // handler has no units.
            GameObject combat = Object.Instantiate(Prefabs.CombatPrefab);
            Object.Instantiate(Prefabs.CombatCanvas, combat.transform);
            GameObject scene = SceneObj("TestCombat", Vector3.zero);
            EncounterObject encounter = Add<EncounterObject>(scene, ("xpUIPrefab", Prefabs.XPUI), ("lootUIPrefab", Prefabs.CollectionNodeUI), ("levelUpUIPrefab", Prefabs.LevelUpUI));
            TestCombatStart start = Add<TestCombatStart>(scene, ("handler", combat.GetComponent<TurnOrderHandler>()), ("encounter", encounter));
            start.PlayerCharacters = L(Assets.Hero);
            start.EnemyChracters = L(Assets.SlimeCharacter);
            scene.SetActive(true);
            Host.Frame();
            Assert.Empty(combat.GetComponent<TurnOrderHandler>().AllUnits);

            Press(KeyCode.B, 1);
            Handler = combat.GetComponent<TurnOrderHandler>();
            Assert.Equal(new[] { "char.hero", "char.slime" }, Handler.AllUnits.Select(u => u.name));
            // After the fight comes the XP screen, then Return to loot and two more Returns to
            // close it. The test scene object is then destroyed.
            FightToEnd();

            Assert.NotNull(Find<XPUI>());
            Press(KeyCode.Return, 1);
            Assert.NotNull(Find<Overworld.UI.CollectionNodeUI>());
            Press(KeyCode.Return, 2);
            Assert.True(scene == null);
        }

        [Fact]
        public void C3_UnitsActByTurnIndexAndSpeedAndTheQueueShows()
        {
            StartBattle();
            var order = new List<string>();
            Hero.GetComponent<UnitTurnTakingInterface>().OnTurnStart += u => order.Add(u.name);
            Slime.GetComponent<UnitTurnTakingInterface>().OnTurnStart += u => order.Add(u.name);
            // Turn-queue icons show the hero then the slime, with the third slot disabled.
            var faces = Peek<List<TurnOrderFaceIcon>>(Handler.GetComponentInChildren<TurnOrderUI>(), "faceIcons").Select(f => Peek<UnityEngine.UI.Image>(f, "faceIcon")).ToList();
            Assert.Equal(new[] { Assets.Hero.CombatFaceIcon, Assets.SlimeCharacter.CombatFaceIcon }, faces.Take(2).Select(f => f.sprite));
            Assert.False(faces[2].enabled);

            // Choosing the attack previews the queue: the hero's icon moves behind the slime's,
            // into slot 2.
            Buttons(Hero).AttackButton.onClick.Invoke();
            Assert.Equal(Assets.SlimeCharacter.CombatFaceIcon, faces[1].sprite);
            Assert.Equal(Assets.Hero.CombatFaceIcon, faces[2].sprite);
            ClickUnit(Slime);
            WaitForTurn(Hero);

            // Only turns after the attack are recorded: the slime's, then the hero's, whose turn
            // index is back at its default delay.
            Assert.Equal(new[] { "char.slime", "char.hero" }, order);
            Assert.Equal(Hero.GetComponent<UnitTurnTakingInterface>().DefaultTurnDelay, Peek<int>(Hero.GetComponent<UnitTurnTakingInterface>(), "currentTurnIndex"));
        }

        [Fact]
        public void C4_TheSkillMenuListsSkillsGreyedWhenUnusableAndEscapeReturns()
        {
            StartTown();
            // The player unit prefab is edited before the battle: the attack now costs 10 mana and
            // run has no action.
            CreateMenuOnPlayerTurn turnMenu = Prefabs.PlayerUnit.GetComponent<CreateMenuOnPlayerTurn>();
            turnMenu.AttackAction = MakeAction("skill.big", Target(TargetRestriction.TargetType.SingleEnemy), Effects(Damage(10, CombatSystem.Attack.DamageType.Physical)), 10);
            turnMenu.RunAction = null;
            StartBattle(false);
            // With 6 mana, skills costing 10, 5, 5 and 8 show as unusable, usable, usable and
            // unusable.
            Hero.GetComponent<ManaComponent>().CurrentMana = 6;
            List<PlayerSkillUIElement> skills = OpenSkills(Hero);
            Assert.False(Menu(Hero).activeSelf);
            Assert.Equal(new[] { "skill.fireball", "skill.mend", "skill.bash", "skill.splash" }, skills.Select(s => s.NameField.GetComponent<I2.Loc.Localize>().Term));
            Assert.Equal(new[] { "10", "5", "5", "8" }, skills.Select(s => s.CostField.text));
            Assert.Equal(new[] { false, true, true, false }, skills.Select(s => s.Button.interactable));
            Press(KeyCode.Escape, 1);
            Assert.True(Menu(Hero).activeSelf);

            Buttons(Hero).AttackButton.onClick.Invoke();  // not usable with 6 mana
            Buttons(Hero).RunButton.onClick.Invoke();  // no action assigned
            Assert.True(Menu(Hero).activeSelf);
        }

        [Fact]
        public void C4_ACombatItemsUsesRunDownAndItLeavesTheInventory()
        {
            StartBattle();
            // The potion has two uses. The first leaves it with one use and still in the
            // inventory; the second removes it.
            var potion = (Synthesis.CombatConsumableItem)Inventory.InventoryObject.Instance.ItemsInInventory.Single(i => i is Synthesis.CombatConsumableItem);
            PickPotion();
            // The first Escape leaves targeting for the item list. The second closes the list and
            // brings back the turn menu.
            Press(KeyCode.Escape, 1);
            Assert.True(Find<CombatItemUI>().gameObject.activeSelf);
            Press(KeyCode.Escape, 1);
            Assert.Null(Find<CombatItemUI>());
            Assert.True(Menu(Hero).activeSelf);
            UsePotion();
            Assert.Equal(1, potion.Uses);
            Assert.Contains(potion, Inventory.InventoryObject.Instance.ItemsInInventory);
            // The second use has to wait for the hero's next turn.
            WaitForTurn(Hero);
            UsePotion();
            Assert.DoesNotContain(potion, Inventory.InventoryObject.Instance.ItemsInInventory);
        }

        void UsePotion()
        {
            PickPotion();
            ClickUnit(Hero);
        }

        /// <summary>Opens the item list, lets it run a frame, and picks the potion: targeting starts.</summary>
        void PickPotion()
        {
            // The frame lets the list fill before its single element, the potion, is read and
            // picked.
            Buttons(Hero).ItemsButton.onClick.Invoke();
            Host.Frame();
            GameObject element = Children(Peek<Transform>(Find<CombatItemUI>(), "ingredientElementParent")).Single();
            Assert.Equal("item.potion", element.GetComponent<Inventory.UI.InventoryItemElement>().TargetInventoryItem.NameKey);
            element.GetComponent<Inventory.UI.InventoryItemElement>().Button.onClick.Invoke();
        }

        [Fact]
        public void C5_TargetingHoversAllowsOnlyFittingUnitsAndEscapeUndoes()
        {
            StartTown();
            // A 5-damage quake on primary and secondary targets, added as the fifth skill with
            // target type All.
            DamageEffect quake = Asset<DamageEffect>("Quake", ("PrimaryTarget", true), ("SecondaryTargets", true), ("damageType", CombatSystem.Attack.DamageType.Physical), ("baseDamage", 5));
            Assets.Hero.Skills.Add(new Characters.CharacterSkill { TargetUnitAction = MakeAction("skill.quake", Target(TargetRestriction.TargetType.All), Effects(quake)) });
            StartBattle(false);
            Buttons(Hero).AttackButton.onClick.Invoke();
            Host.MousePosition = Slime.transform.position;
            Host.Frame();
            // Hovering the slime while choosing the attack's target shows a highlight zone.
            Assert.NotNull(Peek<GameObject>(Hero.GetComponent<PlayerTargetting>(), "highlightZoneInstance"));

            // A single-enemy attack ignores a click on the hero: targeting goes on and the hero
            // keeps 100. Escape then cancels without touching the slime's 40.
            ClickUnit(Hero);
            Assert.True(PlayerTargetting.CurrentlySelecting);
            Assert.Equal(100, Hero.GetComponent<HealthComponent>().CurrentHealth);
            Press(KeyCode.Escape, 1);
            Assert.False(PlayerTargetting.CurrentlySelecting);
            Assert.True(Menu(Hero).activeSelf);
            Assert.Equal(40, Slime.GetComponent<HealthComponent>().CurrentHealth);

            Slime.GetComponent<HealthComponent>().CurrentHealth = 28;
            // Skill 1 is mend, which refuses the enemy, so neither the slime's 28 health nor the
            // 30 mana change.
            OpenSkills(Hero)[1].Button.onClick.Invoke();
            ClickUnit(Slime);
            Assert.True(PlayerTargetting.CurrentlySelecting);
            Assert.Equal((28, 30), (Slime.GetComponent<HealthComponent>().CurrentHealth, Hero.GetComponent<ManaComponent>().CurrentMana));

            Press(KeyCode.Escape, 1);
            OpenSkills(Hero)[4].Button.onClick.Invoke();
            ClickUnit(Hero);  // 'All' reaches both teams, past the party's empty slots
            Assert.True(Hero.GetComponent<HealthComponent>().CurrentHealth < 100);
            Assert.True(Slime.GetComponent<HealthComponent>().CurrentHealth < 28);
        }

        [Fact]
        public void C6_ASkillPaysItsManaRunsItsEffectsAndEndsTheTurnWithItsDelay()
        {
            StartBattle();
            // Skill 0 is fireball at 10 mana.
            OpenSkills(Hero)[0].Button.onClick.Invoke();
            ClickUnit(Slime);

            Assert.Equal(20, Hero.GetComponent<ManaComponent>().CurrentMana);
            // The expected loss is (int)(15 × 1.2 × 1.5^((attack − defense)/100)) of the slime's
            // 40, and mana falls from 30 to 20.
            Assert.Equal(40 - (int)(15f * 1.2f * Mathf.Pow(1.5f, Attack(Hero) / 100f - Defense(Slime) / 100f)), Slime.GetComponent<HealthComponent>().CurrentHealth);
            Assert.Equal(Hero.GetComponent<UnitTurnTakingInterface>().DefaultTurnDelay, Peek<int>(Hero.GetComponent<UnitTurnTakingInterface>(), "currentTurnIndex"));
        }

        [Fact]
        public void C7_AnAttackDamagesShowsTextAndAnEnemyAtZeroIsRemoved()
        {
            StartBattle();
            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(Slime);
            // The basic attack deals (int)(10 × 1.1 × 1.5^((attack − defense)/100)), shown as
            // floating text "-N HP".
            int damage = (int)(10f * 1.1f * Mathf.Pow(1.5f, Attack(Hero) / 100f - Defense(Slime) / 100f));
            Assert.Equal(40 - damage, Slime.GetComponent<HealthComponent>().CurrentHealth);
            Assert.Contains(FindAll<FloatingCombatText>(), t => Peek<UnityEngine.UI.Text>(t, "primaryText").text == "-" + damage + " HP");

            WaitForTurn(Hero);
            GameObject slime = Slime;
            // At 3 health the next attack kills. The handler may already be destroyed when the
            // battle ends, hence the null check, and the slime object is destroyed too.
            slime.GetComponent<HealthComponent>().CurrentHealth = 3;
            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(slime);
            Assert.Empty(Handler == null ? new List<GameObject>() : Handler.Enemies.UnitInstances);
            Assert.True(slime == null);
        }

        [Fact]
        public void C8_AHealThatTargetsTheDeadRevivesHealthAndMana()
        {
            StartTown();
            AdventureParty.PlayerParty.Instance.SetSlot(1, Assets.MageMember);
            HealEffect revive = Asset<HealEffect>("Revive", ("PrimaryTarget", true), ("resourceTarget", ResourceTarget.Health | ResourceTarget.Mana), ("baseHealing", 20), ("targetsDead", true));
            // Revive as the fifth skill, restoring 20 health and 20 mana to a dead ally.
            Assets.Hero.Skills.Add(new Characters.CharacterSkill { TargetUnitAction = MakeAction("skill.revive", Target(TargetRestriction.TargetType.SingleAlly, 0, true), Effects(revive)) });
            StartBattle(false);
            GameObject mage = Handler.Players.UnitInstances[1];
            mage.GetComponent<ManaComponent>().CurrentMana = 0;
            // Zero health alone puts the mage on the dead list at once.
            mage.GetComponent<HealthComponent>().CurrentHealth = 0;
            Assert.Contains(mage, Handler.Players.DeadUnitInstances);

            OpenSkills(Hero)[4].Button.onClick.Invoke();
            ClickUnit(mage);

            // Both resources go from 0 to 20 and the mage leaves the dead list.
            Assert.Equal(20, mage.GetComponent<HealthComponent>().CurrentHealth);
            Assert.Equal(20, mage.GetComponent<ManaComponent>().CurrentMana);
            Assert.DoesNotContain(mage, Handler.Players.DeadUnitInstances);
        }

        [Fact]
        public void C9_ASelfBuffRaisesAttackShowsAnIconAndEndsAfterItsTurns()
        {
            StartTown();
            // Rally gives +10 attack to its user for 2 turns. Self targeting applies it on the
            // menu click, with no unit click.
            StatBuffEffect rally = Asset<StatBuffEffect>("Rally", ("Source", true), ("stats", Characters.Stats.Stat.attack), ("baseValue", 10f), ("duration", 2),
                ("durationType", Buff.BuffDurationType.Turn), ("buffNameKey", "buff.rally"));
            Assets.Hero.Skills.Add(new Characters.CharacterSkill { TargetUnitAction = MakeAction("skill.rally", Target(TargetRestriction.TargetType.Self), Effects(rally)) });
            StartBattle(false);
            int attack = Attack(Hero);

            OpenSkills(Hero)[4].Button.onClick.Invoke();
            Assert.Equal(attack + 10, Attack(Hero));
            // At the next hero turn one tick is used, and the buff's icon still shows in the first
            // frontline status. The tick after that ends the buff and removes the icon.
            WaitForTurn(Hero);
            UnitCombatStatusUI status = Peek<Transform>(Handler.GetComponentInChildren<CombatCanvasHUD>(), "frontlineParent").GetChild(0).GetComponent<UnitCombatStatusUI>();
            Assert.Single(Peek<List<GameObject>>(status, "buffIconInstances"));
            Assert.Equal(attack + 10, Attack(Hero));

            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(Slime);
            WaitForTurn(Hero);
            Assert.Equal(attack, Attack(Hero));
            Assert.Empty(Peek<List<GameObject>>(status, "buffIconInstances"));
        }

        [Fact]
        public void C10_AnEquipmentTraitsPassiveRaisesTheDamageDealt()
        {
            StartTown();
            // With passives cleared and the sword equipped, the expected loss uses the hero's
            // attack as the battle sees it, so the gain must show in that stat.
            Assets.Hero.Passives = new List<CombatSystem.Units.PassiveEffects.PassiveEffect>();
            Assets.Hero.EquipmentSlots[0].Equipment = Assets.Sword;
            StartBattle(false);

            OpenSkills(Hero)[0].Button.onClick.Invoke();
            ClickUnit(Slime);

            Assert.Equal(40 - (int)(15f * 1.2f * Mathf.Pow(1.5f, Attack(Hero) / 100f - Defense(Slime) / 100f)), Slime.GetComponent<HealthComponent>().CurrentHealth);
        }

        [Fact]
        public void C11_SynergyEffectRunsOnlyWhileTheTeamMatchesAndTheUIShowsIt()
        {
            StartTown();
            SynergyRequiringEffect strike = Asset<SynergyRequiringEffect>("Strike", ("requiredSynergy", Synergy.First), ("effect", Damage(10, CombatSystem.Attack.DamageType.Physical)));
            ChangeTeamSynergyEffect shift = Asset<ChangeTeamSynergyEffect>("Shift", ("targetSynergy", Synergy.Second));
            // Strike comes before shift in the effect list, so the first use still hits under
            // First and then switches to Second.
            Assets.Hero.Skills.Add(new Characters.CharacterSkill { TargetUnitAction = MakeAction("skill.shift", Target(TargetRestriction.TargetType.SingleEnemy), Effects(strike, shift)) });
            StartBattle(false);
            // Synergy icons are white for the active flag and black otherwise; the team starts
            // with First.
            var icons = Peek<List<PlayerSynergyUIElement>>(Handler.GetComponent<PlayerSynergyUI>(), "elements").Select(e => Peek<UnityEngine.UI.Image>(e, "icon")).ToList();
            Assert.Equal(new[] { Color.white, Color.black }, icons.Take(2).Select(i => i.color));

            OpenSkills(Hero)[4].Button.onClick.Invoke();
            ClickUnit(Slime);
            int afterFirst = Slime.GetComponent<HealthComponent>().CurrentHealth;
            Assert.True(afterFirst < 40);
            Assert.Equal(Synergy.Second, Handler.Players.CurrentSynergy);
            Assert.Equal(new[] { Color.black, Color.white }, icons.Take(2).Select(i => i.color));

            WaitForTurn(Hero);
            OpenSkills(Hero)[4].Button.onClick.Invoke();
            ClickUnit(Slime);
            // The second use leaves the slime's health unchanged, as Second no longer matches.
            Assert.Equal(afterFirst, Slime.GetComponent<HealthComponent>().CurrentHealth);
        }

        [Fact]
        public void C12_TheEnemyTreePicksAPlayerAndAttacksIt()
        {
            StartBattle();
            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(Slime);
            WaitForTurn(Hero);

            // The slime's behaviour-tree blackboard shows it chose the hero and cleared its turn
            // flag.
            var board = Slime.GetComponent<NodeCanvas.Framework.Blackboard>();
            Assert.Same(Hero, board.GetValue<GameObject>("primaryTarget"));
            Assert.False(board.GetValue<bool>("myTurn"));
            // The hero lost (int)(8 × 1.5^((slime attack − hero defense)/100)) of 100.
            Assert.Equal(100 - (int)(8f * Mathf.Pow(1.5f, Attack(Slime) / 100f - Defense(Hero) / 100f)), Hero.GetComponent<HealthComponent>().CurrentHealth);
        }

        [Fact]
        public void C12_SimpleTestEnemyWaitsASecondAndEndsItsTurn()
        {
            // A test enemy prefab without a logic tree is put into the slime encounter's
            // character, so the slime runs the test logic.
            GameObject unit = Object.Instantiate(Prefabs.EnemyUnit, PrefabHolder);
            unit.AddComponent<CombatSystem.Units.EnemyLogic.SimpleTestEnemyLogic>();
            Characters.Character dummy = Object.Instantiate(Assets.SlimeCharacter);
            dummy.CombatPrefab = unit;
            Host.SetField(dummy, "logicTree", null);
            Host.SetField(Assets.Slime, "character", dummy);
            StartBattle();
            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(Slime);

            // After 10 frames the enemy is still waiting. By 25 the hero's turn is back, and the
            // hero took no damage.
            Host.Frames(10);
            Assert.False(Menu(Hero).activeSelf);
            Host.Frames(15);
            Assert.True(Menu(Hero).activeSelf);
            Assert.Equal(100, Hero.GetComponent<HealthComponent>().CurrentHealth);
        }

        [Fact]
        public void C13_RunEndsTheBattleAndReloadsTheZone()
        {
            StartBattle();
            TownScene before = Town;
            // Running leaves over two frames: a new town scene is loaded, the handler is destroyed
            // and the town player shows again.
            Buttons(Hero).RunButton.onClick.Invoke();
            Host.Frames(2);

            Assert.NotSame(before, Town);
            Assert.Equal("townLevel", SceneManager.GetActiveScene().name);
            Assert.True(Handler == null);
            Assert.True(Town.Player.activeSelf);
        }

        [Fact]
        public void C14_WinningGivesXpLevelUpsLootAndMoneyThenThePlayerIsBack()
        {
            StartBattle();
            // At one health the first attack wins. The 150 XP earned gives level 2 with 25 left
            // over.
            Slime.GetComponent<HealthComponent>().CurrentHealth = 1;
            FightToEnd();

            Assert.Equal(2, Assets.Hero.Level);
            Assert.Equal(150 - 125, Assets.Hero.Xp);
            Assert.NotNull(Find<XPUI>());
            Press(KeyCode.Return, 1);
            LevelUpUI levelUp = Find<LevelUpUI>();
            // The frames let the level-up screen fill in its level row.
            Host.Frames(20);
            Assert.Equal("2", Peek<UnityEngine.UI.Text>(Peek<LevelUpElement>(levelUp, "levelElement"), "statValueField").text);
            Press(KeyCode.Return, 1);
            var loot = Children(Peek<Transform>(Find<Overworld.UI.CollectionNodeUI>(), "ingredientElementParent")).Select(e => e.GetComponent<Inventory.UI.InventoryItemElement>().TargetInventoryItem).ToList();
            Assert.NotEmpty(loot);
            Assert.Equal(120, AdventureParty.Currencies.Money);
            int closes = 0;
            // Counts menu closes through the escape handler.
            Find<Overworld.UI.CollectionNodeUI>().GetComponent<Library.UI.EscapeToBack>().OnEscape += () => closes++;
            Press(KeyCode.Return, 2);

            Assert.Equal(1, closes);  // claiming the last item closes the menu: Claim All must not close it again
            Assert.True(Town.Player.activeSelf);
            Assert.True(Unlocks.UnlockManager.Unlocked("battle.won"));
            Assert.All(loot, i => Assert.Contains(i, Inventory.InventoryObject.Instance.ItemsInInventory));
        }

        [Fact]
        public void C14_EscapeOnTheXpScreenFinishesItOnce()
        {
            StartBattle();
            Slime.GetComponent<HealthComponent>().CurrentHealth = 1;
            FightToEnd();
            // Escape closes the XP screen without opening the loot. Return then opens a single
            // loot screen, and the money is paid only once.
            Press(KeyCode.Escape, 1);
            Assert.Empty(FindAll<Overworld.UI.CollectionNodeUI>());
            Press(KeyCode.Return, 1);

            Assert.Single(FindAll<Overworld.UI.CollectionNodeUI>());
            Assert.Equal(120, AdventureParty.Currencies.Money);
        }

        [Fact]
        public void C15_WhenAllPlayersDieTheTownIsLoaded()
        {
            StartBattle();
            TownScene before = Town;
            // The dead list is captured now because the handler is gone by the end. The hero at 1
            // health dies to the slime's reply, and up to 50 frames run until the town is
            // replaced.
            List<GameObject> dead = Handler.Players.DeadUnitInstances;
            Hero.GetComponent<HealthComponent>().CurrentHealth = 1;
            Buttons(Hero).AttackButton.onClick.Invoke();
            ClickUnit(Slime);
            for (int i = 0; i < 50 && Town == before; i++)
            {
                Host.Frame();
            }

            Assert.Equal(3, dead.Count);
            Assert.NotSame(before, Town);
            Assert.Equal("townLevel", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void C16_TheHudShowsHpMpTheInspectedUnitItsDetailsAndTurnMarkers()
        {
            StartBattle();
            CombatCanvasHUD hud = Handler.GetComponentInChildren<CombatCanvasHUD>();
            UnitCombatStatusUI status = Peek<Transform>(hud, "frontlineParent").GetChild(0).GetComponent<UnitCombatStatusUI>();
            // The first frontline status shows 100 health and 30 mana.
            Assert.Equal("100", Peek<UnityEngine.UI.Text>(status, "healthText").text);
            Assert.Equal("30", Peek<UnityEngine.UI.Text>(status, "manaText").text);
            Assert.NotEmpty(Hero.GetComponentsInChildren<ParticleSystem>());

            // A burn with no damage set puts only an icon on the slime. Inspecting the slime shows
            // its 40 health and that icon, and the expanded view shows the icon, name key and
            // 40/40.
            var burn = new CombatSystem.Units.UnitComponents.BuffsAndDebuffs.DamageOverTime { Icon = Spr("buff.burn"), Duration = 2, DurationType = Buff.BuffDurationType.Turn, BuffNameKey = "buff.burn" };
            Run(Asset<DamageOverTimeEffect>("Burn", ("PrimaryTarget", true), ("damageOverTime", burn)), Hero, Slime);
            ClickUnit(Slime);
            UnitCombatStatusUI inspect = Peek<UnitCombatStatusUI>(hud, "inspectUI");
            Assert.Equal("40", Peek<UnityEngine.UI.Text>(inspect, "healthText").text);
            Assert.Same(burn.Icon, Peek<List<GameObject>>(inspect, "buffIconInstances").Single().GetComponent<UnityEngine.UI.Image>().sprite);
            Peek<UnityEngine.UI.Button>(inspect, "expansionButton").onClick.Invoke();
            ExpandedUnitCombatStatusUI expanded = hud.GetComponentInChildren<ExpandedUnitCombatStatusUI>();
            Assert.Same(burn.Icon, Peek<Transform>(expanded, "buffIconParent").GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite);
            Assert.Equal("char.slime", Peek<UnityEngine.UI.Text>(expanded, "nameField").GetComponent<I2.Loc.Localize>().Term);
            Assert.Equal("40/40", Peek<UnityEngine.UI.Text>(expanded, "totalHealth").text);

            // Fireball spends 10 mana, and the status text follows to 20.
            OpenSkills(Hero)[0].Button.onClick.Invoke();
            ClickUnit(Slime);
            Assert.Equal("20", Peek<UnityEngine.UI.Text>(status, "manaText").text);
            Assert.NotEmpty(FindAll<FloatingCombatText>());
        }

        [Fact]
        public void C17_HealthAndManaCarryOverIntoTheNextBattle()
        {
            StartBattle();
            OpenSkills(Hero)[0].Button.onClick.Invoke();
            ClickUnit(Slime);
            WaitForTurn(Hero);
            int health = Hero.GetComponent<HealthComponent>().CurrentHealth;
            // Tracks the hero's health up to the moment the battle is left.
            Hero.GetComponent<HealthComponent>().OnHealthChange += (unit, old, now) => health = now;
            Buttons(Hero).RunButton.onClick.Invoke();
            Host.Frames(2);
            // Damaged by one slime turn but alive.
            Assert.InRange(health, 1, 99);

            // The next battle starts with the same health and the 20 mana left after the fireball.
            StartBattle(false);
            Assert.Equal(health, Hero.GetComponent<HealthComponent>().CurrentHealth);
            Assert.Equal(20, Hero.GetComponent<ManaComponent>().CurrentMana);
        }

        /// <summary>On each turn of the first player, attacks the first enemy, until the battle ends.</summary>
        void FightToEnd()
        {
            // Runs frames until the handler is destroyed, at most 1000. On each frame where the
            // first player's menu is up, it attacks the first live enemy.
            for (int i = 0; i < 1000 && Handler != null; i++)
            {
                Host.Frame();
                GameObject player = Handler == null ? null : Handler.Players.UnitInstances[0];
                if (player != null && Menu(player) != null && Menu(player).activeSelf)
                {
                    Buttons(player).AttackButton.onClick.Invoke();
                    ClickUnit(Handler.Enemies.UnitInstances.First(e => e != null));
                }
            }
            Assert.True(Handler == null);
        }

        static AdventureParty.PlayerParty PlayerParty() => AdventureParty.PlayerParty.Instance;
    }
}
