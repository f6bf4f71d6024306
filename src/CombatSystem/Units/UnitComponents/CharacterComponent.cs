/*
 * Holds the Character a unit was built from and notifies a single callback slot when it is set.
 */
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class CharacterComponent : MonoBehaviour
    {
        private Characters.Character ourCharacter = null;
        private Action<Characters.Character> onCharacterSet = null;

        public Characters.Character OurCharacter
        {
            get
            {
                return ourCharacter;
            }
        }
        public Action<Characters.Character> OnCharacterSet
        {
            get
            {
                return onCharacterSet;
            }

            set
            {
                onCharacterSet = value;
            }
        }

        public void SetCharacter(Characters.Character character)
        {
            ourCharacter = character;
            // The callback fires only at set time, so listeners added afterwards must read
            // OurCharacter themselves.
            onCharacterSet?.Invoke(ourCharacter);
        }
    }
}
