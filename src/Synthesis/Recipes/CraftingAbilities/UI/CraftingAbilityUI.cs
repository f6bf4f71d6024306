/*
 * Rebuilds the ability list for a synthesis item. It destroys the elements created earlier,
 * creates one CraftingAbilityElement under the parent for each ability, and passes each one the
 * shared callback and the item. It then shows the assistant sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.CraftingAbilities.UI {
    public class CraftingAbilityUI : MonoBehaviour {
        [SerializeField] private GameObject craftingAbilityElement;
        [SerializeField] private Transform craftingAbilityParent;

        private List<GameObject> elements = new List<GameObject>();
        //adding only for visuals
        [SerializeField] Image assistantIcon;

        public void SetUI(List<CraftingAbility> abilities, System.Action callbackForElements, SynthesisItem synthesisItem, Sprite assistantSprite) {
            foreach (GameObject element in elements) {
                Destroy(element);
            }
            foreach (CraftingAbility ability in abilities) {
                GameObject element = Instantiate(craftingAbilityElement, craftingAbilityParent);
                elements.Add(element);
                element.GetComponent<CraftingAbilityElement>().SetUI(ability, callbackForElements, synthesisItem);
            }
            //adding for visuals
            assistantIcon.sprite = assistantSprite;
            // Activating the icon's parent makes the assistant panel visible once SetUI has been
            // called.
            assistantIcon.transform.parent.gameObject.SetActive(true);      
        }
    }
}
