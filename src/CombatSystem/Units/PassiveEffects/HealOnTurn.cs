/*
 * At the start of each of the unit's turns, builds a heal from multiplier, resourceTarget and
 * statScaling through the unit's HealFactoryComponent and applies the first heal of the result to
 * the unit itself. The subscription lives on UnitTurnTakingInterface.OnTurnStart and is removed by
 * RemoveFromUnit.
 */
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealOnTurn")]
    public class HealOnTurn : PassiveEffect
    {
        [SerializeField] private float multiplier;
        [SerializeField] private ResourceTarget resourceTarget;
        /// <summary>
        /// A flag set of stats, edited as a bit mask in the inspector and passed unchanged to
        /// CreateHeal as the scaling stats.
        /// </summary>
        [SerializeField, BitMask(typeof(Characters.Stats.Stat))] private Characters.Stats.Stat statScaling;
        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            var turnInterface = Unit.GetComponent<UnitTurnTakingInterface>();
            turnInterface.OnTurnStart += OnTurn;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var turnInterface = Unit.GetComponent<UnitTurnTakingInterface>();
            turnInterface.OnTurnStart -= OnTurn;
        }

        private void OnTurn(GameObject Unit)
        {
            Unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(Unit.GetComponent<HealFactoryComponent>()
                .CreateHeal(multiplier, resourceTarget, statScaling, 1, 1, null, false)[0]);
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }   
}
