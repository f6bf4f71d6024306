/*
 * Minimal turn logic that logs, waits one second and ends the turn with the interface's default
 * delay, taking no action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.EnemyLogic
{
	[RequireComponent(typeof(UnitTurnTakingInterface))]
	public class SimpleTestEnemyLogic : MonoBehaviour, IUnitTurnLogic
	{
		UnitTurnTakingInterface turnInterface;
		
		void Awake()
		{
			turnInterface = GetComponent<UnitTurnTakingInterface>();
		}

		IEnumerator TurnRoutine()
		{
			// Uses the parent's name, so the unit needs a parent transform.
			Debug.Log("Start Turn" + transform.parent.name);

			yield return new WaitForSeconds(1);
			Debug.Log("End Turn");
			turnInterface.EndTurn(turnInterface.DefaultTurnDelay);
		}

		public void StartTurn()
		{
			StartCoroutine(TurnRoutine());
		}
	}
}
