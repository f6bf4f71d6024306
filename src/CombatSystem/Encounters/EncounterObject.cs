/*
 * Starts a combat when the player touches this overworld object and runs the reward sequence after
 * a win. On contact it hides the player, spawns the combat scene, builds a player team from the
 * party and a random enemy team, and hands both to the TurnOrderHandler. A win then moves through
 * a chain of callbacks: XP is awarded, the XP screen calls DoLevelUps once per levelling member,
 * then DoLoot runs. Closing the loot screen leads to Finish, which restores the player and
 * destroys this object. A loss or a flee loads a scene instead.
 */
using System.Collections.Generic;
using AdventureParty;
using Characters;
using CombatSystem.UI;
using Library.UI;
using LevelSelect.Difficulty;
using Overworld.OnZoneEnterEvents;
using Overworld.UI;
using Synthesis;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CombatSystem.Encounters
{
    /// <summary>
    /// Used by the overworld, should live inside of an enemy
    /// </summary>
    public class EncounterObject : MonoBehaviour
    {
        [SerializeField] private int unitCountMinimum;

        [SerializeField] private int unitCountMaximum;

        [SerializeField] private List<Enemy> possibleEnemies;

        [SerializeField] private DifficultyModifier MobDifficulty;

        [SerializeField] private Transform combatParent;
        [SerializeField] private GameObject combatPrefab;
        private GameObject combatInstance;

        [SerializeField] private GameObject combatCanvasPrefab;
        private GameObject combatCanvasInstance;

        [SerializeField]
        [BitMask(typeof(Synergy))] private Synergy startingSynergy;

        [SerializeField] private GameObject xpUIPrefab;
        [SerializeField] private GameObject lootUIPrefab;

        private GameObject player;
        [SerializeField] GameObject levelUpUIPrefab;
        [SerializeField] private GameEventHandler postDeathEvents;

        /// <summary>
        /// These are the Enemy assets picked for the current fight; DoXP and DoLoot read rewards
        /// from them, not from the combat copies.
        /// </summary>
        private List<Enemy> enemies = new List<Enemy>();

        private void OnCollisionEnter(Collision collision)
        {
            // Solid collisions are routed into the same start logic as triggers.
            OnTriggerEnter(collision.collider);
        }

        /// <summary>
        /// Begin combat with the player
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                //note we use setactive false to show that if there is no combat, the player shouldn't exist
                player = other.gameObject;
                // The player stays hidden for the whole fight; Finish is what reactivates it.
                player.SetActive(false);

                // With no parent set, the combat copies this object's position and rotation; with
                // one, the combat is parented to it instead.
                if (combatParent == null)
                {
                    combatInstance = Instantiate(combatPrefab);
                    combatInstance.transform.position = transform.position;
                    combatInstance.transform.rotation = transform.rotation;

                }
                else
                {
                    combatInstance = Instantiate(combatPrefab, combatParent);
                }
                Team players = ScriptableObject.CreateInstance(typeof(Team)) as Team;
                foreach (AdventurePartyMember member in PlayerParty.Instance.ActiveCharacters)
                {
                    // Empty party slots stay as null entries, so team positions match the party's
                    // slot order.
                    if (member == null)
                    {
                        players.UnitCharacters.Add(null);
                    }
                    else
                    {
                        players.UnitCharacters.Add(member.Character);
                    }
                }
                players.CurrentSynergy = startingSynergy;
                Team enemies = ScriptableObject.CreateInstance(typeof(Team)) as Team;
                // Random.Range with ints excludes its upper bound, hence the +1 that makes
                // unitCountMaximum reachable. Example: min 2 and max 4 give 2, 3 or 4 enemies.
                int unitCount = Random.Range(unitCountMinimum, unitCountMaximum + 1);
                for (int i = 0; i < unitCount; i++)
                {
                    var enemy = possibleEnemies[Random.Range(0,possibleEnemies.Count)];
                    // The local team named enemies hides the field of the same name, so
                    // this.enemies is needed to record the picked asset.
                    this.enemies.Add(enemy);
                    // Characters are cloned so difficulty changes and stat rebuilding touch only
                    // this fight's copy. Global difficulty is applied first, then this mob's
                    // modifier, then stats are rebuilt to include both.
                    enemies.UnitCharacters.Add(Instantiate(enemy.Character));
                    enemies.UnitCharacters[i].SetDifficultyModifiers(true);
                    MobDifficulty.ModifyEnemy(enemies.UnitCharacters[i]);
                    enemies.UnitCharacters[i].SetCurrentStats();

                }
                combatInstance.GetComponent<TurnOrderHandler>().Players = players;

                combatInstance.GetComponent<TurnOrderHandler>().Enemies = enemies;
                // Both teams must be assigned before InitCombat. The object is deactivated before
                // StartCombat, so it gets no further collision callbacks during the fight.
                combatInstance.GetComponent<TurnOrderHandler>().InitCombat(this);
                combatCanvasInstance = Instantiate(combatCanvasPrefab, combatInstance.transform);
                combatCanvasInstance.GetComponent<CombatCanvasHUD>().SetUI(players);
                gameObject.SetActive(false);
                combatInstance.GetComponent<TurnOrderHandler>().StartCombat();
            }
        }


        public void OnPlayerWin()
        {
            Debug.Log("PWin");
            DoXP();
        }

        private void DoXP()
        {
            // The total is the sum of each enemy's Xp times its Character level, read from the
            // Enemy asset, and every non-null party member gets the full total. Example: two
            // enemies with Xp 10 at level 5 give each member 100.
            int xp = 0;
            foreach (Enemy e in enemies)
            {
                int exp = e.Xp;
                exp *= e.Character.Level;
                xp += exp;
            }

            foreach (AdventurePartyMember member in PlayerParty.Instance.ActiveCharacters)
            {
                if (member != null)
                {
                    member.Character.Xp += xp;
                }
            }
            var xpUI = Instantiate(xpUIPrefab);
            // The XP screen is given DoLevelUps as the callback that continues the chain.
            xpUI.GetComponent<XPUI>().SetUI(DoLevelUps);
        }

        private void DoLevelUps(List<AdventurePartyMember> members, List<Character> preLevelCharacters )
        {
            // This method is called over and over: each call shows one level-up screen for the
            // first member and passes itself along. An empty list therefore means every member has
            // been shown, and loot follows.
            if (members.Count == 0)
            {
                DoLoot();
                return;
            }
            var levelUpUI = Instantiate(levelUpUIPrefab);
            levelUpUI.GetComponent<LevelUpUI>().SetUI(members, preLevelCharacters, DoLevelUps);
            // LevelUpUI was handed these same list objects, so removing the first entry here also
            // shortens the lists it holds.
            members.RemoveAt(0);
            preLevelCharacters.RemoveAt(0);
        }

        private void DoLoot()
        {
            List<Item> items = new List<Item>();
            float money = 0;
            foreach(Enemy e in enemies)
            {
                items.AddRange(e.MakeDrops());
                // Money is scaled by each Enemy asset's Character level, like XP.
                money += e.Money * e.Character.Level;
            }
            Currencies.Money += money;
            var lootUI = Instantiate(lootUIPrefab);
            lootUI.GetComponent<CollectionNodeUI>().SetUI(items);
            EscapeToBack ETB = lootUI.GetComponent<EscapeToBack>();
            // Closing the loot screen ends the encounter.
            ETB.OnEscape += () => Finish();
        }

        private void Finish()
        {
            // Post-fight events run before the player is reactivated and this encounter is
            // destroyed.
            postDeathEvents?.RunEvents();
            player?.SetActive(true);
            Destroy(gameObject);
        }

        public void OnEnemyWin()
        {
            Debug.Log("EWin");

            // A loss sends the game to the town scene.
            SceneManager.LoadScene("townLevel");
        }
        public void OnFlee()
        {
            // Fleeing reloads the active scene.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

    }
}
