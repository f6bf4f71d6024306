/*
 * Redirect buff that, while it sits on a unit, holds back a fraction of each hit that unit
 * receives and takes that amount from the health of the unit that applied the buff. Apply records
 * the source, Add hooks Redirect into the target's ReceiveAttackComponent.RedirectEvents and
 * Remove into OnBuffEnd, and Remove undoes both hooks and deletes the entry from the target's
 * BuffManager.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    public class DamageRedirect : Buff
    {
        /// <summary>
        /// Used as a fraction, not a whole percentage: 0.25 holds back a quarter of every hit.
        /// </summary>
        [SerializeField] private float damageReductionPercent = default;
        [SerializeField] private BuffDurationType durationType;

        public override string BuffDescription
        {
            get
            {
                Debug.Log(BuffDescriptionKey);
                return string.Format(Library.Localization.GlobalLocalize.Localize(BuffDescriptionKey), damageReductionPercent);
            }
        }

        public float DamageReductionPercent
        {
            get => damageReductionPercent;
            set => damageReductionPercent = value;
        }

        private GameObject source;

        public override void Apply(GameObject source, GameObject target)
        {
            // Stored before base.Apply so that Redirect knows whose health to charge.
            this.source = source;
            base.Apply(source, target);
        }

        public override void Add(GameObject target) //target is the person that took the damage
        {
            ReceiveAttackComponent receiveAttack = target.GetComponent<ReceiveAttackComponent>();
            receiveAttack.RedirectEvents += Redirect;

            OnBuffEnd += Remove;

            base.Add(target);
        }

        private void Redirect(Attack attack)
        {
            // Example with 0.25 and hits of 40 and 20: 10 and 5 are held back, the hits drop to 30
            // and 15, and 15 is taken from the source; the total is cast to int, so 14.6 would
            // cost only 14.
            float totalWithheld = 0;

            foreach(Attack.AttackHit hit in attack.Hits)
            {
                float amountWithheld = hit.Damage * damageReductionPercent;
                totalWithheld += amountWithheld;
                hit.Damage -= amountWithheld;
            }
            
            //Deal the withheld amount to the source, but not as an attack.
            source.GetComponent<CombatSystem.Units.UnitComponents.HealthComponent>().CurrentHealth -= (int)totalWithheld;
        }

        public override void Remove(GameObject target) //target is the person that lost the damage
        {
            OnBuffEnd -= Remove;
            target.GetComponent<BuffManager>().Remove(BuffNameKey);
            ReceiveAttackComponent receiveAttack = target.GetComponent<ReceiveAttackComponent>();
            receiveAttack.RedirectEvents -= Redirect;
        }

        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);
            
            // With Ignore set, the existing fraction stays as it is; otherwise the flag checks run
            // in order, so Stack of 0.2 with 0.3 gives 0.5 before any TakeHighest or TakeLowest
            // applies.
            if((BuffMergeType & MergeType.Ignore) != 0) 
            {
                return;
            }
            
            DamageRedirect damageRedirectBuff = newBuff as DamageRedirect;
            
            if ((BuffMergeType & MergeType.Stack) != 0)
            {
                damageReductionPercent += damageRedirectBuff.damageReductionPercent;
            }
            if ((BuffMergeType & MergeType.TakeHighest) != 0)
            {
                damageReductionPercent = Mathf.Max(damageReductionPercent, damageRedirectBuff.damageReductionPercent);
            }
            if ((BuffMergeType & MergeType.TakeLowest) != 0)
            {
                damageReductionPercent = Mathf.Min(damageReductionPercent, damageRedirectBuff.damageReductionPercent);
            }
        }
    }
}
