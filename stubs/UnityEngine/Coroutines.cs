// Stand-in for Unity's UnityEngine (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and the coroutine scheduler), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of what a coroutine may yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine after that many seconds of simulated time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Resumes the coroutine at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it is done.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Other }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal double until;
        internal Coroutine other;

        internal Coroutine()
        {
        }
    }

    /// <summary>The scheduler: steps coroutines by what they yielded.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Starts a coroutine and runs its first step at once.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == owner && co.routine == routine)
                {
                    Finish(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    Finish(co);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running)
            {
                co.done = true;
            }
            running.Clear();
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                // An exception ends the coroutine here, as in Unity, but it is written to standard
                // error, where Unity logs it to its console.
                Console.Error.WriteLine(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                ResumeWaitingOn(co);
                return;
            }
            object yielded = co.routine.Current;
            if (yielded is WaitForSeconds w)
            {
                co.wait = Coroutine.Wait.Seconds;
                co.until = Runtime.time + w.seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.wait = Coroutine.Wait.EndOfFrame;
                co.frame = Runtime.endOfFrameReached ? Runtime.frameCount + 1 : Runtime.frameCount;
            }
            else if (yielded is Coroutine other)
            {
                co.wait = Coroutine.Wait.Other;
                co.other = other;
            }
            else if (yielded is IEnumerator nested)
            {
                co.wait = Coroutine.Wait.Other;
                co.other = Start(co.owner, nested);
            }
            else
            {
                // Any other yielded value, null included, waits one frame here. Unity waits for
                // the next fixed update on WaitForFixedUpdate and until completion on an
                // AsyncOperation.
                co.wait = Coroutine.Wait.NextFrame;
                co.frame = Runtime.frameCount + 1;
            }
        }

        /// <summary>A coroutine waiting for one that just ended goes on at once.</summary>
        private static void ResumeWaitingOn(Coroutine ended)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.Other && co.other == ended && !OwnerGone(co))
                {
                    Step(co);
                }
            }
        }

        private static bool OwnerGone(Coroutine co)
        {
            return co.owner == null || !co.owner.gameObject.activeInHierarchy;
        }

        /// <summary>After Update: resumes coroutines waiting for the next frame, for time, or for another coroutine.</summary>
        internal static void ResumeFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (OwnerGone(co))
                {
                    Finish(co);
                    continue;
                }
                bool ready = (co.wait == Coroutine.Wait.NextFrame && Runtime.frameCount >= co.frame)
                    || (co.wait == Coroutine.Wait.Seconds && Runtime.time + 1e-6 >= co.until)
                    || (co.wait == Coroutine.Wait.Other && (co.other == null || co.other.done));
                if (ready)
                {
                    Step(co);
                }
            }
        }

        /// <summary>At the end of the frame: resumes coroutines that yielded WaitForEndOfFrame.</summary>
        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && Runtime.frameCount >= co.frame)
                {
                    if (OwnerGone(co))
                    {
                        Finish(co);
                    }
                    else
                    {
                        Step(co);
                    }
                }
            }
        }
    }
}
