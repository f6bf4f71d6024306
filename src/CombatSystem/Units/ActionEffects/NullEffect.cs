/*
 * Effect that changes nothing: its routine invokes OnComplete on the first step and ends after one
 * yield.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/NullEffect")]
    public class NullEffect : ActionEffectScriptableObject, IActionEffect
    {
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem)
        {
            // OnComplete is invoked without a null check, so it must be supplied.
            OnComplete.Invoke();
            yield return null;
        }
    }
}
