/*
 * Shows the level-up screen for the first party member. It animates level and each stat from a
 * pre-level copy of the character to the current one. It finishes through Return or the
 * EscapeToBack component by calling the caller's callback with the full lists.
 */
using AdventureParty;
using Characters;
using Library.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.UI
{
    public class LevelUpUI : MonoBehaviour
    {
        #region Private Variables
        private AdventurePartyMember partyMember;
        private Character preLevelCharacter;
        [SerializeField]
        private LevelUpElement levelElement;
        [SerializeField]
        private LevelUpElement hpElement;
        [SerializeField]
        private LevelUpElement mpElement;
        [SerializeField]
        private LevelUpElement atkElement;
        [SerializeField]
        private LevelUpElement defElement;
        [SerializeField]
        private LevelUpElement speedElement;
        private System.Action OnFinishCallback;
        #endregion

        #region Public Methods
        public void SetUI(List<AdventurePartyMember> partyMembers, List<Character> preLevelCharacters, System.Action<List<AdventurePartyMember>, List<Character>> OnFinishCallback)
        {
            // Both lists must be non-empty. Only index 0 is shown here, though the callback
            // receives both whole lists.
            this.partyMember = partyMembers[0];
            this.preLevelCharacter = preLevelCharacters[0];
            // Wrapping the typed callback in a parameterless action lets the same closure serve
            // both the Escape event and the Return key.
            this.OnFinishCallback = () => 
            { 
                OnFinishCallback?.Invoke(partyMembers, preLevelCharacters);
            };

            var escape = GetComponent<EscapeToBack>();
            escape.OnEscape += this.OnFinishCallback;

            preLevelCharacter.SetCurrentStats();
            partyMember.Character.SetCurrentStats();    

            levelElement.SetUI(preLevelCharacter.Level, partyMember.Character.Level);
            hpElement.SetUI(preLevelCharacter.CurrentStats.Health, partyMember.Character.CurrentStats.Health);
            mpElement.SetUI(preLevelCharacter.CurrentStats.Mana, partyMember.Character.CurrentStats.Mana);
            atkElement.SetUI(preLevelCharacter.CurrentStats.Attack,partyMember.Character.CurrentStats.Attack);
            defElement.SetUI(preLevelCharacter.CurrentStats.Defense, partyMember.Character.CurrentStats.Defense);
            speedElement.SetUI(preLevelCharacter.CurrentStats.Speed, partyMember.Character.CurrentStats.Speed);
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Return))
            {
                OnFinishCallback?.Invoke();
                // Return both finishes and destroys the panel; the Escape subscription here only
                // invokes the callback.
                Destroy(gameObject); 
            }
        }
        #endregion
    }
}
