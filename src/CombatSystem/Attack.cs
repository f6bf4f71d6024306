/*
 * Holds the data for one attack: the sending unit, an optional item, a damage-over-time flag, a
 * receive callback and a list of hits, each with base damage, a stat-built multiplier and
 * flag-combinable damage and resource kinds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace CombatSystem
{
    public class Attack
    {
        /// <summary>
        /// Values are powers of two, so several damage types can be OR-ed into one hit.
        /// </summary>
        public enum DamageType
        {
            Physical = 1,
            Fire = 2,
            Water = 4,
            Holy = 8,
            DamageOverTime = 16,
            True = 32,
        };

        [Serializable]
        public class AttackHit
        {
            public float Damage;
            public float MultiplyingExponent;
            [BitMask(typeof(DamageType))]
            public DamageType DamageType;
            [BitMask(typeof(ResourceTarget))]
            public ResourceTarget ResourceTargetType;
        }

        [NonSerialized]
        public GameObject Source;

        [NonSerialized]
        public Synthesis.Item SourceItem;

        public Action<GameObject, Attack> OnAttackReceived;
        public bool DoT;

        public List<AttackHit> Hits = new List<AttackHit>();
    }
}
