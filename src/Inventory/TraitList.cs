/*
 * A ScriptableObject loot table whose entries are either single traits or nested TraitList tables.
 * GetTraits picks traits by one of two modes. The tiered mode climbs the entry list with a chance
 * set by the loot quality modifier and the world level, and the weighted mode draws by each
 * entry's Probability. EvaluateElement turns the chosen entry into a trait and recurses into
 * nested tables using each table's own mode.
 */
using System.Collections.Generic;
using UnityEngine;
using LevelSelect.Difficulty;
using Synthesis.Traits;

namespace Inventory
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Inventory/TraitList")]
    public class TraitList : ScriptableObject
    {
        /// <summary>
        /// Selects the climbing mode in GetTraitsTiered instead of the weighted draw in
        /// GetTraitsRandom.
        /// </summary>
        [SerializeField]
        [Tooltip("If checked, chooses result for this table with chance being based on general tiering up instead of probability variable")]
        private bool tieredList;

        [SerializeField]
        private List<TraitListElement> elements = new List<TraitListElement>();



        /// <summary>
        /// Item may hold a Trait or another TraitList. MinimumWorldLevel is used only in tiered
        /// mode and Probability only in weighted mode.
        /// </summary>
        [System.Serializable]
        private class TraitListElement
        {
            public Object Item;
            public int MinimumWorldLevel;

            public float Probability = 1;
        }

        /// <summary>
        /// Flattens this table and all nested tables into one list; a trait listed in several
        /// places appears once for each place.
        /// </summary>
        public List<Trait> GetAllTraits()
        {
            List<Trait> traits = new List<Trait>();
            Debug.Log(name);
            foreach (TraitListElement element in elements)
            {
                Trait t = element.Item as Trait;
                TraitList list = element.Item as TraitList;
                if (t)
                {
                    traits.Add(t);
                }
                if (list)
                {
                    traits.AddRange(list.GetAllTraits());
                }
            }
            return traits;
        }

        public List<Trait> GetTraits(int traitCount)
        {
            if (tieredList)
            {
                return GetTraitsTiered(traitCount);
            }
            else
            {
                return GetTraitsRandom(traitCount);
            }
        }

        /// <summary>
        /// Entries are expected in rising MinimumWorldLevel order. Climbing stops at the first
        /// entry whose level is above the world level, and the list must not be empty because entry
        /// 0 is always reachable. Duplicates are allowed.
        /// </summary>
        public List<Trait> GetTraitsTiered(int traitCount)
        {
            List<Trait> outputList = new List<Trait>();

            for (int i = 0; i < traitCount; i++)
            {
                int maxIndex = 0;
                // Each step up first requires the next entry to be unlocked, then a roll at or
                // below thres. With LootQualityModifier 2, thres = 1 − 1/2.25 ≈ 0.556, so each
                // further step has about a 56% chance. With a modifier of 0, thres is 0 and the
                // pick nearly always stays at entry 0.
                for (; maxIndex < elements.Count - 1 && elements[maxIndex + 1].MinimumWorldLevel <= DifficultyHandler.WorldLevel; maxIndex++)
                {
                    float chance = Random.Range(0f, 1f);
                    float thres = 1 - 1 / Mathf.Pow(1.5f, DifficultyHandler.LootQualityModifier);
                    if (chance > thres)
                    {
                        break;
                    }
                }
                outputList.Add(EvaluateElement(elements[maxIndex]));
            }

            return outputList;
        }

        
        /// <summary>
        /// Weighted draw. The loop walks the entries and subtracts their weights until the roll
        /// reaches zero or below. With weights 1 and 3, a roll of 2.5 gives 1.5 after the first
        /// entry and −1.5 after the second, so the second entry is picked.
        /// </summary>
        public List<Trait> GetTraitsRandom(int traitCount)
        {
            float totalProbability = 0;
            foreach (TraitListElement element in elements)
            {
                totalProbability += element.Probability;
            }

            List<Trait> outputList = new List<Trait>();

            for (int i = 0; i < traitCount; i++)
            {
                float chance = Random.Range(0, totalProbability);
                foreach (TraitListElement element in elements)
                {
                    chance -= element.Probability;
                    if (chance <= 0)
                    {
                        Trait t = EvaluateElement(element);
                        // A draw that repeats an earlier trait is dropped, not redrawn, so the
                        // result can be shorter than traitCount.
                        if (outputList.Contains(t))
                        {
                            break;
                        }
                        outputList.Add(t);
                        break;
                    }
                }
            }

            return outputList;
        }

        
        private Trait EvaluateElement(TraitListElement element)
        {
            Trait trait = element.Item as Trait;
            TraitList subtable = element.Item as TraitList;
            if (trait != null)
            {
                return trait;
            }
            if (subtable != null)
            {
                // A nested table draws exactly one trait with its own tiered or weighted mode.
                return subtable.GetTraits(1)[0];
            }
            Debug.LogError("Bad trait result");
            return null;
        }
    }
}
