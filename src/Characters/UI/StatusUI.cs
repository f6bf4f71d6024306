/*
 * Builds the party selection strip when it wakes: active members first, then inactive ones, each
 * given an icon in order. Clicking an icon opens a status screen for that member.
 */
using System.Collections.Generic;
using UnityEngine;
using AdventureParty;

namespace Characters.UI
{
    public class StatusUI : MonoBehaviour
    {
        [SerializeField] private GameObject characterStatusUIPrefab;
        GameObject characterStatusUIInstance;

        [SerializeField] private List<CharacterIcon> characterIcons;

        private void Awake()
        {
            List<AdventurePartyMember> members = new List<AdventurePartyMember>();
            members.AddRange(AdventureParty.PlayerParty.Instance.ActiveCharacters);
            members.AddRange(PlayerParty.Instance.InactiveCharacters);

            for (int j = 0; j < characterIcons.Count; j++)
            {
                CharacterIcon icon = characterIcons[j];
                // Icons past the member count or for null entries are hidden; with 3 members and 5
                // icons, icons 3 and 4 are hidden.
                if (j < members.Count && members[j] != null)
                {
                    icon.gameObject.SetActive(true);
                    icon.SetUI(members[j], MakeStatusUI);
                } else
                {
                    icon.gameObject.SetActive(false);
                }
            }
        }

        private void Update()
        {
        }

        private void MakeStatusUI(AdventurePartyMember target)
        {
            // Each click creates a new status screen under this object's parent.
            characterStatusUIInstance = Instantiate(this.characterStatusUIPrefab, this.transform.parent);
            characterStatusUIInstance.GetComponent<CharacterStatusUI>().SetUI(target);
        }
    }
}
