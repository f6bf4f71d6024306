using Overworld.TopDownCharacterControls.Clickables;
using Synthesis.Recipes;
using Stores.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Stores {
    /// <summary>
    /// Clickable for inheriting and removing items from a <see cref="StoreNPC"/>'s store
    /// Requires an <see cref="RecipeRequirement"/> that defines what the <see cref="StoreNPC"/> stores.
    /// </summary>
    public class StoreInherit : MonoBehaviour {
        [SerializeField] private CreateOverworldInteractableMenuOnClick menu;
        [SerializeField] private StoreNPC store;
        [SerializeField] private GameObject menuPrefab;
        private GameObject menuInstance;

        [SerializeField] private RecipeRequirement requirement;

        /// <summary>
        /// Adds the action and its label key in the same call, so the two menu lists always grow
        /// together.
        /// </summary>
        private void Start() {
            menu.Actions.Add(OnMenuClick);
            menu.ButtonNames.Add("menu.inherit");
        }

        /// <summary>
        /// Each click opens a new inherit window for this NPC's store, limited to what the
        /// requirement accepts.
        /// </summary>
        public void OnMenuClick() {
            menuInstance = Instantiate(menuPrefab);
            menuInstance.GetComponent<StoreInheritUI>().SetUI(store.Store, requirement);
        }
    }
}
