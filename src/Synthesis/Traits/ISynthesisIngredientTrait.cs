namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that, on an ingredient, changes the item crafted from it.
    /// </summary>
    public interface ISynthesisIngredientTrait
    {
        void ModifySynthesisItem(Item item);
    }
}
