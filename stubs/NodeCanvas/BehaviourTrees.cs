// Stand-in for NodeCanvas (NodeCanvas.BehaviourTrees: BehaviourTree, BehaviourTreeOwner), written from the game's calls.
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.BehaviourTrees
{
    /// <summary>
    /// The plainest tree: a sequence of action tasks that runs while a bool on the agent's Blackboard holds.
    /// It is an asset shared by its owners; each owner keeps its own place in the sequence.
    /// The host builds it by filling <see cref="conditionKey"/> and <see cref="tasks"/>, the part the editor's graph plays in NodeCanvas.
    /// </summary>
    public class BehaviourTree : ScriptableObject
    {
        public string conditionKey = "myTurn";
        public List<ActionTask> tasks = new List<ActionTask>();

        /// <summary>
        /// One tick for an agent. While the condition holds, runs the tasks from the owner's place on; a task that ends
        /// lets the next one run in the same tick, a task that has not ended is run again next tick. When the last task
        /// ends, or the condition does not hold, the owner's place goes back to the start.
        /// </summary>
        internal void Tick(Component agent, ref int next)
        {
            Blackboard blackboard = agent.GetComponent<Blackboard>();
            if (blackboard == null || !blackboard.GetValue<bool>(conditionKey))
            {
                next = 0;
                return;
            }
            while (next < tasks.Count)
            {
                if (!tasks[next].Execute(agent))
                {
                    return;
                }
                next++;
            }
            next = 0;
        }
    }

    /// <summary>Runs its behaviour tree every Update, with itself as the agent.</summary>
    public class BehaviourTreeOwner : MonoBehaviour
    {
        [SerializeField] private BehaviourTree m_Behaviour;
        private int nextTask;

        public BehaviourTree behaviour
        {
            get => m_Behaviour;
            set
            {
                m_Behaviour = value;
                nextTask = 0;
            }
        }

        private void Update()
        {
            if (m_Behaviour != null)
            {
                m_Behaviour.Tick(this, ref nextTask);
            }
        }
    }
}
