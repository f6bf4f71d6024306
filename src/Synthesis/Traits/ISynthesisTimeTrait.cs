namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the item carrying it when the item is made (crafted, dropped or loaded).
    /// </summary>
    public interface ISynthesisTimeTrait
    {
        void ModifyItem(Item item);
    }
}
