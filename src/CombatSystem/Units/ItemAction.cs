/*
 * Carries out an item's action: the player picks targets under the serialized restriction, then
 * the animation effect list plays and, when it completes, the item's effect list runs with the
 * same targets and item. Both lists run as coroutines on the acting unit, and the turn delay
 * reaches the finish callback only after the second list ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using Synthesis;

namespace CombatSystem.Units
{
    [Serializable]
    public class ItemAction : IUnitAction
    {
        public Item SourceItem
        {
            get { return sourceItem; }
            set { sourceItem = value; }
        }

        public EffectList Effects
        {
            get { return effects; }
            set { effects = value; }
        }

        [SerializeField] TargetRestriction target;

        [SerializeField] EffectList animEffects;
        EffectList effects;

        GameObject source;

        [SerializeField] float turnOrderMultiplier = 1f;
        [SerializeField] int turnOrderModifier;

        Item sourceItem;

        public bool IsUsable(GameObject unit)
        {
            Debug.LogError("Should Never Happen, for now at least");
            return true;
        }

        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            Debug.LogError("Should Never Happen");
            if(effects != null)
                effects.ModifyButton(element);
        }

        /// <summary>
        /// Unlike SimpleUnitAction, this always starts targeting, even for TargetType None, and
        /// shows no delay preview.
        /// </summary>
        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            source = targetting.gameObject;
            targetting.StartTargetting(OnUndo, (PrimaryTarget, OtherTargets) => { StartActing(targetting.gameObject, PrimaryTarget, OtherTargets, OnFinish); }, target);
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            // Delay is (default + modifier) * multiplier, truncated toward zero; e.g. default 100,
            // modifier 20 and multiplier 1.5 give 180.
            int delay = Source.GetComponent<UnitTurnTakingInterface>().DefaultTurnDelay;
            delay += turnOrderModifier;
            delay = (int)(delay * turnOrderMultiplier);

            // The item effects start only from the animation list's completion callback, so they
            // play strictly after it; Effects has no serialized value and must be assigned before
            // acting.
            var action = animEffects.Action(Source, PrimaryTarget, SecondaryTargets: OtherTargets, OnComplete: delegate
            {
                var act = effects.Action(Source, PrimaryTarget, SecondaryTargets: OtherTargets, OnComplete: () => { OnFinish(delay); }, sourceItem: sourceItem);

                Source.GetComponent<MonoBehaviour>().StartCoroutine(act);
            }, sourceItem: sourceItem);

            Source.GetComponent<MonoBehaviour>().StartCoroutine(action);
        }
    }
}
