using System;
using System.Collections.Generic;
using Characters.UI;
using UnityEngine;

namespace AdventureParty.UI
{
    /// <summary>
    /// Shows party members as <see cref="CharacterIcon"/>s and calls back with the one clicked.
    /// </summary>
    public class CharacterGridSelect : MonoBehaviour
    {
        [SerializeField] private List<CharacterIcon> characterIcons;

        /// <summary>
        /// Shows the members that pass the filter (all of them when it is null); clicking one calls onSelect with it.
        /// </summary>
        public void SetUI(List<AdventurePartyMember> members, Predicate<AdventurePartyMember> filter, Action<AdventurePartyMember> onSelect)
        {
            int iconIndex = 0;
            foreach (AdventurePartyMember member in members)
            {
                // Null members are skipped, as ActiveCharacters has them. Members past the number
                // of icons are dropped.
                if (iconIndex < characterIcons.Count && member != null && (filter == null || filter(member)))
                {
                    characterIcons[iconIndex].gameObject.SetActive(true);
                    characterIcons[iconIndex].SetUI(member, onSelect);
                    iconIndex++;
                }
            }
            // Hides the leftover icons, so ones from an earlier, longer list do not stay visible.
            for (; iconIndex < characterIcons.Count; iconIndex++)
            {
                characterIcons[iconIndex].gameObject.SetActive(false);
            }
        }
    }
}
