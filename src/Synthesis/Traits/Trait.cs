using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Traits
{
    /// <summary>
    /// A trait an item carries. Two traits combine into a third when the first names the second as its partner.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/Trait")]
    public class Trait : ScriptableObject
    {
        [SerializeField] private string nameKey;
        [SerializeField] private string descriptionKey;
        [SerializeField] private int serializationId = -1;
        [SerializeField] private Trait combinesWith;
        [SerializeField] private Trait combinationResult;

        public string NameKey { get { return nameKey; } }
        public string DescriptionKey { get { return descriptionKey; } }
        public int SerializationId { get { return serializationId; } set { serializationId = value; } }

        /// <summary>
        /// Replaces each pair of traits that combine with the trait they combine into.
        /// </summary>
        public static List<Trait> TraitCombining(List<Trait> traits)
        {
            List<Trait> results = new List<Trait>(traits);
            for (int i = 0; i < results.Count; i++)
            {
                Trait trait = results[i];
                if (trait.combinationResult == null)
                {
                    continue;
                }
                for (int j = 0; j < results.Count; j++)
                {
                    if (j != i && results[j] == trait.combinesWith)
                    {
                        results.RemoveAt(Mathf.Max(i, j));
                        results.RemoveAt(Mathf.Min(i, j));
                        results.Add(trait.combinationResult);
                        i = -1;
                        break;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Keeps one of each trait, in order.
        /// </summary>
        public static List<Trait> RemoveDuplicates(List<Trait> traits)
        {
            List<Trait> results = new List<Trait>();
            foreach (Trait trait in traits)
            {
                if (!results.Contains(trait))
                {
                    results.Add(trait);
                }
            }
            return results;
        }
    }
}
