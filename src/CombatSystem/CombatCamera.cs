/*
 * Keeps one live CombatCamera reachable through the static Instance: a later one destroys its own
 * GameObject in Awake, and the slot is cleared only when the registered instance is destroyed.
 */
using UnityEngine;

namespace CombatSystem
{
    public class CombatCamera : MonoBehaviour
    {
        static CombatCamera instance;
        public static CombatCamera Instance
        {
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        void Awake()
        {
            if(Instance != null)
            {
                GameObject.Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        void OnDestroy()
        {
            if(this == Instance)
            {
                Instance = null;
            }
        }
    }
}
