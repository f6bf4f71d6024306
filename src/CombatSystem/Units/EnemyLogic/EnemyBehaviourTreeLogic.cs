/*
 * Links the turn system to a NodeCanvas blackboard: StartTurn sets myTurn for the tree, and when a
 * tree task calls TakeAction the flag is cleared and the action starts with the blackboard's
 * targets, ending the turn through UnitTurnTakingInterface.
 */
using System.Collections.Generic;
using UnityEngine;
using NodeCanvas.Framework;

namespace CombatSystem.Units.EnemyLogic
{
	public class EnemyBehaviourTreeLogic : MonoBehaviour, IUnitTurnLogic
	{
		UnitTurnTakingInterface turnInterface;
		Blackboard blackboard;

		void Awake()
		{
			turnInterface = GetComponent<UnitTurnTakingInterface>();
			blackboard = GetComponent<Blackboard>();
			// source is written once here for tree tasks to read.
			blackboard.SetValue("source", gameObject);
		}

		public void StartTurn()
		{
			GetComponent<Blackboard>().SetValue("myTurn", true);
		}

		public void TakeAction(IUnitAction action)
		{
			// The flag is cleared before the action starts; turnInterface.EndTurn is passed on as
			// the completion callback.
			GetComponent<Blackboard>().SetValue("myTurn", false);
			action.StartActing(gameObject, blackboard.GetValue<GameObject>("primaryTarget"), blackboard.GetValue<List<GameObject>>("secondaryTargets"), turnInterface.EndTurn);
		}
	}
}
