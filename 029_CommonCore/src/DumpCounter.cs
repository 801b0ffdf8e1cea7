using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Core
{
    /// <summary>
    /// Counts the engine states asked for (dumps) and those that came back, so that the image's
    /// state can be awaited before it is saved or left. A dump's state is saved when no later dump
    /// is pending, or when the dump was asked to be saved.
    /// </summary>
    public class DumpCounter
    {
        private static readonly TimeSpan WaitLimit = TimeSpan.FromSeconds(10);

        private readonly object _sync = new();
        private readonly Queue<bool> _pending = new();
        private int _added;
        private int _finished;

        /// <summary>
        /// Counts a dump asked for; answers its number.
        /// </summary>
        public int AddDumpState(bool isNeedSave)
        {
            lock (_sync)
            {
                _pending.Enqueue(isNeedSave);
                return ++_added;
            }
        }

        /// <summary>
        /// The oldest dump asked for came back; answers whether its state is to be saved: it is the
        /// last one asked for so far, or it was asked to be saved. A dump not asked for is not.
        /// </summary>
        public bool FinishDumpState()
        {
            lock (_sync)
            {
                if (_pending.Count == 0)
                {
                    return false;
                }

                _finished++;
                Monitor.PulseAll(_sync);
                bool isNeedSave = _pending.Dequeue();
                return isNeedSave || _pending.Count == 0;
            }
        }

        /// <summary>
        /// Waits until every dump asked for so far came back, or gives up after a while.
        /// </summary>
        public void WaitLastDumpState()
        {
            lock (_sync)
            {
                int last = _added;
                while (_finished < last)
                {
                    if (!Monitor.Wait(_sync, WaitLimit))
                    {
                        return;
                    }
                }
            }
        }
    }
}
