/*
 * Shows a particle effect on a unit during its turn: Awake hooks the unit's turn start and end
 * events, turn start spawns the prefab as a child, and turn end stops its emitters and removes it
 * later.
 */
using UnityEngine; 

namespace CombatSystem.UI
{
    public class CharacterTurnIndicatorParticles : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private GameObject particlePrefab;
        #endregion
        #region Variables
        private GameObject particleInstance;
        #endregion
        #region Methods
        private void Awake()
        {
            var unit = GetComponent<Units.UnitTurnTakingInterface>();
            unit.OnTurnStart += MakeParticles;
            unit.OnTurnEnd += DestroyParticles;
        }

        private void MakeParticles(GameObject obj)
        {
            particleInstance = Instantiate(particlePrefab, transform);
        }

        private void DestroyParticles(GameObject obj)
        {
            foreach (var particle in particleInstance.GetComponentsInChildren<ParticleSystem>())
            {
                particle.Stop();
            }
            // The ten-second delay lets particles already emitted fade out after Stop.
            Destroy(particleInstance, 10);
        }
        #endregion
    }
}
