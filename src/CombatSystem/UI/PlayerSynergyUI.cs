/*
 * Every frame, reads the player team from the TurnOrderHandler on the same object and passes the
 * team's current synergy flags to each synergy icon.
 */
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units;
using Synthesis;

namespace CombatSystem.UI
{
    public class PlayerSynergyUI : MonoBehaviour
    {
        [SerializeField]
        private List<PlayerSynergyUIElement> elements;
        private Team playerTeam;

        private void Awake()
        {
            
        }
        private void Update()
        {
            playerTeam = GetComponent<TurnOrderHandler>().Players;
            foreach(var item in elements)
            {
                item.SetUI(playerTeam.CurrentSynergy);
            }   
        }
    }
}
