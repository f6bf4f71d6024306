/*
 * Shows one item's details across switchable pages: a traits page, a materials page, and an
 * equipment page for equipment. SetUI fills the shared header fields and trait slots, then
 * rebuilds the list of active pages and shows the current page. currentIndex survives between
 * calls, so it is clamped when the new item has fewer pages. The page key or NextPage cycles the
 * pages, skipping the first page when skipFirstPage is set. Passing null blanks every field and
 * empties the page list, which also stops the page key from working.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Synthesis;
using I2.Loc;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;

namespace Inventory.UI
{
    public class ItemDetailUI : MonoBehaviour
    {
        [SerializeField]
        private Text nameField;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text qualityField;
        [SerializeField]
        private Text craftingValueField;

        [SerializeField]
        private GameObject redIcon;
        [SerializeField]
        private GameObject blueIcon;
        [SerializeField]
        private GameObject yellowIcon;
        [SerializeField]
        private GameObject purpleIcon;

        [SerializeField]
        private Transform traitsPage;
        [SerializeField]
        private List<TraitUIElement> inherentFields;
        [SerializeField]
        private List<TraitUIElement> traitFields;

        [SerializeField]
        private Transform materialPage;

        [SerializeField]
        private Transform equipmentPage;

        [SerializeField]
        private KeyCode pageChangeKey = KeyCode.Tab;
        [SerializeField]
        private Text pageNumberField;
        [SerializeField]
        private bool skipFirstPage;

        /// <summary>
        /// Index into activePages of the page shown now; it is kept across SetUI calls so the panel
        /// stays on the same kind of page between items.
        /// </summary>
        private int currentIndex = 0;
        private List<Transform> activePages = new List<Transform>();


        public void SetUI(Item item = null)
        {
            // Hides the page shown for the previous item before the page list is rebuilt, so two
            // pages are never visible at once.
            if (activePages.Count != 0)
            {
                activePages[currentIndex].gameObject.SetActive(false);
            }

            if (item == null)
            {
                nameField.text = "";
                icon.enabled = false;
                qualityField.text = "";
                craftingValueField.text = "";
                redIcon.SetActive(false);
                blueIcon.SetActive(false);
                yellowIcon.SetActive(false);
                purpleIcon.SetActive(false);

                for(int i = 0; i < inherentFields.Count; i++)
                {
                    inherentFields[i].SetUI(null);
                }

                for (int i = 0; i < traitFields.Count; i++)
                {
                    traitFields[i].SetUI(null);
                }

                activePages.Clear();
                return;
            }
            
            // The name is set through the localization component's Term rather than by writing the
            // text directly.
            nameField.GetComponent<Localize>().Term = item.NameKey;
            icon.enabled = true;
            icon.sprite = item.Icon;
            qualityField.text = item.Quality.ToString();
            craftingValueField.text = item.CraftingValue.ToString();

            // CraftingTypes is tested as bit flags, so an item holding several colours shows each
            // matching icon.
            if (((item.CraftingTypes) & (Item.CraftingType.Red)) != 0)
            {
                redIcon.SetActive(true);
            }
            else
            {
                redIcon.SetActive(false);
            }
            if (((item.CraftingTypes) & (Item.CraftingType.Blue)) != 0)
            {
                blueIcon.SetActive(true);
            }
            else
            {
                blueIcon.SetActive(false);
            }
            if (((item.CraftingTypes) & (Item.CraftingType.Yellow)) != 0)
            {
                yellowIcon.SetActive(true);
            }
            else
            {
                yellowIcon.SetActive(false);
            }
            if (((item.CraftingTypes) & (Item.CraftingType.Purple)) != 0)
            {
                purpleIcon.SetActive(true);
            }
            else
            {
                purpleIcon.SetActive(false);
            }


            // There may be more slots than traits; the spare slots are cleared with null. Traits
            // beyond the slot count are not shown.
            for (int i = 0; i < inherentFields.Count; i++)
            {
                if (i < item.InherentTraits.Count)
                {
                    inherentFields[i].SetUI(item.InherentTraits[i]);
                }
                else
                {
                    inherentFields[i].SetUI(null);
                }
            }

            for (int i = 0; i < traitFields.Count; i++)
            {
                if (i < item.Traits.Count)
                {
                    traitFields[i].SetUI(item.Traits[i]);
                }
                else
                {
                    traitFields[i].SetUI(null);
                }
            }

            activePages.Clear();
            activePages.Add(traitsPage);
            activePages.Add(materialPage);

            if (item as Equipment != null)
            {
                activePages.Add(equipmentPage);
                equipmentPage.GetComponent<EquipmentDetailPage>().SetUI(item as Equipment);
            }

            materialPage.GetComponent<MaterialPage>().SetUI(item);

            // For example, if the previous item was equipment shown at index 2 and the new item
            // has only 2 pages, the index resets to 0.
            if (activePages.Count <= currentIndex)
            {
                currentIndex = 0;
            }

            activePages[currentIndex].gameObject.SetActive(true);

            SetPageNumberText();
            // When skipFirstPage is set, landing on the traits page moves straight to the next
            // page.
            if (skipFirstPage && currentIndex == 0)
            {
                NextPage();
            }
        }

        public void SetUI(SynthesisItem item)
        {
            // Builds a result item from the synthesis item by calling MakeAResultItem with null
            // and shows that item.
            SetUI(item.MakeAResultItem(null));
        }

        private void Update()
        {
            if (Input.GetKeyDown(pageChangeKey) && activePages.Count != 0)
            {
                NextPage();
            }
        }



        private void SetPageNumberText()
        {
            // Shows a 1-based number, so index 1 displays "PG: 2".
            pageNumberField.text = "PG: " + (currentIndex % activePages.Count + 1);
        }

        private void NextPage()
        {
            activePages[currentIndex].gameObject.SetActive(false);
            // Wraps past the last page; with 3 pages, index 2 goes to 0.
            currentIndex = (currentIndex + 1) % activePages.Count;
            activePages[currentIndex].gameObject.SetActive(true);
            SetPageNumberText();
            // With skipFirstPage, wrapping to index 0 moves on once more. With 2 pages, going
            // forward from index 1 therefore returns to index 1.
            if (skipFirstPage && currentIndex == 0)
            {
                NextPage();
            }
        }
    }
}
