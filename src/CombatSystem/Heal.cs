/*
 * Carries a heal: its source unit and item, a flag for targeting dead units, a callback, and hits
 * that each give an amount, a multiplier and the resource restored, Health unless set otherwise.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace CombatSystem
{
    public class Heal
    {
        public class HealHit
        {
            public float Amount;
            public float MultiplyingExponent;
            public ResourceTarget resourceTarget = ResourceTarget.Health;
        }

        [NonSerialized]
        public bool TargetsDead;

        [NonSerialized]
        public GameObject Source;

        [NonSerialized]
        public Synthesis.Item SourceItem;

        public Action<GameObject, Heal> OnHealReceived;

        public List<HealHit> Hits = new List<HealHit>();
    }
}
