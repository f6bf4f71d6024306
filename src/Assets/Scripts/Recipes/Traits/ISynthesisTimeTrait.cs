namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the item carrying it when the item is made (crafted, dropped or loaded).
    /// </summary>
    public interface ISynthesisTimeTrait
    {
        /// <summary>
        /// Changes the item carrying this trait.
        /// </summary>
        void ModifyItem(Item item);
    }
}
