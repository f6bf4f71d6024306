/*
 * Holds a unit's buffs by key and counts down their durations on three events from sibling
 * components: turn start, a non-preview attack being built, and an attack being received after
 * defense. A buff ticks only on the event that matches its DurationType. Adding under a key
 * already in use merges into the stored buff. The purge and cleanse helpers pick a capped subset
 * of flagged buffs and run each one's end callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using CombatSystem.UI;
using Library;
using Random = UnityEngine.Random;


namespace CombatSystem.Units.UnitComponents
{
	public class BuffManager : MonoBehaviour
	{
		Dictionary<string, Buff> buffs = new Dictionary<string, Buff>();

		private void Start()
		{
			UnitTurnTakingInterface turnTaker = GetComponent<UnitTurnTakingInterface>();
			turnTaker.OnTurnStart += OnTurnStart;

			AttackFactoryComponent attackFactory = GetComponent<AttackFactoryComponent>();
			attackFactory.PostStatScalingEvents += OnAttack;

			ReceiveAttackComponent attackReceiver = GetComponent<ReceiveAttackComponent>();
			attackReceiver.PostDefenseEvents += OnAttackReceived;
		}


		public void Add(string key, Buff newBuff)
		{
			if (buffs.ContainsKey(key))
			{
				// The incoming buff is not stored; only the existing one changes.
				buffs[key].Merge(newBuff, gameObject);
			}
			else
			{
				buffs.Add(key, newBuff);
				newBuff.Add(gameObject);
			}
		}

		public void Remove(string key)
		{
			// Only drops the entry; no end callback runs.
			buffs.Remove(key);
		}

		public void OnTurnStart(GameObject obj)
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				// The values are copied afresh on each pass, and when Tick returns true the index
				// steps back so the same position is read again from the new copy.
				Buff buff = buffs.Values.ToList()[i];

				if (buff.DurationType == Buff.BuffDurationType.Turn)
				{
					if (buff.Tick(gameObject))
					{
						i--;
					}
				}
			}
		}

		public void OnAttack(List<Attack> attacks, bool preview)
		{
			// Previews return early, so showing one never uses up an attack-duration buff.
			if (preview)
				return;
			for (int i = 0; i < buffs.Count; i++)
			{
				Buff buff = buffs.Values.ToList()[i];

				if (buff.DurationType == Buff.BuffDurationType.Attack)
				{
					if (buff.Tick(gameObject))
					{
						i--;
					}
				}
			}
		}

		public void OnAttackReceived(Attack attack)
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				Buff buff = buffs.Values.ToList()[i];

				if (buff.DurationType == Buff.BuffDurationType.AttackReceive)
				{
					if (buff.Tick(gameObject))
					{
						i--;
					}
				}
			}
		}

		public List<Buff> GetBuffsAndDebuffs()
		{
			return buffs.Values.ToList();
		}

		public List<Buff> GetCleansableBuffs(int maxNumber = Int32.MaxValue, bool random = true)
		{
			List<Buff> cleansable = new List<Buff>();
			foreach (Buff buff in buffs.Values)
			{
				if (buff.Cleanseable)
				{
					cleansable.Add(buff);
				}
			}
			// With random off, the earliest entries go: five cleansable buffs with maxNumber 2
			// keep the last two in enumeration order. The default Int32.MaxValue keeps all of
			// them.
			while(cleansable.Count > maxNumber) 
			{
				if (random)
				{
					cleansable.RemoveAt(Random.Range(0, cleansable.Count));
				}
				else
				{
					cleansable.RemoveAt(0);
				}
			}
			return cleansable;
		}
		public List<Buff> GetPurgeableBuffs(int maxNumber = Int32.MaxValue, bool random = true)
		{
			List<Buff> purgeable = new List<Buff>();
			foreach (Buff buff in buffs.Values)
			{
				if (buff.Purgeable)
				{
					purgeable.Add(buff);
				}
			}
			while (purgeable.Count > maxNumber)
			{
				if (random)
				{
					purgeable.RemoveAt(Random.Range(0, purgeable.Count));
				}
				else
				{
					purgeable.RemoveAt(0);
				}
			}
			Debug.Log(purgeable.Count);
			return purgeable;
		}
		public void PurgeX(int X, bool random = true)
		{
			foreach (Buff b in GetPurgeableBuffs(X, random))
			{
				Debug.Log("ff");
				b.OnBuffEnd?.Invoke(gameObject);
			}
		}
		public void CleanseX(int X, bool random = true)
		{
			foreach (Buff b in GetCleansableBuffs(X, random))
			{
				b.OnBuffEnd?.Invoke(gameObject);
			}
		}
	}
}
