/*
 * An action effect that gathers targets from its flags and calls PurgeX with count on each
 * target's BuffManager, then reports completion.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Synthesis;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/PurgeEffect")]
    public class PurgeEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField]
        private int count = 1;
        [SerializeField]
        private bool Source;
        [SerializeField]
        private bool SourceTeam;
        [SerializeField]
        private bool PrimaryTarget;
        [SerializeField]
        private bool SecondaryTargets;
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // The fields share names with the parameters: this. reads the flag, and the bare name
            // reads the GameObject. With SourceTeam set, the whole team is taken and the source is
            // removed unless Source is also set.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if(!this.Source)
                {
                    targets.Remove(Source);
                }
            }
            // Primary and secondary targets are appended without checks, so a unit already in the
            // list is purged again.
            if(this.PrimaryTarget)
            {
                targets.Add(PrimaryTarget);
            }
            if(this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            foreach(GameObject item in targets)
            {
                Debug.Log("ss");
                item.GetComponent<BuffManager>().PurgeX(count, true);
            }


            // OnComplete runs before the single yield, so the effect finishes within its first
            // step.
            OnComplete.Invoke();

            yield return null;
        }
    }
}
