/*
 * Lets the player choose equipment for one slot. SetUI lists the inventory items the slot's
 * categories accept that no party member is wearing, plus an unequip entry if the slot is filled.
 * Inspecting an entry shows its details and puts it in the slot at once, so the status screen
 * previews the stats. Selecting does the same and closes the picker, while Escape restores the
 * slot's equipment from when the picker opened. The search bar filters entries by item name,
 * localized name or trait names.
 */
using Inventory;
using System.Collections.Generic;
using Synthesis.Recipes;
using Inventory.UI;
using Characters;
using Library.UI;
using Library.Localization;
using System;
using UnityEngine;
using Synthesis.Traits;

namespace Characters.UI
{
    public class EquipmentSelectUI : MonoBehaviour
    {
        [SerializeField] private SearchBar searchBar;
        [SerializeField] private GameObject itemElement;
        [SerializeField] Transform itemParent;
        [SerializeField] private ItemDetailUI detailUI;
        [SerializeField] private GameObject unequipImage;
        List<GameObject> currentEquipmentList = new List<GameObject>();
        EquipmentSlot slot;
        Character character;
        Synthesis.Equipment originalEquipment;

        private void Awake()
        {
            searchBar.OnTextChange += OnSearchChange;
            // Starts with an empty detail panel; the cast picks the Item overload of SetUI for
            // null.
            detailUI.SetUI((Synthesis.Item)null);
            GetComponent<EscapeToBack>().OnEscape += Reset;
        }

        public void SetUI(EquipmentSlot slot, Character character)
        {
            this.slot = slot;
            // A temporary requirement asset that carries only the slot's category filter, used to
            // test items with Matches.
            RecipeRequirement rec = ScriptableObject.CreateInstance(typeof(RecipeRequirement)) as RecipeRequirement;
            rec.equipmentCategoryRequirement = slot.EquipmentCategories;
            PopulateList(rec);
            // Saved before any inspection can change the slot, so Reset can restore it.
            originalEquipment = slot.Equipment;
            this.character = character;
        }

        private void OnSearchChange(string search)
        {
            foreach (GameObject element in currentEquipmentList)
            {
                element.SetActive(false);
                Synthesis.Item i = element.GetComponent<InventoryItemElement>().TargetInventoryItem;
                // The unequip entry has no item, so it stays visible for any search. The search
                // text is compared as given against the lowercased names.
                if (i == null || i.NameKey.ToLower().Contains(search) || GlobalLocalize.Localize(i.NameKey).ToLower().Contains(search))
                {
                    element.SetActive(true);
                } else
                {
                    // Falls back to trait names, checking both the item's traits and its inherent
                    // traits.
                    List<Trait> traits = new List<Trait>();
                    traits.AddRange(i.Traits);
                    traits.AddRange(i.InherentTraits);
                    foreach (Synthesis.Traits.Trait t in traits)
                    {
                        if (t.NameKey.ToLower().Contains(search) || GlobalLocalize.Localize(t.NameKey).ToLower().Contains(search))
                        {
                            element.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }

        public void PopulateList(RecipeRequirement category)
        {
            currentEquipmentList.Clear();
            foreach (Synthesis.Item i in InventoryObject.Instance.ItemsInInventory)
            {
                if (category.Matches(i) && !AdventureParty.PlayerParty.Instance.ItemIsEquipped(i))
                {
                    GameObject element = Instantiate(itemElement, itemParent);
                    element.GetComponent<InventoryItemElement>().Set(i, SelectEquipment, InspectItem);
                    currentEquipmentList.Add(element);
                }
            }

            // A null item entry acts as the unequip option.
            if (slot.Equipment != null)
            {
                //unequip item
                GameObject element = Instantiate(itemElement, itemParent);
                element.GetComponent<InventoryItemElement>().Set(null, SelectEquipment, InspectItem);
                currentEquipmentList.Add(element);
            }
        }

        private void InspectItem(InventoryItemElement itemElement)
        {
            if (itemElement.TargetInventoryItem != null)
            {
                unequipImage.SetActive(false);
                detailUI.gameObject.SetActive(true);
                detailUI.SetUI(itemElement.TargetInventoryItem);
            } else
            {
                unequipImage.SetActive(true);
                detailUI.gameObject.SetActive(false);
            }

            // The slot changes on inspection, not only on selection; a non-Equipment item becomes
            // null through the cast, which empties the slot.
            slot.Equipment = itemElement.TargetInventoryItem as Synthesis.Equipment;
            character.SetCurrentStats();
        }

        private void SelectEquipment(InventoryItemElement item)
        {
            InspectItem(item);
            // The slot already holds the choice, so destroying the picker keeps it; Reset runs
            // only on Escape.
            Destroy(gameObject);
        }

        private void Update()
        {
        }

        private void Reset()
        {
            slot.Equipment = originalEquipment;
        }
    }
}
