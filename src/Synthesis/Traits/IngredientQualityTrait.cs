using UnityEngine;

namespace Synthesis.Traits
{
    /// <summary>
    /// On an ingredient, raises the quality of the item crafted from it.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/IngredientQualityTrait")]
    public class IngredientQualityTrait : Trait, ISynthesisIngredientTrait
    {
        [SerializeField] private int qualityBonus;

        public void ModifySynthesisItem(Item item)
        {
            item.Quality = Mathf.Min(Item.MAXQUALITY, item.Quality + qualityBonus);
        }
    }
}
