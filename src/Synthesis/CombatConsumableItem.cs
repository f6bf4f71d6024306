using CombatSystem.Units;
using UnityEngine;

namespace Synthesis
{
    /// <summary>
    /// An item that can be used in combat a number of times; its action's effects are given by a
    /// <see cref="Traits.ConsumableEffectTrait"/>.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/CombatConsumableItem")]
    public class CombatConsumableItem : Item
    {
        /// <summary>
        /// Number of times the item can be used in combat. It is writable so the count can be
        /// changed on a cloned instance.
        /// </summary>
        [SerializeField] private int uses;
        [SerializeField] private ItemAction action = new ItemAction();

        public int Uses { get { return uses; } set { uses = value; } }
        public ItemAction Action { get { return action; } }
    }
}
