/*
 * Shows one party member's status screen: name, current stats, friendship level as lit icons,
 * equipment slots and passives. SetUI binds the member and wires each slot element to open an
 * equipment picker. The text is rebuilt every frame in Update, so equipment previewed in the
 * picker shows at once. Tab cycles through the pages, with a counter naming the visible one.
 */
using Characters;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class CharacterStatusUI : MonoBehaviour
    {
        [SerializeField] private PassivesPage passivesPage;
        [SerializeField] private Text nameField;
        [SerializeField] private Text attackText;
        [SerializeField] private Text defenseText;
        [SerializeField] private Text speedText;
        [SerializeField] private Text healthText;
        [SerializeField] private Text manaText;
        [SerializeField] private List<Transform> pages = new List<Transform>();
        AdventureParty.AdventurePartyMember target;

        [SerializeField] private List<EquipmentSlotElement> slots;
        [SerializeField] private Transform equipmentSelectParent;
        [SerializeField] private GameObject equipmentSelectUIPrefab;
        GameObject equipmentSelectUIInstance;

        Inventory.EquipmentSlot tempSlot;
        Synthesis.Equipment tempItem;

        [SerializeField] private Text pageField;
        [SerializeField] private List<Image> friendshipLevelIcons;

        int index = 0;
        public void SetUI(AdventureParty.AdventurePartyMember target)
        {
            this.target = target;
            passivesPage.SetUI(target.Character);
            Debug.Log(target.FriendshipLevel);
            // Lights the first FriendshipLevel icons, and the next loop hides the rest; for
            // example, level 2 with 5 icons shows icons 0 and 1 only.
            for (int i = 0; i < target.FriendshipLevel && i < friendshipLevelIcons.Count; i++)
            {
                friendshipLevelIcons[i].enabled = true;
            }
            for (int i = target.FriendshipLevel; i < friendshipLevelIcons.Count; i++)
            {
                friendshipLevelIcons[i].enabled = false;
            }
            // Slots pair with the character's equipment slots by index, so the character needs at
            // least as many slots as this list.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].SetUI(target.Character.EquipmentSlots[i], MakeEquipmentSelectUI);
            }
            // Called directly so the text is filled in before the first frame.
            Update();
        }

        private void UpdateText()
        {
            nameField.GetComponent<I2.Loc.Localize>().Term = this.target.Character.CharacterNameKey;
            // Recomputes current stats before reading them, so equipment changes are included.
            target.Character.SetCurrentStats();
            Stats s = target.Character.CurrentStats;
            attackText.text = s.Attack.ToString();
            defenseText.text = s.Defense.ToString();
            speedText.text = s.Speed.ToString();
            // Shows remaining over maximum: a maximum of 100 with 30 missing reads 70/100.
            healthText.text =

                (s.Health - s.CurrentHealthMissing).ToString() + "/" + target.Character.CurrentStats.Health;

            manaText.text =
                
                (s.Mana - s.CurrentManaMissing).ToString() + "/" + target.Character.CurrentStats.Mana.ToString();
        }

        private void MakeEquipmentSelectUI(Inventory.EquipmentSlot slot)
        {
            // Only one picker exists at a time, and opening another destroys the previous one.
            if (equipmentSelectUIInstance != null)
            {
                Destroy(equipmentSelectUIInstance);
            }

            equipmentSelectUIInstance = Instantiate(equipmentSelectUIPrefab, equipmentSelectParent);
            equipmentSelectUIInstance.GetComponent<EquipmentSelectUI>().SetUI(slot, target.Character);
        }

        private void Update()
        {
            UpdateText();
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // index only grows, and taking it modulo the page count wraps Tab back to the
                // first page; with 3 pages the counter runs 1/3, 2/3, 3/3, 1/3.
                pages[index % pages.Count].gameObject.SetActive(false);
                index++;
                pages[index % pages.Count].gameObject.SetActive(true);
            }
            pageField.text = (index % pages.Count + 1).ToString() + "/" + pages.Count.ToString();
        }
    }
}
