/*
 * Shows the XP result of a fight for each active party slot and levels up the characters that have
 * enough XP. Members that levelled, and copies of their characters taken before levelling, are
 * collected in matching order. Both lists are passed to the finish callback when the screen is
 * closed.
 */
using System.Collections.Generic;
using UnityEngine;
using AdventureParty;
using Library.UI;
using Characters;

namespace CombatSystem.UI
{
    public class XPUI : MonoBehaviour
    {
        [SerializeField] List<XPUIElement> elements = new List<XPUIElement>();
        List<AdventurePartyMember> levelingUpMembers = new List<AdventurePartyMember>();
        List<Character> preLevelCharacters = new List<Character>();
        private System.Action<List<AdventurePartyMember>, List<Character>> OnFinishCallback;
        public void SetUI(System.Action<List<AdventurePartyMember>, List<Character>> OnFinishCallback)
        {
            this.OnFinishCallback = OnFinishCallback;
            EscapeToBack ETB = GetComponent<EscapeToBack>();
            ETB.OnEscape += Finish;
            // Elements map by index to PlayerParty.ActiveCharacters, and empty slots hide their
            // element.
            for (int i = 0; i < elements.Count; i++)
            {

                if (PlayerParty.Instance.ActiveCharacters[i] == null)
                {
                    elements[i].gameObject.SetActive(false);
                    continue;
                }

                int levelsGained = 0;
                if (PlayerParty.Instance.ActiveCharacters[i].Character.LevelUpReady())
                {
                    // The copy is taken before LevelUp so the pre-level state is kept next to the
                    // levelled character. Both lists grow together, so their entries stay paired
                    // by index.
                    preLevelCharacters.Add(Instantiate(PlayerParty.Instance.ActiveCharacters[i].Character));
                    levelsGained = PlayerParty.Instance.ActiveCharacters[i].Character.LevelUp();
                    levelingUpMembers.Add(PlayerParty.Instance.ActiveCharacters[i]);
                }
                elements[i].SetUI(PlayerParty.Instance.ActiveCharacters[i], levelsGained);
            }
        }

        void Update()
        {
            // Return finishes and destroys this screen; escape runs Finish through the OnEscape
            // handler registered in SetUI.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Finish();
                Destroy(gameObject);
            }
        }

        void Finish()
        {
            OnFinishCallback?.Invoke(levelingUpMembers, preLevelCharacters);
        }
    }
}
