/*
 * Holds a character's data as a project asset and turns it into a combat unit. Stats are built in
 * layers: BaseStats are scaled by level into LeveledStats, then equipment bonuses are added into
 * CurrentStats, and SetCurrentStats rebuilds both each time it runs. Experience collects in Xp,
 * and LevelUp converts it into levels against the XpForLevel curve. ApplyToUnit is the entry point
 * for combat: it binds the character to the unit's components, rebuilds stats, and applies
 * passives from the character and its equipment. It then adds skill actions and the behaviour
 * tree.
 */
using System.Collections.Generic;
using UnityEngine;
using NodeCanvas.BehaviourTrees;
using Inventory;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using LevelSelect.Difficulty;
using Synthesis;
using Synthesis.Traits;
using Synthesis.Traits.EquipmentTraits;

namespace Characters
{
    /// <summary>
    /// This is a data storage object, can be created onto disk by right clicking in the project menu
    /// </summary>
    [CreateAssetMenu(menuName = "Characters/Character")]
    public class Character : ScriptableObject
    {
        [SerializeField]
        public string CharacterNameKey;
        [SerializeField] Sprite combatFaceIcon;
        [SerializeField] GameObject combatPrefab;
        [SerializeField] GameObject modelPrefab;
        [SerializeField] private BehaviourTree logicTree;

        #region Levelling
        [SerializeField] int level;
        /// <summary>
        /// Level cap: at this level XpForLevel returns -1 and LevelUp grants no further levels.
        /// </summary>
        public const int MAXLEVEL = 100;
        public Sprite CombatFaceIcon { get { return combatFaceIcon; } set { combatFaceIcon = value; } }
        public GameObject CombatPrefab { get { return combatPrefab; } set { combatPrefab = value; } }
        public GameObject ModelPrefab { get { return modelPrefab; } set { modelPrefab = value; } }
        public int Level { get { return level; } set { level = value; } }

        [SerializeField] int xp;
        /// <summary>
        /// Xp is not stored in level, it's stored here
        /// </summary>
        public int Xp { get { return xp; } set { xp = value; } }
        /// <summary>
        /// Checks level to level if level up is possible
        /// </summary>
        /// <returns></returns>
        public bool LevelUpReady()
        {
            // The cap is checked first because XpForLevel is -1 at MAXLEVEL, which any
            // non-negative Xp would exceed.
            return Level != MAXLEVEL && Xp >= XpForLevel;
        }
        public int XpForLevel
        {
            get
            {
                if (Level == MAXLEVEL)
                {
                    return -1;
                }

                // Level / 20f is float division, so the cost rises smoothly: level 0 needs 100,
                // level 10 needs 100^1.5 = 1000 and level 20 needs 10000. The double result is
                // clamped to int.MaxValue before the cast, which takes effect from around level 74
                // upward.
                return (int)System.Math.Min((double)Mathf.Pow(100, 1 + Level / 20f), int.MaxValue);
            }
        }

        /// <summary>
        /// Levels up the character as many times as necessary and returns the number of levels gained
        /// </summary>
        /// <returns>The amount of levels gained</returns>
        public int LevelUp()
        {
            int levelUps = 0;
            // The loop lets one large XP award grant several levels, and XpForLevel is read again
            // on each pass because it grows with Level. Example: level 0 with Xp 1200 pays 100,
            // 125, 158, 199, 251 and 316 to reach level 6. That leaves about 51, short of the
            // roughly 398 needed next.
            while (Xp >= XpForLevel)
            {
                // At the cap XpForLevel is -1, so the loop condition stays true; this break is
                // what ends the loop, and any leftover Xp is left untouched.
                if (Level == MAXLEVEL)
                {
                    break;
                }
                levelUps++;
                // The cost is read before Level++, so the XP paid is the cost of the level being
                // left.
                Xp -= XpForLevel;
                Level++;
            }
            return levelUps;
        }


        [SerializeField] private Stats baseStats;
        public Stats BaseStats { get { return baseStats; } set { baseStats = value; } }
        private Stats leveledStats; //no serialization, will only exist because of a copy of base
        public Stats LeveledStats { get { return leveledStats; } set { leveledStats = value; } }
        private Stats currentStats; //true stats, including equipment. no serialization, will only exist because of a copy of base
        public Stats CurrentStats { get { return currentStats; } set { currentStats = value; } }


        [SerializeField] private List<EquipmentSlot> equipmentSlots;
        /// <summary>
        /// Assigning a new list rebuilds CurrentStats at once so its bonuses take effect; adding to
        /// or removing from the existing list does not run this setter.
        /// </summary>
        public List<EquipmentSlot> EquipmentSlots { get { return equipmentSlots; } set { equipmentSlots = value; SetCurrentStats(); } }

