/*
 * Behaviour-tree task that hands the blackboard's action object to the agent's
 * EnemyBehaviourTreeLogic as an IUnitAction and ends at once.
 */
using NodeCanvas.Framework;

namespace CombatSystem.Units.BehaviourTreeComponents
{
    public class BeginAction : ActionTask
    {		
		public BBParameter<UnityEngine.Object> UnitAction;

		protected override void OnExecute()
		{
			agent.GetComponent<CombatSystem.Units.EnemyLogic.EnemyBehaviourTreeLogic>().TakeAction(UnitAction.value as IUnitAction);
			EndAction();
		}
	}
}
