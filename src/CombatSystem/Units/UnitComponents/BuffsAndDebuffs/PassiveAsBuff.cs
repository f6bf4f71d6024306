/*
 * Buff that wraps a PassiveEffect: adding it applies the passive to the target and hooks Remove
 * into OnBuffEnd, and removing it deletes the BuffManager entry and takes the passive back off the
 * unit.
 */
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    [Serializable]
    public class PassiveAsBuff : Buff
    {
        [SerializeField] private CombatSystem.Units.PassiveEffects.PassiveEffect passive;
        private List<CombatSystem.Units.PassiveEffects.PassiveEffect> currentInstances;
        public CombatSystem.Units.PassiveEffects.PassiveEffect Passive { get => passive; set => passive = value; }

        public override void Add(GameObject target)
        {
            base.Add(target);
            OnBuffEnd += Remove;
            Passive.ApplyToUnit(target, null);
        }

        public override void Remove(GameObject target)
        {
            base.Remove(target);
            target.GetComponent<BuffManager>().Remove(BuffNameKey);
            Passive.RemoveFromUnit(target);
        }

        public override void Merge(Buff newBuff, GameObject target)
        {
            // Only the base behaviour runs here, so ApplyToUnit is not called again when a second
            // copy merges in.
            base.Merge(newBuff, target);
        }
    }

}
