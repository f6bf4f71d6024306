/*
 * Stores the unit's own team and its opposing team; the death components read OurTeam's lists to
 * add or remove this unit.
 */
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class TeamComponent : MonoBehaviour
    {
        private Team ourTeam;
        private Team enemyTeam;

        public Team OurTeam
        {
            get
            {
                return ourTeam;
            }

            set
            {
                ourTeam = value;
            }
        }

        public Team EnemyTeam
        {
            get
            {
                return enemyTeam;
            }

            set
            {
                enemyTeam = value;
            }
        }
    }
}
