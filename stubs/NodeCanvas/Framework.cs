// Stand-in for NodeCanvas (NodeCanvas.Framework: Blackboard, Task, ActionTask, BBParameter), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>Named values shared by an agent's tasks and scripts.</summary>
    public class Blackboard : MonoBehaviour
    {
        private Dictionary<string, object> variables = new Dictionary<string, object>();

        public void SetValue(string name, object value)
        {
            variables[name] = value;
        }

        /// <summary>The value stored under the name, or T's default when there is none of that type.</summary>
        public T GetValue<T>(string name)
        {
            return variables.TryGetValue(name, out object value) && value is T typed ? typed : default;
        }
    }

    /// <summary>A value a task reads; set on the task when the tree is built.</summary>
    [Serializable]
    public class BBParameter<T>
    {
        [SerializeField] private T _value;

        public T value { get => _value; set => _value = value; }
    }

    /// <summary>Base of the tree's tasks: the agent the task is running for.</summary>
    [Serializable]
    public class Task
    {
        [NonSerialized] private Component currentAgent;

        public Component agent => currentAgent;

        internal void SetAgent(Component newAgent)
        {
            currentAgent = newAgent;
        }
    }

    /// <summary>A task that does something; it ends when it calls EndAction.</summary>
    [Serializable]
    public class ActionTask : Task
    {
        [NonSerialized] private bool ended;

        protected virtual void OnExecute()
        {
        }

        protected void EndAction()
        {
            ended = true;
        }

        /// <summary>Runs the task once for the agent and tells whether it ended.</summary>
        internal bool Execute(Component runAgent)
        {
            SetAgent(runAgent);
            ended = false;
            OnExecute();
            return ended;
        }
    }
}
