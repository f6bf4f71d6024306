/*
 * Effect that builds a target list from four inspector flags and calls CleanseX with the
 * configured count on each target's BuffManager, then invokes OnComplete before its one yield.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/CleanseEffect")]
    public class CleanseEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private bool Source;
        [SerializeField] private bool SourceTeam;
        [SerializeField] private bool PrimaryTarget;
        [SerializeField] private bool SecondaryTargets;
        [SerializeField] private int count = 1;
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // The source is added alone only when SourceTeam is off, since the team branch below
            // decides about the source itself.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                // With SourceTeam on and Source off, the source is taken back out of the team
                // list; List.Remove drops only its first occurrence.
                if (!this.Source)
                {
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            // The list is not de-duplicated, so a unit chosen by more than one flag, such as a
            // primary target who is also a teammate, is cleansed once per entry; a target without
            // a BuffManager makes this call throw.
            foreach (var target in targets)
            {
                target.GetComponent<BuffManager>().CleanseX(count, true);
            }
            OnComplete.Invoke();
            yield return null;
        }
    }
}
