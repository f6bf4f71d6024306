/*
 * Lists which configured recipe requirement categories an item matches. Each call destroys the
 * previous icons and creates one icon for each category whose Matches accepts the item.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis;
using Synthesis.Recipes;

namespace Inventory.UI
{
    public class MaterialPage : MonoBehaviour
    {
        [SerializeField]
        private GameObject iconPrefab;
        [SerializeField]
        private Transform contentParent;


        [SerializeField]
        private List<RecipeRequirement> categories;

        private List<GameObject> instances = new List<GameObject>();


        public void SetUI(Item target)
        {
            foreach (GameObject g in instances)
            {
                Destroy(g);
            }
            instances.Clear();

            foreach (RecipeRequirement c in categories)
            {
                if (c.Matches(target))
                {
                    GameObject g = Instantiate(iconPrefab, contentParent);
                    g.GetComponent<MaterialIconElement>().SetUI(c);
                    instances.Add(g);
                }
            }


        }
        
    }
}
