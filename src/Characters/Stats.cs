/*
 * Stores a character's base combat stats with a growth value for each, plus how much health and
 * mana are currently missing. The current values shown elsewhere are the maximum minus the missing
 * amount.
 */
using UnityEngine;

namespace Characters
{
    [CreateAssetMenu(menuName = "Characters/Stats")]
    public class Stats : ScriptableObject
    {
        [SerializeField] private int attack;
        [SerializeField] private int defense;
        [SerializeField] private int speed;
        [SerializeField] private int health;
        [SerializeField] private int mana;

        /// <summary>
        /// Float growth values, paired one-to-one with the five int base stats above.
        /// </summary>
        [SerializeField] private float attackGrowth;
        [SerializeField] private float defenseGrowth;
        [SerializeField] private float speedGrowth;
        [SerializeField] private float healthGrowth;
        [SerializeField] private float manaGrowth;

        /// <summary>
        /// Each named value after None is its own bit, so several stats can be combined in one
        /// value with bitwise OR, and None (zero) means no stat.
        /// </summary>
        public enum Stat
        {
            None = 0,
            attack = 1,
            defense = 1 << 1,
            speed = 1 << 2,
            health = 1 << 3,
            mana = 1 << 4,
            itemQuality = 1 << 5,
            currentHealth = 1 << 6,
            currentMana = 1 << 7,
            missingHealth = 1 << 8,
            missingMana = 1 << 9
        }

        public int Attack { get => attack; set => attack = value; }
        public int Defense { get => defense; set => defense = value; }
        public int Speed { get => speed; set => speed = value; }
        public int Health { get => health; set => health = value; }
        public int Mana { get => mana; set => mana = value; }
        public float AttackGrowth { get => attackGrowth; set => attackGrowth = value; }
        public float DefenseGrowth { get => defenseGrowth; set => defenseGrowth = value; }
        public float SpeedGrowth { get => speedGrowth; set => speedGrowth = value; }
        public float HealthGrowth { get => healthGrowth; set => healthGrowth = value; }
        public float ManaGrowth { get => manaGrowth; set => manaGrowth = value; }

        /// <summary>
        /// Hidden from the Inspector but still serialized with the asset; a missing amount of 0
        /// means full health or mana.
        /// </summary>
        [HideInInspector][SerializeField] int currentHealthMissing;
        [HideInInspector][SerializeField] int currentManaMissing;

        public int CurrentHealthMissing { get => currentHealthMissing; set => currentHealthMissing = value; }
        public int CurrentManaMissing { get => currentManaMissing; set => currentManaMissing = value; }
    }
}
