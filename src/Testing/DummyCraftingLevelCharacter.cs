/*
 * Holds an ItemPoints counter reached through a static instance; the first component to run Start
 * claims that instance, and later ones leave it unchanged.
 */
using Inventory;
using UnityEngine;
using Synthesis;

namespace Testing
{
    public class DummyCraftingLevelCharacter : MonoBehaviour
    {
        public static DummyCraftingLevelCharacter instance;
        public int ItemPoints = 0;


        private void Start()
        {
            if (instance == null)
            {
                instance = this;
            }

        }
    }
}
