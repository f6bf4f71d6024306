/*
 * Multiplies every hit of the unit's real attacks, after stat scaling, by a factor that starts at
 * startingPercent and grows by percentPerTurn at the start of each turn. ApplyToUnit subscribes to
 * the attack factory's PostStatScalingEvents and to the turn interface's OnTurnStart, and it
 * resets the factor. Boost counts the turns down and can unhook the passive itself once they run
 * out.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/DamageBuffOverTurns")]
    public class DamageBuffOverTurns : PassiveEffect
    {
        [SerializeField] private float startingPercent;
        [SerializeField] private float percentPerTurn;
        [SerializeField] private int turnsToBoost;
        [SerializeField] private bool removeAtEnd;
        private int turns;

        /// <summary>
        /// Used directly as a multiplier, so 1 leaves damage unchanged and 1.5 adds half.
        /// </summary>
        float currentPercentBoost;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            AttackFactoryComponent afc = Unit.GetComponent<AttackFactoryComponent>();
            afc.PostStatScalingEvents += ApplyToAttack;
            UnitTurnTakingInterface uti = Unit.GetComponent<UnitTurnTakingInterface>();
            uti.OnTurnStart += Boost;

            currentPercentBoost = startingPercent;
        }

        private void Boost(GameObject Unit)
        {
            // This decrements the serialized field itself, and ApplyToUnit doesn't reset it. With
            // turnsToBoost at 3, the first two turn starts add percentPerTurn and the third adds
            // nothing. Without removeAtEnd the factor then stays at its last value.
            turnsToBoost--;
            if(turnsToBoost > 0)
            {
                currentPercentBoost += percentPerTurn;
            }
            if(turnsToBoost <= 0 && removeAtEnd)
            {
                // Unhooks both events, so the boost stops applying to attacks.
                RemoveFromUnit(Unit);
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent afc = Unit.GetComponent<AttackFactoryComponent>();
            afc.PostStatScalingEvents -= ApplyToAttack;
            UnitTurnTakingInterface uti = Unit.GetComponent<UnitTurnTakingInterface>();
            uti.OnTurnStart -= Boost;
        }

        private void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            // Previews skip the boost, so the damage shown beforehand leaves it out.
            if (preview)
                return;
            foreach (Attack a in attacks)
            {
                foreach (Attack.AttackHit hit in a.Hits)
                {
                    hit.Damage *= currentPercentBoost;
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
