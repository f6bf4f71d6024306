/*
 * A clickable face icon for one party member: SetUI stores the member and shows its face, and a
 * button press passes the stored member to the supplied callback.
 */
using AdventureParty;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class CharacterIcon : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Image icon;
        AdventurePartyMember member;

        Action<AdventurePartyMember> onClickActions;

        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            this.onClickActions?.Invoke(member);
        }

        public void SetUI(AdventureParty.AdventurePartyMember member, Action<AdventurePartyMember> onClickActions)
        {
            // Callbacks are added, not replaced, so each SetUI call adds another handler that runs
            // on every click.
            this.onClickActions += onClickActions;
            this.member = member;
            icon.sprite = member.FaceIcon;
        }
    }
}
