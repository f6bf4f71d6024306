/*
 * An action effect that builds stat buffs and applies them. Targets are gathered from the four
 * flags, then the source's StatBuffFactoryComponent creates one buff list for that many targets.
 * Traits on the source item may modify the list, and each buff is applied from the source to the
 * target at the same index.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Synthesis;
using Synthesis.Traits;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/StatBuffEffect")]
    public class StatBuffEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField]
        private string buffNameKey;
        [SerializeField]
        private string buffDescriptionKey;
        [SerializeField]
        private bool Source;
        [SerializeField]
        private bool SourceTeam;
        [SerializeField]
        private bool PrimaryTarget;
        [SerializeField]
        private bool SecondaryTargets;
        [SerializeField][BitMask(typeof(Characters.Stats.Stat))]
        private Characters.Stats.Stat stats;
        [SerializeField] [BitMask(typeof(Characters.Stats.Stat))]
        private Characters.Stats.Stat statScaling;
        [SerializeField][FormerlySerializedAs("ratio")]
        private float baseValue;
        [SerializeField]
        private int duration;
        [SerializeField]
        private Buff.BuffDurationType durationType;
        [SerializeField] [BitMask(typeof(Buff.MergeType))]
        private Buff.MergeType mergeType;
        [SerializeField]
        private bool purgeable;
        [SerializeField]
        private bool cleanseable;
        public int Duration { get => duration; set => duration = value; }
        public Characters.Stats.Stat Stats { get => stats; set => stats = value; }
        public Buff.BuffDurationType DurationType { get => durationType; set => durationType = value; }
        public float BaseValue { get => baseValue; set => baseValue = value; }
        public Characters.Stats.Stat StatScaling { get => statScaling; set => statScaling = value; }
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // this.Source is the flag and Source is the acting unit. For example, SourceTeam on
            // and Source off with a team of three gives the two allies.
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
            if(this.PrimaryTarget)
            {
                targets.Add(PrimaryTarget);
            }
            if(this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            
            
            // The factory receives targets.Count, and the loop below pairs buffList[i] with
            // targets[i], so the list must not be longer than the targets.
            List<StatBuff> buffList = Source.GetComponent<StatBuffFactoryComponent>().CreateBuff(baseValue, Duration, StatScaling, Stats, targets.Count, sourceItem, mergeType, buffNameKey, buffDescriptionKey, cleanseable, purgeable);
            if (sourceItem != null)
            {
                // The as-cast skips traits that don't implement IItemStatBuffModifyingTrait; the
                // others may change the buffs before they are applied.
                foreach (var trait in sourceItem.InherentTraits)
                {
                    (trait as IItemStatBuffModifyingTrait)?.ModifyBuffs(buffList);
                }
            }

            for (int i = 0; i < buffList.Count; i++)
            {
                // The description key and duration type are set again after the trait step, so
                // these two fields always match this effect's settings whatever a trait did.
                buffList[i].BuffDescriptionKey = buffDescriptionKey;
                buffList[i].DurationType = durationType;
                buffList[i].Apply(Source, targets[i]);
            }

            // OnComplete runs before the single yield.
            OnComplete?.Invoke();

            yield return null;
        }
    }
}