        void SetLeveledStats()
        {
            // The instance is created on first use and reused afterwards, so each later call
            // overwrites the same Stats object in place.
            if (LeveledStats == null)
            {
                LeveledStats = ScriptableObject.CreateInstance(typeof(Stats)) as Stats;
            }
            // Each stat is base × growth^(Level/10), truncated to int. Example: Attack 50 with
            // AttackGrowth 1.1 at level 20 gives 50 × 1.21 = 60.5, stored as 60.
            LeveledStats.Attack = (int)(baseStats.Attack * Mathf.Pow(baseStats.AttackGrowth, Level / 10.0f));
            LeveledStats.Defense = (int)(baseStats.Defense * Mathf.Pow(baseStats.DefenseGrowth, Level / 10.0f));
            LeveledStats.Speed = (int)(baseStats.Speed * Mathf.Pow(baseStats.SpeedGrowth, Level / 10.0f));
            LeveledStats.Health = (int)(baseStats.Health * Mathf.Pow(baseStats.HealthGrowth, Level / 10.0f));
            LeveledStats.Mana = (int)(baseStats.Mana * Mathf.Pow(baseStats.ManaGrowth, Level / 10.0f));


        }
        public void SetDifficultyModifiers(bool enemy)
        {
            // Only enemies are adjusted; for player characters this method does nothing.
            if (enemy)
            {
                DifficultyHandler.ModifyEnemy(this);
            }
        }
        public void SetCurrentStats()
        {
            if (CurrentStats == null)
            {
                CurrentStats = ScriptableObject.CreateInstance(typeof(Stats)) as Stats;
            }
            // Leveled stats are rebuilt first, so CurrentStats always starts from the present
            // Level before equipment bonuses are added.
            SetLeveledStats();
            CurrentStats.Attack = leveledStats.Attack;
            CurrentStats.Defense = leveledStats.Defense;
            CurrentStats.Speed = leveledStats.Speed;
            CurrentStats.Health = leveledStats.Health;
            CurrentStats.Mana = leveledStats.Mana;

            foreach (EquipmentSlot slot in EquipmentSlots)
            {
                Equipment equipment = slot.Equipment;
                // Empty slots add nothing.
                if (equipment != null)
                {
                    CurrentStats.Attack += equipment.FullBonusAttack;
                    CurrentStats.Defense += equipment.FullBonusDefense;
                    CurrentStats.Speed += equipment.FullBonusSpeed;
                    CurrentStats.Health += equipment.FullBonusHealth;
                    CurrentStats.Mana += equipment.FullBonusMana;
                }
            }
        }
        #endregion
        #region SkillsAndPassives
        [SerializeField] List<CharacterSkill> skills;
        public List<CharacterSkill> Skills { get { return skills; } set { skills = value; } }

        [SerializeField] List<PassiveEffect> passives;
        public List<PassiveEffect> Passives { get { return passives; } set { passives = value; } }
        private void ApplyPassives(GameObject unit)
        {
            // Each passive asset is cloned before it is applied, so per-unit state lands on the
            // copy and not on the shared asset. The character's own passives pass null as their
            // equipment source.
            foreach (PassiveEffect p in Passives)
            {
                Object.Instantiate(p).ApplyToUnit(unit, null);
            }

            //handling passives for traits granted by equipment
            foreach (EquipmentSlot slot in equipmentSlots)
            {
                if (slot.Equipment != null)
                {
                    var traits = new List<Trait>();
                    // Inherent and added traits are merged so that both kinds can grant passives;
                    // traits of any other type are skipped below.
                    traits.AddRange(slot.Equipment.InherentTraits);
                    traits.AddRange(slot.Equipment.Traits);
                    foreach (Trait t in traits)
                    {
                        PassiveGrantingTrait passiveTrait = t as PassiveGrantingTrait;
                        if (passiveTrait == null)
                        {
                            continue;
                        }
                        PassiveEffect passive = Object.Instantiate(passiveTrait.Passive);
                        // The clone first takes the item's buff and is then applied with that
                        // equipment as its source.
                        passive.ApplyItemBuff(slot.Equipment);
                        passive.ApplyToUnit(unit, slot.Equipment);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Apply character to a unit only apply passives after copying prefab and setting it now, to avoid having to instantiate a model into combat
        /// </summary>
        /// <param name="unit"></param>
        public void ApplyToUnit(GameObject unit)
        {
            unit.GetComponent<CharacterComponent>().SetCharacter(this);

            // SetCharacter runs before stats are set, and the same CurrentStats instance is then
            // passed to the health, mana and stats components.
            SetCurrentStats();
            unit.GetComponent<HealthComponent>().OnGoingStats = CurrentStats;
            unit.GetComponent<ManaComponent>().OnGoingStats = CurrentStats;
            unit.GetComponent<StatsComponent>().SetStats(CurrentStats);
            // Passives are applied only after the stats are in place.
            ApplyPassives(unit);

            CreateSkillMenuAction createSkillMenuAction = unit.GetComponent<CreateSkillMenuAction>();
            if (createSkillMenuAction != null)
            {
                // Skill actions are added only when the unit has a CreateSkillMenuAction, and only
                // for skills whose IsUnlocked returns true.
                foreach (CharacterSkill skill in skills)
                {
                    if (skill.IsUnlocked())
                    {
                        createSkillMenuAction.Actions.Add(skill.TargetUnitAction);
                    }
                }
            }

            BehaviourTreeOwner owner = unit.GetComponent<BehaviourTreeOwner>();
            // A unit without a BehaviourTreeOwner gets no tree; otherwise it receives the
            // character's logic tree.
            if (owner != null)
            {
                owner.behaviour = logicTree;
            }

        }
    }
}
