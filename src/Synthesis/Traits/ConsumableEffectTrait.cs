using CombatSystem.Units.ActionEffects;
using UnityEngine;

namespace Synthesis.Traits
{
    /// <summary>
    /// Holds what a combat consumable does: gives a <see cref="CombatConsumableItem"/> carrying it the effects of its action.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/ConsumableEffectTrait")]
    public class ConsumableEffectTrait : Trait, ISynthesisTimeTrait
    {
        [SerializeField] private EffectList effects;

        public void ModifyItem(Item item)
        {
            CombatConsumableItem consumable = item as CombatConsumableItem;
            if (consumable != null)
            {
                consumable.Action.Effects = effects;
            }
        }
    }
}
