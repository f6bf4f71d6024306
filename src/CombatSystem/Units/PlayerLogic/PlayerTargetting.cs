/*
 * Lets the player choose a target for an effect with the mouse. It highlights the hovered unit and
 * any secondary targets the restriction adds, then reports the choice through a callback.
 * StartTargetting stores the restriction and callbacks and sets the static selecting flag. Update
 * then raycasts each frame and checks the unit under the cursor against the restriction. It either
 * highlights that unit or, on a left click, calls onClick. Escape runs the undo callback instead,
 * and Done clears the restriction, which idles Update until the next StartTargetting.
 */
using CombatSystem.Units.UnitComponents;
using Library.Art;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CombatSystem.Units.PlayerLogic
{
    public class PlayerTargetting : MonoBehaviour
    {
        /// <summary>
        /// This is static, so every instance shares it. It is true from StartTargetting until Done.
        /// </summary>
        public static bool currentlySelecting;

        /// <summary>
        /// Holds the units whose flash colour OnHover set. LoseFocus restores them and then empties
        /// the list.
        /// </summary>
        private List<GameObject> highlightedUnits = new List<GameObject>();
        [SerializeField] private GameObject highlightZonePrefab;
        private GameObject highlightZoneInstance;

        /// <summary>
        /// Null while no selection is running; Update does nothing until it is set.
        /// </summary>
        private TargetRestriction currentRestriction;
        private Action<GameObject, List<GameObject>> onClick;
        private Action onEsc;
        private Camera cam;
        /// <summary>
        /// The unit currently highlighted. It lets Update skip rebuilding while the cursor stays on
        /// the same unit.
        /// </summary>
        private GameObject focus;
        private Team ourTeam;

        public static bool CurrentlySelecting { get { return currentlySelecting; } }

        private void Awake()
        {
            // The camera comes from CombatCamera.Instance, so that instance must exist when this
            // component wakes.
            cam = CombatCamera.Instance.GetComponent<Camera>();
            TargetRestriction r = new TargetRestriction();
            r.Type = TargetRestriction.TargetType.EnemyArea;
            r.Range = 3;
        }

        public void StartTargetting(Action OnUndo, Action<GameObject, List<GameObject>> StartEffectsFunction, TargetRestriction Restriction)
        {
            // Assigning rather than adding drops the delegates from the previous session.
            // LoseFocus is then added so that undo also clears highlights.
            onEsc = OnUndo;
            onEsc += () => { LoseFocus(); };
            onClick = StartEffectsFunction;
            // Handlers run in subscription order: the caller's effect first, then highlight
            // cleanup, then Done. The effect therefore sees the selection before the state is
            // cleared.
            onClick += (GameObject a, List<GameObject> b) => { LoseFocus(); };
            onClick += (GameObject a, List<GameObject> b) => { Done(); };
            currentRestriction = Restriction;
            currentlySelecting = true;
            // Self needs no picking: the effect runs at once on this unit with no secondary
            // targets, and the added handlers end the session.
            if (Restriction.Type == TargetRestriction.TargetType.Self)
                onClick(gameObject, new List<GameObject>());
        }

        private void Update()
        {
            // Escape runs undo and LoseFocus, then Done clears the restriction, so the raycast
            // block below is skipped in the same frame.
            if (currentRestriction != null && Input.GetKeyDown(KeyCode.Escape))
            {
                onEsc?.Invoke();
                Done();
            }
            if (currentRestriction != null && currentRestriction.Type != TargetRestriction.TargetType.Self)
            {
                // RaycastAll doesn't sort its hits by distance. Whichever hit with a TeamComponent
                // in its parents first passes the checks below is used.
                foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition + new Vector3(0, 0, 1))))
                {
                    TeamComponent t = hit.transform.GetComponentInParent<TeamComponent>();
                    if (t != null)
                    {
                        // Moving onto a different unit drops the old highlight first. Staying on
                        // the focused unit without clicking keeps its highlight and ends the
                        // frame.
                        if (focus != null && focus != t.gameObject)
                        {
                            LoseFocus();
                        }
                        else if (focus == t.gameObject && !Input.GetMouseButtonDown(0))
                        {
                            return;
                        }

                        if (TeamMatchesTarget(t))
                        {
                            // Dead units are rejected unless the restriction allows them, and the
                            // frame ends with nothing newly highlighted.
                            if (!currentRestriction.CanTargetDead && t.GetComponent<HealthComponent>() != null && t.GetComponent<HealthComponent>().Dead)
                                return;

                            List<GameObject> secondaryTargets = new List<GameObject>();
                            // EnemyArea adds the target's teammates that lie within Range of it,
                            // compared by squared distance: with Range 3, units less than 3 away
                            // (squared 9) are included.
                            if (currentRestriction.Type == TargetRestriction.TargetType.EnemyArea)
                            {
                                foreach (GameObject unit in t.OurTeam.UnitInstances)
                                {
                                    if((unit.transform.position - t.transform.position).sqrMagnitude < (currentRestriction.Range * currentRestriction.Range) && unit != t.gameObject)
                                    {
                                        secondaryTargets.Add(unit);
                                    }
                                }
                            }
                            // For AllEnemies and All, every other live unit on the target's own
                            // team becomes secondary.
                            if (currentRestriction.Type == TargetRestriction.TargetType.AllEnemies || 
                                currentRestriction.Type == TargetRestriction.TargetType.All)
                            {
                                foreach(GameObject unit in t.OurTeam.UnitInstances)
                                {
                                    if (unit != null)
                                    {
                                        secondaryTargets.Add(unit);
                                    }
                                }
                                secondaryTargets.Remove(t.gameObject);
                            }
                            if(currentRestriction.Type == TargetRestriction.TargetType.AllAllies || 
                                currentRestriction.Type == TargetRestriction.TargetType.All)
                            {
                                // For All this adds the target's enemy team as well, so both sides
                                // are covered. For AllAllies it adds the target's own team.
                                foreach(GameObject unit in (currentRestriction.Type == TargetRestriction.TargetType.All ? t.EnemyTeam : t.OurTeam).UnitInstances)
                                {
                                    if (unit != null)
                                    {
                                        secondaryTargets.Add(unit);
                                    }
                                }
                                secondaryTargets.Remove(t.gameObject);
                            }
                            // Focus is set before hover or click so that an unmoved cursor returns
                            // early on the next frame.
                            focus = t.gameObject;
                            if (Input.GetMouseButtonDown(0))
                            {
                                // The click runs the effect, and the delegates added in
                                // StartTargetting then call LoseFocus and Done.
                                onClick(t.gameObject, secondaryTargets);
                            }
                            else
                            {
                                OnHover(t.gameObject, secondaryTargets);
                            }
                            return;
                        }
                    }
                }
                // Reached when no hit gives a valid unit, so hovering empty space or a unit the
                // restriction rejects clears the highlight.
                LoseFocus();
            }
        }

        private void OnHover(GameObject centerTarget, List<GameObject> otherTargets)
        {
            // Adds to the list rather than replacing it. The list is emptied by LoseFocus, which
            // Update calls whenever focus moves.
            highlightedUnits.Add(centerTarget);
            highlightedUnits.AddRange(otherTargets);
            foreach (GameObject unit in highlightedUnits)
            {
                if (unit != null)
                {
                    // White marks the selection. LoseFocus sets FlashColor back to the component's
                    // own Color.
                    unit.GetComponentInChildren<MaterialColorWithFlash>().FlashColor = Color.white;
                }
            }

            MakeHighlight(centerTarget.transform);
        }
        private void MakeHighlight(Transform target)
        {
            highlightZoneInstance = Instantiate(highlightZonePrefab);
            highlightZoneInstance.transform.position = target.position;

            Vector3 startingScale = highlightZoneInstance.transform.localScale;
            // A Range below 1, including 0, leaves the prefab's footprint as it is. Range 3
            // triples x and z and leaves the height unchanged.
            float modifier = Mathf.Max(currentRestriction.Range, 1);

            highlightZoneInstance.transform.localScale =
                new Vector3(startingScale.x * modifier, startingScale.y, startingScale.z * modifier); 
        }
        private void LoseFocus()
        {
            focus = null;
            foreach (GameObject unit in highlightedUnits)
            {
                if (unit == null)
                    continue;

                MaterialColorWithFlash mcwf = unit.GetComponentInChildren<MaterialColorWithFlash>();
                if (mcwf != null)
                {
                    mcwf.FlashColor = mcwf.Color;
                }
            }
            highlightedUnits.Clear();
            // Pairs with MakeHighlight, which creates a new zone on each hover.
            Destroy(highlightZoneInstance);
        }
        private void Done()
        {
            // Clearing the restriction stops Update's work. The delegates stay set until the next
            // StartTargetting replaces them.
            currentRestriction = null;
            currentlySelecting = false;
        }
        /// <summary>
        /// If the unit is on this unit's team, the enemy-only types fail; otherwise the ally-only
        /// types and Self fail. All passes in both cases, and Self passes for an ally, but Update
        /// never raycasts for Self.
        /// </summary>
        private bool TeamMatchesTarget(TeamComponent team)
        {
            if (team.OurTeam.UnitInstances.Contains(this.gameObject))
            {
                if (currentRestriction.Type == TargetRestriction.TargetType.AllEnemies || 
                    currentRestriction.Type == TargetRestriction.TargetType.EnemyArea ||
                    currentRestriction.Type == TargetRestriction.TargetType.SingleEnemy)
                {
                    return false;
                }
                return true;
            }
            if (currentRestriction.Type == TargetRestriction.TargetType.AllAllies ||
                    currentRestriction.Type == TargetRestriction.TargetType.SingleAlly ||
                    currentRestriction.Type == TargetRestriction.TargetType.Self)
            {
                return false;
            }
            return true;
        }
    }
}
