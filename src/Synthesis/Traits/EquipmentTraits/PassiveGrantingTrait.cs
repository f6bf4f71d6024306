using CombatSystem.Units.PassiveEffects;
using UnityEngine;

namespace Synthesis.Traits.EquipmentTraits
{
    /// <summary>
    /// On equipment, grants its wearer a passive in combat.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/EquipmentTraits/PassiveGrantingTrait")]
    public class PassiveGrantingTrait : Trait
    {
        [SerializeField] private PassiveEffect passive;

        public PassiveEffect Passive { get { return passive; } }
    }
}
