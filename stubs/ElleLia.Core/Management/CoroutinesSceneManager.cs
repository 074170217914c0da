// Replacement of the maker's coroutine manager: steps each coroutine every tick, holding it while
// the instruction it yielded keeps waiting.
using System.Collections;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Management.Logic
{
    public interface ICoroutinesSceneManager
    {
        void StartCoroutine(IEnumerator p_routine, object p_owner);
    }

    public sealed class CoroutinesSceneManager : LogicManager<ISceneContainer>, ICoroutinesSceneManager, ITickableElement
    {
        private readonly List<IEnumerator> _routines = new List<IEnumerator>();

        public CoroutinesSceneManager(ISceneContainer p_container) : base(p_container) { }

        /// <summary>
        /// Runs the coroutine up to its first yield at once, as the engine does.
        /// </summary>
        public void StartCoroutine(IEnumerator p_routine, object p_owner)
        {
            if (p_routine.MoveNext())
                _routines.Add(p_routine);
        }

        public void TickElement()
        {
            foreach (IEnumerator l_routine in _routines.ToArray())
            {
                if (l_routine.Current is CustomYieldInstruction l_wait && l_wait.keepWaiting) continue;
                if (!l_routine.MoveNext())
                    _routines.Remove(l_routine);
            }
        }
    }
}
