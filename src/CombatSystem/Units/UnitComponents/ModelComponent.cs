/*
 * On Start, instantiates the character's model prefab as a child when one is set; SetCharacter
 * must have run before Start.
 */
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class ModelComponent : MonoBehaviour
    {
        private GameObject instance;
        private void Start()
        {
            Characters.Character character = GetComponent<CharacterComponent>().OurCharacter;
            GameObject prefab = character.ModelPrefab;
            if (prefab != null)
            {
                instance = Instantiate(prefab, transform);
            }
        }
    }
}
