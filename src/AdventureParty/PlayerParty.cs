using System;
using System.Collections.Generic;
using System.IO;
using GameTime;
using Inventory;
using Synthesis;

namespace AdventureParty
{
    /// <summary>
    /// The player's party: the roster of members, the party slots, the adventure inventory
    /// </summary>
    public class PlayerParty
    {
        /// <summary>
        /// Created on first access to Instance.
        /// </summary>
        private static PlayerParty instance;

        public static PlayerParty Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerParty();
                }

                return instance;
            }
        }

        /// <summary>
        /// Number of party slots, one per element of the XPUI
        /// </summary>
        public const int PARTYSIZE = 3;

        private List<AdventurePartyMember> members = new List<AdventurePartyMember>();
        /// <summary>
        /// Pre-filled with PARTYSIZE nulls, so SetSlot can index any slot from 0 to 2 and the slot
        /// count stays fixed. Load walks this count.
        /// </summary>
        private List<AdventurePartyMember> activeCharacters = new List<AdventurePartyMember>(new AdventurePartyMember[PARTYSIZE]);
        private AdventureInventory adventureInventory = new AdventureInventory();
        private int playerCraftingLevel;

        /// <summary>
        /// The party slots, null where a slot is empty
        /// </summary>
        public List<AdventurePartyMember> ActiveCharacters { get => activeCharacters; }

        /// <summary>
        /// The unlocked members who are not in a slot
        /// </summary>
        public List<AdventurePartyMember> InactiveCharacters
        {
            get
            {
                // A member in a slot is matched against all three slots, nulls included.
                return members.FindAll(member => member.Unlocked && !activeCharacters.Contains(member));
            }
        }

        /// <summary>
        /// A new list of the unlocked members, in roster order
        /// </summary>
        public List<AdventurePartyMember> UnlockedCharacters
        {
            get
            {
                return members.FindAll(member => member.Unlocked);
            }
        }

        public AdventureInventory AdventureInventory { get => adventureInventory; }
        public int PlayerCraftingLevel { get => playerCraftingLevel; }

        /// <summary>
        /// Sets the roster of every member the party can have
        /// </summary>
        public void InitMembers(List<AdventurePartyMember> adventurePartyMembers)
        {
            // Keeps the list passed in, not a copy. Its order fixes the indices written by Save.
            members = adventurePartyMembers;
        }

        public void SetSlot(int slot, AdventurePartyMember member)
        {
            // The slot must be 0 to PARTYSIZE-1, or the list indexer throws. Duplicates and locked
            // members are not checked.
            activeCharacters[slot] = member;
        }

        /// <summary>
        /// Unlocks the member, who then waits on the bench
        /// </summary>
        public void UnlockCharacter(AdventurePartyMember member)
        {
            member.Unlocked = true;
        }

        /// <summary>
        /// Passes the hours and restores the party's health and mana
        /// </summary>
        public void Rest(int hours)
        {
            GameTimeHandler.CurrentDateTime.Hours += hours;
            foreach (AdventurePartyMember member in members)
            {
                // CurrentStats stays null until SetCurrentStats has run for that character; such
                // members are skipped.
                if (member.Character.CurrentStats != null)
                {
                    member.Character.CurrentStats.CurrentHealthMissing = 0;
                    member.Character.CurrentStats.CurrentManaMissing = 0;
                }
            }
        }

        /// <summary>
        /// Applies each active member's gathering boosts to the drop count
        /// </summary>
        public int GetModifiedDropCount(int originalDropCount, List<Item.MaterialType> materialTypes, List<Item.MaterialType2> materialType2s)
        {
            int dropCount = originalDropCount;
            foreach (AdventurePartyMember member in activeCharacters)
            {
                if (member != null)
                {
                    // The boosts chain: each member works on the previous member's result, and
                    // empty slots are skipped.
                    dropCount = member.GetModifiedDropCount(dropCount, materialTypes, materialType2s);
                }
            }
            return dropCount;
        }

        public bool ItemIsEquipped(Item item)
        {
            foreach (AdventurePartyMember member in members)
            {
                // Checks every roster member, including locked and benched ones.
                foreach (EquipmentSlot slot in member.Character.EquipmentSlots)
                {
                    if (slot.Equipment == item)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Format: length, then the roster index of each slot (-1 empty), then per member: unlocked, level, xp,
        /// equipment slot count and each slot's index in the inventory (-2 empty). Save the inventory first.
        /// </summary>
        public void Save(FileStream file)
        {
            List<int> data = new List<int>();
            foreach (AdventurePartyMember member in activeCharacters)
            {
                // An empty (null) slot gives -1, because the roster holds no nulls.
                data.Add(members.IndexOf(member));
            }
            foreach (AdventurePartyMember member in members)
            {
                data.Add(member.Unlocked ? 1 : 0);
                data.Add(member.Character.Level);
                data.Add(member.Character.Xp);
                data.Add(member.Character.EquipmentSlots.Count);
                foreach (EquipmentSlot slot in member.Character.EquipmentSlots)
                {
                    if (slot.Equipment == null)
                    {
                        //Empty equipment slot
                        data.Add(-2);
                    }
                    else
                    {
                        // An item that is not in the inventory also gives -1, which Load reads
                        // back as empty, like -2.
                        data.Add(InventoryObject.Instance.ItemsInInventory.IndexOf(slot.Equipment));
                    }
                }
            }
            // The prefix counts ints, not bytes, and excludes itself. With 3 slots and 2 members
            // with 2 equipment slots each, that is 3 + 2 × (4 + 2) = 15, so 16 ints or 64 bytes
            // are written.
            data.Insert(0, data.Count);

            byte[] bytes = new byte[data.Count * 4];
            // BlockCopy writes each int in the machine's byte order, the same order BitConverter
            // and BlockCopy read in Load.
            Buffer.BlockCopy(data.ToArray(), 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads what Save wrote. Load the inventory first, the equipment indices point into it.
        /// </summary>
        public void Load(FileStream file)
        {
            byte[] lengthBytes = new byte[4];
            file.Read(lengthBytes, 0, lengthBytes.Length);

            // The prefix is a count of ints, so it is multiplied by 4 to get bytes.
            byte[] bytes = new byte[BitConverter.ToInt32(lengthBytes, 0) * 4];
            file.Read(bytes, 0, bytes.Length);
            int[] data = new int[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, data, 0, bytes.Length);

            int index = 0;
            // Assumes the roster has the same members, order and slot counts as when it was saved.
            // Slots are restored by position.
            for (int i = 0; i < activeCharacters.Count; i++)
            {
                int memberIndex = data[index++];
                activeCharacters[i] = memberIndex >= 0 ? members[memberIndex] : null;
            }
            foreach (AdventurePartyMember member in members)
            {
                // Unlocked was written as 1 or 0.
                member.Unlocked = data[index++] == 1;
                member.Character.Level = data[index++];
                member.Character.Xp = data[index++];
                int slotCount = data[index++];
                for (int j = 0; j < slotCount; j++)
                {
                    int itemIndex = data[index++];
                    // "as Equipment" yields null when the item at that index is not equipment.
                    member.Character.EquipmentSlots[j].Equipment = itemIndex >= 0 ? InventoryObject.Instance.ItemsInInventory[itemIndex] as Equipment : null;
                }
            }
        }
    }
}
