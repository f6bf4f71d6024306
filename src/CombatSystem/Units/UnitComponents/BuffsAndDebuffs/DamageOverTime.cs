using System;
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using static Characters.Stats;
using Synthesis;
using UnityEngine;


namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    /// <summary>
    /// Damage over time: each time the event chosen by DurationType fires on the bearer, it takes
    /// an attack built from the source's stats.
    /// </summary>
    [Serializable]
    public class DamageOverTime : Buff
    {
        [SerializeField] private float damageAmount = default;
        [SerializeField] private Attack.DamageType damageType = Attack.DamageType.DamageOverTime;
        [SerializeField] private Stat statScaling = default;
        [SerializeField] private ResourceTarget resourceTarget = default;

        //this doesn't get serialized to a prefab since it's made in runtime
        private Item itemSource = default;

        //We need the reference to the source to know how much damage to do with it, even if damage is dealt to the target
        private GameObject source = default;

        /// <summary>
        /// Builds a preview attack from the source's factory, so this is only valid once Apply has
        /// set source. All hits are summed and then truncated, e.g. hits 3.6 and 4.7 show as 8.
        /// </summary>
        public override string BuffDescription
        {
            get
            {
                string description = Library.Localization.GlobalLocalize.Localize(BuffDescriptionKey);
                var dummyAttack = source.GetComponent<AttackFactoryComponent>().CreateAttack(damageAmount, damageType, 
                    statScaling, 1, 1, resourceTarget, ItemSource, true, true);


                float damage = 0;
                foreach (var hit in dummyAttack[0].Hits)
                {
                    damage += hit.Damage;
                }
                description = string.Format(description, (int)damage);
                return description;
            }
        }

        public float DamageAmount
        {
            get => damageAmount;
            set => damageAmount = value;
        }

        public Attack.DamageType DamageType
        {
            get => damageType;
            set => damageType = value;
        }

        public Stat StatScaling
        {
            get => statScaling;
            set => statScaling = value;
        }

        public ResourceTarget ResourceTarget
        {
            get => resourceTarget;
            set => resourceTarget = value;
        }

        public Item ItemSource
        {
            get => itemSource;
            set => itemSource = value;
        }

        /// <summary>
        /// Shallow copy. Reference fields such as source and ItemSource point to the same objects
        /// as the original.
        /// </summary>
        public DamageOverTime Clone()
        {
            return (DamageOverTime)MemberwiseClone();
        }

        /// <summary>
        /// Applies the buff to the target.
        /// </summary>
        /// <param name="source">The GameObject responsible for the Buff.  For example, in a DoT, this would be the attacking enemy</param>
        /// <param name="target">The GameObject on which the Buff is being applied.</param>
        public override void Apply(GameObject source, GameObject target)
        {
            this.source = source; //This reference is needed, because Stats would otherwise not scale with the right unit, nor would the secondary target be correct.
            // If the key already exists, this instance is merged into the stored one and dropped,
            // so the stored buff keeps its own source.
            target.GetComponent<BuffManager>().Add(BuffNameKey, this);
        }

        public override void Add(GameObject target)
        {
            base.Add(target);

            //Need +=, since we don't want to overwite any other OnBuffEnd function, including in case of the same buff being applied more than once.
            OnBuffEnd += Remove;

            // Subscribes to the event that matches DurationType. Remove unsubscribes by the same
            // switch, so DurationType must not change while the buff is active.
            if (DurationType == BuffDurationType.Attack)
            {
                AttackFactoryComponent attackFactoryComponent = target.GetComponent<AttackFactoryComponent>();
                attackFactoryComponent.OnAttackEndEvents += DealDamage;
            }
            else if (DurationType == BuffDurationType.AttackReceive)
            {
                ReceiveAttackComponent receiveAttackComponent = target.GetComponent<ReceiveAttackComponent>();
                receiveAttackComponent.OnAttackReceivedEvents += DealDamage;
            }
            else if (DurationType == BuffDurationType.Turn)
            {
                UnitTurnTakingInterface turnComponent = target.GetComponent<UnitTurnTakingInterface>();
                turnComponent.OnTurnStart += DealDamage;
            }
        }

        /// <summary>
        /// The parameter is whatever object the event passes. Damage is always computed by the
        /// source's factory, not the target's.
        /// </summary>
        private void DealDamage(GameObject target)
        {
            //Determine Damage.
            var attack = source.GetComponent<AttackFactoryComponent>().CreateAttack(damageAmount, damageType, 
                statScaling, 1, 1, resourceTarget, ItemSource, true, false);

            //Deal Damage.
            target.GetComponent<ReceiveAttackComponent>().ReceiveAttack(attack[0]);
        }

        /// <summary>
        /// Removes the buff from the specified target.  Should be called only on the first buff of the BuffDictionary's KeyValuePair.
        /// </summary>
        /// <param name="target">The target to remove the DoT from the buffs of.</param>
        public override void Remove(GameObject target)
        {
            //Remove this function, since it only happens once.
            OnBuffEnd -= Remove;

            //Remove this buff from the target's BuffManager.
            target.GetComponent<BuffManager>().Remove(BuffNameKey);

            //Get rid of the OnAttack function as well.
            if (DurationType == BuffDurationType.Attack)
            {
                AttackFactoryComponent attackFactoryComponent = target.GetComponent<AttackFactoryComponent>();
                attackFactoryComponent.OnAttackEndEvents -= DealDamage;
            }
            else if (DurationType == BuffDurationType.AttackReceive)
            {
                ReceiveAttackComponent receiveAttackComponent = target.GetComponent<ReceiveAttackComponent>();
                receiveAttackComponent.OnAttackReceivedEvents -= DealDamage;
            }
            else if (DurationType == BuffDurationType.Turn)
            {
                UnitTurnTakingInterface turnComponent = target.GetComponent<UnitTurnTakingInterface>();
                turnComponent.OnTurnStart -= DealDamage;
            }
        }

        /// <summary>
        /// The flags are tested independently, so combined flags apply in order: stack, then
        /// highest, then lowest. For example 5 stacking 3 with TakeHighest gives 8, then max(8,3) =
        /// 8. newBuff must be a DamageOverTime whenever any of these flags is set.
        /// </summary>
        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);
            DamageOverTime DoTBuff = newBuff as DamageOverTime;

            if ((BuffMergeType & MergeType.Stack) != 0)
            {
                DamageAmount += DoTBuff.DamageAmount;
            }
            if ((BuffMergeType & MergeType.TakeHighest) != 0)
            {
                DamageAmount = Mathf.Max(DamageAmount, DoTBuff.DamageAmount);
            }
            if ((BuffMergeType & MergeType.TakeLowest) != 0)
            {
                DamageAmount = Mathf.Min(DamageAmount, DoTBuff.DamageAmount);
            }
        }
    }
}
