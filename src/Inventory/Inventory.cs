/*
 * Saves, loads and holds the player's item list as a single shared instance. Each item is packed
 * into a fixed record of 18 ints, and a 4-byte count header sits in front of all the records. Save
 * writes the header and the records in one block through ConvertItemsToBytes. Load reads the
 * header first, then reads exactly that many records and hands only the record bytes to
 * ConvertBytesToItems. Both converters take the same RecipeList and TraitSerializationList,
 * because items and traits are stored as indexes into them and rebuilt from them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Inventory.Serialization;
using Synthesis;
using Synthesis.Traits;
using Synthesis.Recipes;

namespace Inventory
{
    public class InventoryObject
    {
        /// <summary>
        /// Created on first access to Instance and then shared by every caller, including the UI
        /// canvas and save code.
        /// </summary>
        private static InventoryObject instance;

        public static InventoryObject Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InventoryObject();
                }

                return instance;
            }
        }


        [SerializeField]
        private List<Item> itemsInInventory = new List<Item>();


        public List<Item> ItemsInInventory { get => itemsInInventory; set => itemsInInventory = value; }
        /// <summary>
        /// Builds a new list on each get, so removing from the result does not touch the inventory.
        /// An item stays out of it only while the player party reports it as equipped.
        /// </summary>
        public List<Item> NonEquipmentItemsInInventory
        {
            get
            {
                List<Item> outputList = new List<Item>();
                outputList.AddRange(itemsInInventory);
                for (int i = 0; i < outputList.Count; i++)
                {
                    Item item = outputList[i];
                    if (AdventureParty.PlayerParty.Instance.ItemIsEquipped(item))
                    {
                        outputList.RemoveAt(i);
                        // RemoveAt shifts the next item into slot i, so stepping back keeps that
                        // item from being skipped; two equipped items in a row are both removed
                        // this way.
                        i--;
                    }
                }
                return outputList;
            }
        }
        /// <summary>
        /// The number of ints in one item record. Load, ConvertItemsToBytes and ConvertBytesToItems
        /// all compute offsets from it, so adding a field means changing this value and every
        /// offset together.
        /// </summary>
        public static int itemIntCount { get => 18; }

        
        /// <summary>
        /// The item is both dropped from the list and destroyed as a Unity object, so any UI
        /// element still pointing at it must be rebuilt afterwards.
        /// </summary>
        public void RemoveItem(Item item)
        {
            ItemsInInventory.Remove(item);
            UnityEngine.Object.Destroy(item);
        }
        /// <summary>
        /// Debug aid that writes each item's name key, material, quality, traits, crafting data and
        /// icon to the Unity log.
        /// </summary>
        public void CheckInventory()
        {

            foreach(Item it in itemsInInventory)
            {
                Debug.Log(it.NameKey);
                Debug.Log(it.MaterialTypes);
                Debug.Log(it.Quality);
                foreach (global::Synthesis.Traits.Trait tr in it.Traits)
                {
                    Debug.Log(tr);
                }
                Debug.Log(it.CraftingTypes);
                Debug.Log(it.CraftingValue);
                Debug.Log(it.Icon);
            }    
        }



        /// <summary>
        /// Expects the layout that Save writes: a 4-byte item count followed by count × 18 ints.
        /// For example, 2 items means a 4-byte header and then 144 bytes of records.
        /// </summary>
        public void Load(FileStream file, RecipeList recipeList, TraitSerializationList traitList)
        {
            byte[] lengthBytes = new byte[4];
            file.Read(lengthBytes, 0, lengthBytes.Length);

            // BitConverter and Buffer.BlockCopy both use the platform's byte order, so the header
            // and the records are read the same way they were written.
            byte[] itemBytes = new byte[BitConverter.ToInt32(lengthBytes, 0) * itemIntCount * 4];
            file.Read(itemBytes, 0, itemBytes.Length);

            // The stored list replaces the current contents; items that fail to rebuild are left
            // out.
            itemsInInventory.Clear();
            itemsInInventory.AddRange(ConvertBytesToItems(itemBytes, recipeList, traitList));
        }
        public void Save(FileStream file, RecipeList recipeList, TraitSerializationList traitList)
        {
            byte[] itemBytes = ConvertItemsToBytes(itemsInInventory, recipeList, traitList);

            
            file.Write(itemBytes, 0, itemBytes.Length);
        }

        /// <summary>
        /// Output layout is int[0] = item count, then for item i the 18 ints starting at 1 + i*18:
        /// recipe index, quality, crafting value, item cost, crafting type flags, 4 inherent trait
        /// ids, 3 trait ids, 5 equipment stat bonuses and consumable uses. For 2 items that is 37
        /// ints, or 148 bytes.
        /// </summary>
        public static byte[] ConvertItemsToBytes(List<Item> itemsToConvert, RecipeList itemList, TraitSerializationList traitList)
        {
            //Format: Length of entire items list followed by item data
            int[] itemData = new int[itemsToConvert.Count * itemIntCount + 1];
            // This count is what Load reads as the 4-byte header.
            itemData.SetValue(itemsToConvert.Count, 0);
            for (int i = 0; i < itemsToConvert.Count; i++)
            {
                Item item = itemsToConvert[i];
                //Recipe Index
                itemData.SetValue(itemList.GetItemIndexFromItem(item), 1 + i * itemIntCount);
                // The -1 is still written. On load, a recipe lookup that returns null makes the
                // reader log an error and skip that record.
                if (itemList.GetItemIndexFromItem(item) == -1)
                {
                    UnityEngine.Debug.LogError(item + " is an unlisted item");
                }
                //Quality
                itemData.SetValue(item.Quality, 2 + i * itemIntCount);
                //Crafting Value
                itemData.SetValue(item.CraftingValue, 3 + i * itemIntCount);
                //ItemCost
                itemData.SetValue(item.ItemCost, 4 + i * itemIntCount);
                //Crafting Types
                itemData.SetValue((int)item.CraftingTypes, 5 + i * itemIntCount);
                //Inherent Traits
                for (int j = 0; j < 4; j++)
                {
                    // Always fills 4 slots. Missing inherent traits are written as -2, and any
                    // beyond the fourth are not stored.
                    if (j < item.InherentTraits.Count)
                    {
                        itemData.SetValue(item.InherentTraits[j].SerializationId, 6 + j + i * itemIntCount);
                    }
                    else
                    {
                        //Empty inherent trait slot
                        itemData.SetValue(-2, 6 + j + i * itemIntCount);
                    }
                }
                //Traits
                for (int j = 0; j < 3; j++)
                {
                    // Only the first 3 traits fit in the record; any further traits are not saved.
                    if (j < item.Traits.Count)
                    {
                        itemData.SetValue(item.Traits[j].SerializationId, 10 + j + i * itemIntCount);
                    }
                    else
                    {
                        //Empty Trait Slot
                        itemData.SetValue(-2, 10 + j + i * itemIntCount);
                    }
                }
                
                Equipment equipment = item as Equipment;
                // The five stat slots are zeroed explicitly so non-equipment records keep a fixed
                // size.
                if (equipment == null)
                {
                    for(int j = 0; j < 5; j++)
                    {                        
                        itemData.SetValue(0, 13 + j + i * itemIntCount);
                    }
                }
                else
                {
                    //Stat Bonus Attack
                    itemData.SetValue(equipment.BaseBonusAttack, 13 + i * itemIntCount);
                    //Stat Bonus Defense
                    itemData.SetValue(equipment.BaseBonusDefense, 14 + i * itemIntCount);
                    //Stat Bonus Health
                    itemData.SetValue(equipment.BaseBonusHealth, 15 + i * itemIntCount);
                    //Stat Bonus Mana
                    itemData.SetValue(equipment.BaseBonusMana, 16 + i * itemIntCount);
                    //Stat Bonus Speed
                    itemData.SetValue(equipment.BaseBonusSpeed, 17 + i * itemIntCount);
                }

                CombatConsumableItem consumable = item as CombatConsumableItem;
                // The last slot of a record keeps the array's default 0 for items that are not
                // combat consumables.
                if (consumable != null)
                {
                    //Number of times it can be used in combat
                    itemData.SetValue(consumable.Uses, 18 + i * itemIntCount);
                }
            }

            // Copies the int array's raw bytes, 4 per int, in the platform's byte order.
            byte[] outputBytes = new byte[itemData.Length * 4];
            Buffer.BlockCopy(itemData, 0, outputBytes, 0, outputBytes.Length);

            return outputBytes;
        }
        /// <summary>
        /// Takes only the record bytes, with no count header, so every offset here is one lower
        /// than in ConvertItemsToBytes. For example, quality is at i*18 + 1 here and at 2 + i*18
        /// there.
        /// </summary>
        public static List<Item> ConvertBytesToItems(byte[] data, RecipeList recipes, TraitSerializationList traitList)
        {
            List<Item> outputList = new List<Item>();
            int[] dataInt = new int[data.Length / 4];
            Buffer.BlockCopy(data, 0, dataInt, 0, data.Length);

            // Reads one 18-int record per pass until the data runs out; the record count is taken
            // from the data length, not from a header.
            for (int i = 0; i * itemIntCount < dataInt.Length; i++)
            {
                Recipe recipe = recipes.GetRecipeFromIndex(dataInt[i * itemIntCount]);
                //Not a legal recipeIndex
                if (recipe == null)
                {
                    UnityEngine.Debug.LogError("Item Index Not Valid: " + dataInt[i * itemIntCount]);
                    // The record is skipped without being added, so the result can hold fewer
                    // items than were saved.
                    continue;
                }
                
                // Instantiate makes a new copy of the recipe's result item, so the field writes
                // below leave the recipe's own asset unchanged.
                outputList.Add(UnityEngine.Object.Instantiate(recipe.ResultingItem));

                Item resultTarget = outputList[outputList.Count - 1];
                resultTarget.Quality = dataInt[i * itemIntCount + 1];
                resultTarget.CraftingValue = dataInt[i * itemIntCount + 2];
                resultTarget.ItemCost = dataInt[i * itemIntCount + 3];
                resultTarget.CraftingTypes = (Item.CraftingType)dataInt[i * itemIntCount + 4];
                // Removes the traits the template copy came with, so only the traits stored in the
                // record remain.
                resultTarget.InherentTraits.Clear();
                resultTarget.Traits.Clear();

                Equipment equipmentTarget = resultTarget as Equipment;
                CombatConsumableItem consumableTarget = resultTarget as CombatConsumableItem;

                for (int j = 0; j < 4; j++)
                {
                    var trait = traitList.GetTraitFromIndex(dataInt[i * itemIntCount + 5 + j]);
                    // A slot becomes a trait only when the list returns one for its id, so the -2
                    // empty markers add a trait only if the lookup yields one.
                    if (trait != null)
                    {
                        resultTarget.InherentTraits.Add(trait);

                        ConsumableEffectTrait consumableEffect = trait as ConsumableEffectTrait;
                        if (resultTarget as CombatConsumableItem != null && consumableEffect != null)
                        {
                            // This runs before the equipment stats and uses are assigned below. If
                            // the trait sets those same fields, the stored values overwrite them.
                            consumableEffect.ModifyItem(resultTarget);
                        }
                    }
                }

                for (int j = 0; j < 3; j++)
                {
                    var trait = traitList.GetTraitFromIndex(dataInt[i * itemIntCount + 9 + j]);
                    if (trait != null)
                    {
                        resultTarget.Traits.Add(trait);
                    }
                }

                if (equipmentTarget != null)
                {
                    equipmentTarget.BaseBonusAttack = dataInt[i * itemIntCount + 12];
                    equipmentTarget.BaseBonusDefense = dataInt[i * itemIntCount + 12 + 1];
                    equipmentTarget.BaseBonusHealth = dataInt[i * itemIntCount + 12 + 2];
                    equipmentTarget.BaseBonusMana = dataInt[i * itemIntCount + 12 + 3];
                    equipmentTarget.BaseBonusSpeed = dataInt[i * itemIntCount + 12 + 4];
                }

                if (consumableTarget != null)
                {
                    // The saved use count is restored from the record's last slot.
                    consumableTarget.Uses = dataInt[i * itemIntCount + 17];
                }
            }
            return outputList;

        }
    }
}
