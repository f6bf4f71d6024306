/*
 * Handles death for units that stay in the scene. A dead unit is listed in its team's
 * DeadUnitInstances and tinted black. It is revived when a health change lifts it from zero or
 * below while it is still listed.
 */
using Library;
using Library.Art;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class PlayerDeathComponent : MonoBehaviour
    {
        private Color savedColor;
        private void Awake()
        {
            HealthComponent health = GetComponent<HealthComponent>();
            health.OnDeath += OnDeath;
            // Revive needs both the transition and the listing, so healing a unit that never died
            // does nothing here.
            health.OnHealthChange += (unit, oldHealth, newHealth) => { if (oldHealth <= 0 && newHealth > 0 && GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Contains(gameObject)) OnRevive(); };
        }

        private void OnDeath()
        {
            // The check avoids duplicate entries, since OnDeath fires again on each hit to an
            // already dead unit.
            if (!GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Contains(gameObject))
            {
                GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Add(gameObject);
            }
            savedColor = GetComponentInChildren<MaterialColorWithFlash>().Color;
            GetComponentInChildren<MaterialColorWithFlash>().Color = Color.black;
            GetComponentInChildren<MaterialColorWithFlash>().FlashColor = Color.black;
        }

        private void OnRevive()
        {
            GetComponent<TeamComponent>().OurTeam.DeadUnitInstances.Remove(gameObject);
            GetComponentInChildren<MaterialColorWithFlash>().Color = savedColor;
            GetComponentInChildren<MaterialColorWithFlash>().FlashColor = savedColor;
        }
    }
}
