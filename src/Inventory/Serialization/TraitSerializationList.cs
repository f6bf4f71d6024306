/*
 * Holds a tree of trait assets in which each entry is either a Trait or another list of this kind.
 * GetTraits flattens the tree depth-first and can sort the result by SerializationId.
 * GetTraitFromIndex searches the tree for an id, and ResetTraitIDs marks every reachable trait
 * with -1. Entries of any other type are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Traits;
using UnityEngine.Serialization;

namespace Inventory.Serialization {

    [CreateAssetMenu(menuName = "Inventory/Serialization/TraitSerializationList")]
    public class TraitSerializationList : ScriptableObject {

        [FormerlySerializedAs("traitLists")] [SerializeField]
        private List<ScriptableObject> traits;

        #region Getters & Setters

        public int ListCount {
            // Counts direct entries only; a nested list counts as one.
            get { return traits.Count; }
        }
        
        #endregion

        #region Public Methods

        public List<Trait> GetTraits(bool sorted = false) {
            List<Trait> results = new List<Trait>();
            foreach (ScriptableObject scriptableObject in traits) {
                Trait trait = scriptableObject as Trait;
                TraitSerializationList traitList = scriptableObject as TraitSerializationList;
                if (trait != null) {
                    results.Add(trait);
                } else if (traitList != null) {
                    // Nested lists are flattened unsorted, and sorting, when requested, happens
                    // once over the whole result.
                    results.AddRange(traitList.GetTraits());
                }
            }

            if (sorted) {
                results.Sort((r1, r2) => r1.SerializationId.CompareTo(r2.SerializationId));
            }

            return results;
        }

        public void SetTraitIDs() {
            Debug.LogError("Editor Only");
        }

        public void ResetTraitIDs() {
            foreach (Trait trait in GetTraits(true)) {
                // GetTraitFromIndex treats -1 as an unknown trait.
                trait.SerializationId = -1;
            }
        }

        public Trait GetTraitFromIndex(int traitIndex) {
            if (traitIndex == -1) {
                Debug.LogError("Unknown Trait loaded");
                return null;
            }

            // The search runs depth-first in list order, and the first trait with a matching id
            // wins, whether it sits in this list or in a nested one. Returns null when nothing
            // matches.
            foreach (ScriptableObject scriptableObject in traits) {
                TraitSerializationList traitList = scriptableObject as TraitSerializationList;
                Trait trait = scriptableObject as Trait;
                if (trait != null && traitIndex == trait.SerializationId) {
                    return trait;
                }

                if (traitList != null) {
                    Trait resultTrait = traitList.GetTraitFromIndex(traitIndex);
                    if (resultTrait != null) {
                        return resultTrait;
                    }
                }
            }

            return null;
        }
        
        #endregion
    }

}
