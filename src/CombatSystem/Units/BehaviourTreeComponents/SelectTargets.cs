/*
 * Behaviour-tree task that lists the living units of the agent's enemy team and, depending on its
 * two flags, writes a random primary target and the remaining units as secondary targets to the
 * agent's blackboard.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using NodeCanvas.Framework;

namespace CombatSystem.Units.BehaviourTreeComponents
{
    public class SelectTargets : ActionTask
    {
		public BBParameter<bool> PrimaryAtRandom;
		public BBParameter<bool> AllOthersAsSecondary;

		protected override void OnExecute()
		{
			TeamComponent comp = agent.GetComponent<TeamComponent>();
			List<UnityEngine.GameObject> targets = new List<UnityEngine.GameObject>();
			targets.AddRange(comp.EnemyTeam.UnitInstances);
			// Null and dead entries are removed; stepping i back keeps the entry shifted into slot
			// i from being skipped.
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i] == null || targets[i].GetComponent<HealthComponent>().Dead)
				{
					targets.RemoveAt(i);
					i--;
				}
			}
			UnityEngine.GameObject target = null;
			if (PrimaryAtRandom.value)
			{
				// Range excludes its upper bound, so the index stays inside a non-empty list.
				target = targets[UnityEngine.Random.Range(0, targets.Count)];
				agent.GetComponent<Blackboard>().SetValue("primaryTarget", target);
			}
			if (AllOthersAsSecondary.value)
			{
				// If no primary was picked, target is null and removing it finds nothing, so every
				// living enemy becomes a secondary target.
				targets.Remove(target);
				agent.GetComponent<Blackboard>().SetValue("secondaryTargets", targets);
			}
			EndAction();
		}
	}
}
