/*
 * Collection node in the overworld. The first click in range creates its loot menu, rolls drops
 * and advances game time; later clicks reopen the same menu. Closing the menu hands control back,
 * and removes the node once its loot is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Synthesis;
using Overworld.UI;
using AdventureParty;
using GameTime;
using LevelSelect.Difficulty;
using Library.UI;
using Inventory.DropTables;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public class CreateCollectionNodeMenuOnClick : MonoBehaviour, IOverlworldClickable
    {
        
        [SerializeField] GameObject menuPrefab;
        GameObject menuInstance;
        bool spawned = false;
        System.Action whenDoneCallback;

        [SerializeField] DropTable table;

        // Calculations for Item Drops
        [SerializeField] int minimumDrops;
        [SerializeField] int maximumDrops;

        // TIME
        [SerializeField] int hoursLost;

        [SerializeField] float distance = 100000;

        //On Click, spawn menu UI, don't give control back to the player until it is destroyed.
        public bool Click(GameObject player, System.Action onDone)
        {
            // A click out of range returns false and stores no callback.
            if ((player.transform.position - this.transform.position).sqrMagnitude < distance * distance)
            {
                if (menuInstance == null)
                {
                    menuInstance = Instantiate(menuPrefab);
                    // Runs after Instantiate because the drops are given to the new menu's
                    // CollectionNodeUI. Time passes only on this first open.
                    MakeDrops();
                    GameTimeHandler.CurrentDateTime.Hours += hoursLost;
                    menuInstance.GetComponent<EscapeToBack>().OnEscape += OnEscape;
                }
                else
                {
                    menuInstance.SetActive(true);
                }
                // Stored on every accepted click, so OnEscape calls back the latest caller.
                whenDoneCallback = onDone;
                return true;
            }



            return false;
        }
        private void OnEscape()
        {
            if (menuInstance.GetComponent<CollectionNodeUI>().IsEmpty())
            {
                // Emptied nodes are removed, so a cleared node cannot be reopened.
                Destroy(this.gameObject);
            }
            whenDoneCallback.Invoke();
        }

        private void MakeDrops()
        {
            List<Item> initialItems = new List<Item>();


            // The int overload's upper bound is exclusive, hence the +1: a minimum of 2 and a
            // maximum of 4 give 2, 3 or 4.
            int dropCount = UnityEngine.Random.Range(minimumDrops, maximumDrops + 1);

            // Apply global difficulty modifiers
            dropCount = (int)(dropCount * DifficultyHandler.LootQuantityMultiplier); 

            // Apply party modifiers
            dropCount = PlayerParty.Instance.GetModifiedDropCount(dropCount, table.MaterialTypes, table.MaterialType2s);

            // After truncation, 3 drops times 1.5 gives 4, which the party may then change. Each
            // drop is one MakeItem call.
            for (int i = 0; i < dropCount; i++)
            {
                initialItems.Add(table.MakeItem());
            }


            menuInstance.GetComponent<CollectionNodeUI>().SetUI(initialItems);
        }
    }
}
