using System;
using System.Threading;

namespace Utilities
{
    /// <summary>
    /// Wait helper over one AutoResetEvent and a 32-bit mask of signal flags. Waiters block until
    /// the wanted flags are set or the timeout passes.
    /// </summary>
    class SMEvent : IDisposable
    {
        AutoResetEvent evnt = new AutoResetEvent(false);
        uint signals = 0;
        uint timeoutFlag = 0;

        private SMEvent (uint timeoutFlag)
        {
            this.timeoutFlag = timeoutFlag;
        }

        private uint WaitForAny(uint flags, int msTimeout, bool clear = true)
        {
            bool signalled = true;
            // Passing clear = false keeps the flags already collected, so an outer wait can
            // continue after an inner one returns.
            if (clear)  // This option allows for nesting.
            {
                signals = 0;
                evnt.Reset();
            }

            // The flags are checked before each wait, so flags already collected end it at once.
            while ((signals & flags) == 0 && signalled)
            {
                // WaitOne returns false on timeout, so "signalled" is true while signals keep
                // arriving; the loop goes back to waiting when a Set() brought none of the wanted
                // flags.
                signalled = evnt.WaitOne(msTimeout);
            }

            if (!signalled)
                return this.timeoutFlag;

            return (signals & flags);
        }

        private uint WaitForAny(uint flags, bool clear = true)
        {
            return WaitForAny(flags, -1, clear);
        }

        private bool WaitForAll(uint flags, int msTimeout, bool clear = true)
        {
            bool signalled = true;
            if (clear)  // This option allows for nesting.
            {
                signals = 0;
                evnt.Reset();
                }

            while ((signals & flags) != flags && signalled)
            {
                signalled = evnt.WaitOne(msTimeout);
            }

            // True means every requested flag was seen; false means the timeout passed first.
            return signalled;
        }

        private bool WaitForAll(uint flags, bool clear = true)
        {
            return WaitForAll(flags, -1, clear);
         }

        private void SetSignal(uint flags)
        {
            lock (evnt) signals = signals | flags;  // Atomic, so flags set at once by two threads are both kept.
            evnt.Set();             // If multi-threaded, the flags are used as a group.
        }

        private void ResetSignal(uint flags)
        {
            lock (evnt) signals = signals & ~flags;
        }

        public void Dispose()
        {
            // All bits are set so any waiter, whatever flags it wants, is released.
            signals = UInt32.MaxValue;
            evnt.Set();             // If multi-threaded, the flags are used as a group.
                                    // Use this to ensure unambigous signalling among members of the group.
        }
    }
}
