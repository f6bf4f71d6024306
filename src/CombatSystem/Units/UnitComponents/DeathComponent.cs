/*
 * On death, takes the unit out of its team's instance list and the parent TurnOrderHandler's unit
 * list, then destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class DeathComponent : MonoBehaviour
    {
        private void Awake()
        {
            HealthComponent health = GetComponent<HealthComponent>();
            health.OnDeath += OnDeath;
        }

        private void OnDeath()
        {
            TeamComponent team = GetComponent<TeamComponent>();
            team.OurTeam.UnitInstances.Remove(gameObject);

            TurnOrderHandler turn = GetComponentInParent<TurnOrderHandler>();
            // Needs a TurnOrderHandler on this object or a parent.
            turn.AllUnits.Remove(gameObject);

            Destroy(gameObject);
        }
    }
}
