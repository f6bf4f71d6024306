/*
 * Wraps another effect asset and starts it only after a delay counted in frame time, passing on
 * all arguments including OnComplete, and forwards button changes to the wrapped effect.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/DelayedEffect")]
    public class DelayedEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private float delay;
        [SerializeField] private ActionEffectScriptableObject effect;

        public float Delay { get => delay; set => delay = value; }

        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem)
        {
            float currentDelay = delay;
            // Counts down by Time.deltaTime, one frame per pass, e.g. delay 0.1 with 0.04 s frames
            // goes 0.06, 0.02, -0.02 and waits three frames; a delay of 0 or less skips the wait.
            while (currentDelay > 0)
            {
                currentDelay -= Time.deltaTime;
                yield return null;
            }
            // effect must implement IActionEffect; otherwise the as cast gives null and this call
            // throws.
            IEnumerator effectRoutine = (effect as IActionEffect).Action(Source, PrimaryTarget, SecondaryTargets, OnComplete, sourceItem);
            // The inner routine is stepped by hand and each step becomes a one-frame wait,
            // whatever the inner routine yields.
            while (effectRoutine.MoveNext())
                yield return null;
        }

        public override void ModifyButton(PlayerSkillUIElement element)
        {
            effect.ModifyButton(element);
        }
    }
}
