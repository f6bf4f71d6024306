/*
 * Composite effect that starts every listed child effect at once, steps all their routines each
 * frame until each ends, and invokes the caller's OnComplete once every child has reported
 * completion. Run state lives in fields on the asset, so a new Action call clears the lists and
 * replaces the callback of any run still going.
 */
using CombatSystem.Units.UnitComponents;
using static CombatSystem.Units.UnitComponents.Buff;
using CombatSystem.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/EffectList")]
    public class EffectList : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private List<ActionEffectScriptableObject> effects = new List<ActionEffectScriptableObject>();
        /// <summary>
        /// Child routines still running; stepped once per frame.
        /// </summary>
        private List<IEnumerator> routines = new List<IEnumerator>();
        /// <summary>
        /// Routines whose child effect has invoked its completion callback.
        /// </summary>
        private List<IEnumerator> finishedRoutines = new List<IEnumerator>();
        private System.Action callback;
        public List<ActionEffectScriptableObject> Effects { get => effects; set => effects = value; }

        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem)
        {
            routines.Clear();
            finishedRoutines.Clear();
            callback = OnComplete;
            for (int i = 0; i < Effects.Count; i++)
            {
                var e = Effects[i];
                IEnumerator routine = null;
                // routine is declared first so the lambda captures the variable; the child body
                // only runs on MoveNext, by which time the variable already holds its enumerator.
                routine = (e as IActionEffect).Action(Source, PrimaryTarget, SecondaryTargets, () => { AddToRemoveList(routine); }, sourceItem);
                routines.Add(routine);
            }
            while (routines.Count > 0)
            {
                for (int i = 0; i < routines.Count; i++)
                {
                    // A finished routine is removed and i is stepped back so the entry shifted
                    // into slot i is not skipped.
                    if (!routines[i].MoveNext())
                    {
                        routines.RemoveAt(i);
                        i--;
                    }
                }
                yield return null;
            }
        }
        private void AddToRemoveList(IEnumerator routine)
        {
            finishedRoutines.Add(routine);
            // With three effects the third report triggers callback; an empty Effects list or a
            // child that never reports means callback is never called.
            if (Effects.Count == finishedRoutines.Count)
                callback();

        }
        public override void ModifyButton(PlayerSkillUIElement element)
        {
            // Each child may adjust the same button, applied in list order.
            foreach (var e in Effects)
            {
                e.ModifyButton(element);
            }
        }
    }
}
