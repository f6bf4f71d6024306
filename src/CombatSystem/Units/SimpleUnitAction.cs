/*
 * Defines a reusable unit skill as an asset: localization keys, icon, target rule, requirements
 * and effects. When chosen, it previews its turn delay in the turn-order UI, lets the player pick
 * targets unless the rule is None, then pays the requirements and runs the effect list as a
 * coroutine on the acting unit, reporting the delay once the effects finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;

namespace CombatSystem.Units
{
    [CreateAssetMenu(menuName = "Combat/Actions/SimpleUnitAction")]
    public class SimpleUnitAction : ScriptableObject, IUnitAction
    {
        public string NameKey { get { return nameKey; } set { nameKey = value; } }
        [SerializeField] string nameKey;

        public string DescriptionKey { get { return descriptionKey; } set { descriptionKey = value; } }
        [SerializeField] string descriptionKey;

        public Sprite Icon { get { return icon; } set { icon = value; } }
        [SerializeField] Sprite icon;

        [SerializeField] TargetRestriction target;

        GameObject source;

        [SerializeField] ActionRequirementList requirements;
        [SerializeField] EffectList effects;

        [SerializeField] float turnOrderMultiplier = 1f;
        [SerializeField] int turnOrderModifier;

        public bool IsUsable(GameObject unit)
        {
            // With no requirement list the action is always usable.
            if (requirements == null)
                return true;

            return requirements.RequirementsMet(unit);
        }

        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            // Same formula as in StartActing, computed here only for the preview; e.g. default
            // 200, modifier -50 and multiplier 0.5 give 75.
            int delay = targetting.GetComponent<UnitTurnTakingInterface>().DefaultTurnDelay;
            delay += turnOrderModifier;
            delay = (int)(delay * turnOrderMultiplier);

            TurnOrderUI.Instance.PreviewAction(targetting.gameObject, delay);

            source = targetting.gameObject;
            if (target.Type != TargetRestriction.TargetType.None)
            {
                targetting.StartTargetting(OnUndo, (PrimaryTarget, OtherTargets) => { StartActing(targetting.gameObject, PrimaryTarget, OtherTargets, OnFinish); }, target);
            }
            else
            {
                // Without targeting, the primary target and other targets passed on are null, so
                // the effects receive no targets.
                StartActing(targetting.gameObject, null, null, OnFinish);
            }
        }

        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            if(requirements != null)
                requirements.ModifyButton(unit, element);
            if(effects != null)
                effects.ModifyButton(element);

            // The name field needs an I2 Localize component, whose term is set from NameKey.
            element.NameField.GetComponent<I2.Loc.Localize>().Term = NameKey;
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            // Costs are paid only when acting, after targeting, so undoing during targeting costs
            // nothing.
            if (requirements != null)
                requirements.PayRequirements(Source);

            int delay = Source.GetComponent<UnitTurnTakingInterface>().DefaultTurnDelay;
            delay += turnOrderModifier;
            delay = (int)(delay * turnOrderMultiplier);

            var action = effects.Action(Source, PrimaryTarget, SecondaryTargets: OtherTargets, OnComplete: () => { OnFinish(delay); }, sourceItem: null);

            Source.GetComponent<MonoBehaviour>().StartCoroutine(action);
        }
    }
}
