/*
 * Grants a stat buff while the unit's health or mana, measured as a percentage of its current
 * maximum, lies inside a configured band, and ends the buff when the value leaves the band.
 * ApplyToUnit picks the health or mana change event based on healthInsteadOfMana and can scale
 * amount by the item's quality. RemoveFromUnit reads the same flag to unhook the matching event,
 * so the flag has to stay the same between the two calls. OnValueChange compares the old and new
 * percentages against the band and acts only when the value crosses into or out of it.
 */
using System.Collections.Generic;
using static Characters.Stats;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Synthesis;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/StatBuffOnHeal")]
    public class StatBuffAtDamageOrManaThreshold : PassiveEffect
    {
        [SerializeField] private bool itemScaling = true;
        [SerializeField] private bool healthInsteadOfMana = true;
        [SerializeField] private int Duration;
        [SerializeField,BitMask(typeof(Stat))] private Stat statsToBuff;
        [SerializeField,BitMask(typeof(Stat))] private Stat statScaling;
        [SerializeField] public float amount;
        [SerializeField] Buff.MergeType mergeType;
        [SerializeField] string buffNameKey;
        [SerializeField] string buffDescriptionKey;
        [SerializeField] bool purgable;
        [SerializeField] bool dispellable;
        /// <summary>
        /// Together with maximumPercent, these are the inclusive bounds of the band, in percent of
        /// the current maximum.
        /// </summary>
        [SerializeField] int minimumPercent;
        [SerializeField] int maximumPercent;
        private GameObject unit;
        
        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            unit = Unit;
            if (healthInsteadOfMana)
            {
                var healthComponent = Unit.GetComponent<HealthComponent>();
                healthComponent.OnHealthChange += OnValueChange;
            }
            else
            {
                var manaComponent = Unit.GetComponent<ManaComponent>();
                manaComponent.OnManaChanged += OnValueChange;
            }
            
            if (itemScaling && item!=null)
            {
                // This changes the serialized amount in place, so each application with an item
                // compounds the scaling.
                amount*=item.QualityModifier;
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            if (healthInsteadOfMana)
            {
                var healthComponent = Unit.GetComponent<HealthComponent>();
                healthComponent.OnHealthChange -= OnValueChange;
            }
            else
            {
                var manaComponent = Unit.GetComponent<ManaComponent>();
                manaComponent.OnManaChanged -= OnValueChange;
            }
        }

        private void OnValueChange(GameObject Source, int oldValue, int newValue)
        {
            float maxValue = 0;
            if (healthInsteadOfMana)
            {
                // Percentages are measured against the maximum at the time of the change, not the
                // maximum when the effect was attached.
                maxValue= Source.GetComponent<HealthComponent>().CurrentMaxHealth;
            }
            else
            {
                maxValue= Source.GetComponent<ManaComponent>().CurrentMaxMana;
            }

            // Dividing by a float keeps the fraction, so a value of 120 out of 200 gives 60
            // percent.
            float oldPercent = (oldValue / maxValue) * 100f;
            float newPercent = (newValue / maxValue) * 100f;
            
            bool wasInRange = oldPercent>= minimumPercent && oldPercent<=maximumPercent;
            bool isInRange = newPercent>= minimumPercent && newPercent<=maximumPercent;
            
            if((wasInRange&&isInRange) || (!wasInRange&&!isInRange)) return;//is not new it doesn't change anything;
            // For example, with a band of 0 to 50 and a maximum of 200, going from 120 to 80 moves
            // from 60 to 40 percent. That enters the band, so a buff is added under buffNameKey.
            // Rising back above 100 leaves the band.
            if (!wasInRange && isInRange)
            {
                List<StatBuff> statBuff = Source.GetComponent<StatBuffFactoryComponent>().CreateBuff(amount, Duration, statScaling, statsToBuff, 1, null, mergeType, buffNameKey, buffDescriptionKey,dispellable,purgable);
                Source.GetComponent<BuffManager>().Add(buffNameKey, statBuff[0]);
            }
            else
            {
                // Leaving the band ends the first buff whose name key matches, by invoking its
                // OnBuffEnd with the unit. Nothing happens if no such buff is found or if it has
                // no handler.
                Source.GetComponent<BuffManager>().GetBuffsAndDebuffs().Find(b => b.BuffNameKey == buffNameKey)?.OnBuffEnd?.Invoke(Source);
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }   
}
