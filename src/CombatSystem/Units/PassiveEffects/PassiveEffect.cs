/*
 * Base asset for passive effects. It holds the localization keys and icon used to present an
 * effect. It also declares the three hooks that every effect must implement: attaching to a unit,
 * detaching from it, and applying an item's buff.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis;

namespace CombatSystem.Units.PassiveEffects
{
    public abstract class PassiveEffect : ScriptableObject
    {
        [SerializeField] private string nameKey;
        [SerializeField] private string descriptionKey;
        [SerializeField] private Sprite icon;

        public string NameKey
        {
            get { return nameKey; }
            set { nameKey = value; }
        }
        
        public string DescriptionKey
        {
            get { return descriptionKey; }
            set { descriptionKey = value; }
        }
        
        public Sprite Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        
        /// <summary>
        /// The item argument is optional. Subclasses that scale with items read its QualityModifier
        /// only when it is non-null.
        /// </summary>
        public abstract void ApplyToUnit(GameObject Unit, Item item=null);
        public abstract void RemoveFromUnit(GameObject Unit);

        public abstract void ApplyItemBuff(Item Item);
    }
}
