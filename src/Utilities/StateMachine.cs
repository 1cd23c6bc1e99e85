using System;
using System.Threading;

namespace Utilities
{
    /// <summary>
    /// Provides a framework for implementing a Finite State Machine.
    /// This class provides all the services required to instantiate a thread and run
    /// the State Machine. A State Enumeration or enumeration-like class must be defined
    /// and provided as the template class for this object. StateProcessor() must
    /// be overriden and provide state tracking and transfer between these states, as well
    /// as state processing logic. Two methods, StateTimeoutEvent and StateTransitionEvent,
    /// may be registered to receive notifications of State Timeout or State Transition,
    /// and perform state processing as nescessary. However they do not have the ability
    /// to track and redirect multiple states.
    /// </summary>
    /// <typeparam name="T">A state enumeration or state-like class.</typeparam>
    public abstract class StateMachine<T> : IDisposable
    {
        private object threadLock = new object();

        private bool firstPass = true;      // Tells State Machine if it's the first iteration.
        private bool enteringState = false; // Lets State Processor know if it's entering a new state.

        private T state;                    // Current State.
        private T lastState;                // The state we just exited.
        private T abortState;

        private T nextState;                // Represents the new (or current) state of the machine.

        private long stateTimeout;          // Time in ms to wait before issuing Timeout notification.
        private long stateTimer;            // Sytem.DateTime.Now.Ticks when current state was entered.
        private bool timedout;              // Prevents repeated timeout notifications until state changes.

        private EventWaitHandle waitHandle =        // Used to wake up thread when no service interval.
            new AutoResetEvent(false);

        private AutoResetEvent threadAbortEvent =        // Signals Dispose() that the worker thread finished the abort pass.
            new AutoResetEvent(false);

        private int serviceInterval = 0;    // Number of ms between serving the state machine.
        private Thread workerThread;        // The thread that runs the state machine.

        private bool suspendingSelf = false;
        private int abortRequest = 0;     // Abort progress: 0 = none, 1 = requested, 2 = entering the Abort State.

        /// <summary>
        /// Constructor.
        /// </summary>
        protected StateMachine () { }

        /// <summary>
        /// Provides a pure virtual method that can implement state processing for the State Machine.
        /// </summary>
        protected abstract void StateProcessor();


        /// <summary>
        /// Provides State Processor with a flag to indicate that it's about to start processing a new state.
        /// </summary>
        protected bool EnteringState
        {
            get { return enteringState; }
        }


        /// <summary>
        /// The current state of the State Machine.
        /// </summary>
        public T State
        {
            get { return state; }
            set 
            {
                lock (threadLock)
                {
                    // lastState is only non-default after Run() has assigned it, so default(T)
                    // doubles as the "not started" marker and can never be used as a real state.
                    if (lastState.Equals(default(T)))
                        throw new Exception (ToString() + ":  Can't set the State until the Run() method has been called.");

                    if (value.Equals (default (T)))
                        throw new Exception (ToString() + ":  Attempted to set an invalid state.");

                    // Only nextState is written here; the worker thread picks it up in
                    // ManageStates() on its next pass.
                    nextState = value; 
                }
            }
        }


        /// <summary>
        /// The state the State Machine just exited.
        /// </summary>
        public T LastState
        {
            get { return lastState; }
        }


        /// <summary>
        /// Specifies an optional state to transition to when the State Machine is disposed.
        /// </summary>
        public T AbortState
        {
            get { return abortState; }
            set { lock (threadLock) { abortState = value; } }
        }


        /// <summary>
        /// Gets and Sets the time to wait before issuing a Timeout Notification.
        /// </summary>
        protected Int64 Timeout
        {
            // Timeout is stored in DateTime ticks (100 ns each), so 10000 ticks make one ms; a 250
            // ms timeout is stored as 2,500,000.
            get { return stateTimeout / 10000; }
            set 
            {
                lock (threadLock)     // Safe in case the state machine thread uses these as well.
                {
                    timedout = false;
                    // Setting Timeout restarts the timer and re-arms the single notification; a
                    // negative value becomes 0, which disables timeouts.
                    stateTimeout = value < 0 ? 0 : value * 10000;
                    stateTimer = DateTime.Now.Ticks;
                }
            }
        }


        /// <summary>
        /// The number of ms remaining until the timeout expires.
        /// </summary>
        public Int64 TimeRemaining
        {
            get 
            { 
                // Returns 0 once the timeout has fired or when no timeout is set; otherwise the
                // remaining time can be read mid-state.
                if (stateTimeout > 0 && !timedout)
                    return (stateTimer + stateTimeout - DateTime.Now.Ticks) / 10000;

                return 0;
            }
        }


        /// <summary>
        /// True if the state timeout delay has expired, False if not.
        /// </summary>
        protected bool TimeoutExpired
        {
            get { return timedout; }
        }


        /// <summary>
        /// Number of ms between running the State Processor(). This allows the implementor
        /// to adjust the rate at which State Processor() runs based on the needs of the machine.
        /// </summary>
        public int ServiceInterval
        {
            get { return serviceInterval; }
            set
            {
                lock (threadLock)
                {
                    serviceInterval = value;

                    // Signalled before the first pass too, so a worker suspended before it runs
                    // wakes on Resume.
                    if (serviceInterval >= 0)
                        waitHandle.Set();       // Make sure the worker thread is awake.

                    // A negative interval suspends the worker: it blocks in WaitOne until a
                    // non-negative interval is set again.
                    if (serviceInterval < 0)
                        waitHandle.Reset();     // Reset AFTER Suspending the Thread.
                }
            }
        }


        /// <summary>
        /// True if the state machine has been suspended. Used mostly for getting user input.
        /// </summary>
        public bool IsSupended
        {
            get { return serviceInterval < 0; }
        }


        /// <summary>
        /// True if the state machine is running, i.e. not suspended with a negative service interval.
        /// </summary>
        public bool IsRunning
        {
            get { return serviceInterval >= 0; }
        }


        /// <summary>
        /// Starts up the processing thread.
        /// </summary>
        /// <param name="initialState">The initial ststate to enter.</param>
        public void Run (T initialState)
        {
            Run(initialState, ThreadPriority.Normal);
        }

        /// <summary>
        /// Starts up the processing thread with a custom thread priority.
        /// </summary>
        /// <param name="initialState">The initial ststate to enter.</param>
        /// <param name="priority">The initial thread priority.</param>
        public void Run (T initialState, ThreadPriority priority)
        {
            // A second Run() never restarts the machine; it only changes the priority of the
            // existing thread.
            if (workerThread != null)
            {
                workerThread.Priority = priority;
                return;
            }

            // lastState must be set before State, because the State setter rejects assignment
            // while lastState is still default(T).
            lastState = initialState;
            State = initialState;

            workerThread = new Thread(new ThreadStart(WorkerThread));
            // A foreground thread keeps the process alive until Dispose() aborts it.
            workerThread.IsBackground = false;
            workerThread.Priority = priority;
            workerThread.Name = "State Processor";

            workerThread.Start();
        }


        /// <summary>
        /// Resets the state worker threads loop count, forcing it to restart the state, 
        /// and execute any main procedure is might have. Useful when an object is returning
        /// to the same state.
        /// </summary>
        public void ReenterState()
        {
            lock (threadLock)
            {
                // Setting state to default makes ManageStates see nextState as a new state, so
                // EnteringState is true again for the same state. No transition event is raised
                // for this re-entry, because state is default and it is not the first pass.
                state = default(T);
            }
        }


        /// <summary>
        /// Returns to the last state in the sequence.
        /// </summary>
        public void ReturnToLastState ()
        {
            lock (threadLock)
            {
                // Ignored when there is no last state or when it equals the current state.
                if (!lastState.Equals (default(T)) && !lastState.Equals (state))
                    nextState = lastState;
            }
        }


        /// <summary>
        /// Suspends the State Machine thread. Used while waiting for user input. When the State Machine
        /// is being disposed of, pass "this" as the parameter so that the processor knows we intend to resume
        /// from User Input, i.e. we aren't having our service interval violated;.
        /// </summary>
        /// <param name="sender">The object requesting suspension.</param>
        public void Suspend (object sender)
        {
            // Only self-suspension raises SuspendEvent; a suspension requested by another object
            // is silent.
            if (sender == (object)this)
                suspendingSelf = true;

            ServiceInterval = -1;
        }

        /// <summary>
        /// Resumes the State Machine thread after Suspension, so that it's back in control of the Service Interval.
        /// </summary>
        public void Resume ()
        {
            suspendingSelf = false;
            ServiceInterval = 0;
        }

        /// <summary>
        /// Resumes the State Machine thread after Suspension and sets a custom Service Interval.
        /// </summary>
        /// <param name="serviceInterval">ms delay time between calls to StateProcessor().</param>
         public void Resume (int serviceInterval)
         {
             ServiceInterval = serviceInterval;
         }


         public void Dispose()
         {
             if (workerThread == null)
                 return;

             // There's an Abort State, so let it update the UI if it wants, then notify when done.
             if (!Equals(abortState, default(T)))
             {
                 // The handlers are replaced with no-ops so the abort pass does not call back into
                 // subscribers that may be shutting down.
                 SuspendEvent = (a,b)=>{};
                 StateTransitionEvent = (a,b)=>{};
                 StateTimeoutEvent = (a,b)=>{};

                 // Give the State Processing Thread a chance to finish the current cycle, and get to the Abort State.
                 lock (threadLock)
                 {
                     abortRequest = 1;         // Let the state machine know to Abort ASAP.
                     Resume(0);                // Let the ThreadWorker() finish up.
                 }
                 // If the abort pass takes longer than one second the thread is aborted anyway.
                 threadAbortEvent.WaitOne(1000);    // Wait til the thread is ready to be pulverized. Give it 1 second.
             }

             // Without an AbortState the thread is aborted immediately, in whatever state it is
             // in.
             workerThread.Abort();
             workerThread.Join();
             workerThread = null;
             waitHandle.Close();
             threadAbortEvent.Close();
         }



        /// <summary>
        /// WorkerThread entry point.
        /// </summary>
         private void WorkerThread ()
        {
            while (true)
            {
                // A suspension that arrives mid-cycle takes effect at the top of the next loop,
                // after the current StateProcessor() pass has finished.
                if (serviceInterval < 0)
                {
                    if (suspendingSelf)
                    {
                        suspendingSelf = false;
                        SuspendEvent(this, state);      // Let the implementer know we're going into Suspension.
                    }
                    waitHandle.WaitOne();
                }

                // Abort stages: 1 redirects the next pass into the AbortState and moves to 2;
                // stage 2 lasts until StateProcessor moves away from the AbortState.
                if (abortRequest == 1)          // If an Abort has been requested.
                {
                    abortRequest = 2;
                    nextState = abortState;
                }

                ManageStates();
                StateProcessor();

                if (abortRequest == 1)
                    serviceInterval = 0;
                // Once StateProcessor has left the AbortState, the worker suspends itself and
                // signals Dispose() that it may abort the thread.
                if (abortRequest == 2 && !nextState.Equals (abortState))  // We've just finished the pre-abort loop.
                {
                    serviceInterval = -1;                 // Let Dispose() know we're ready to die.
                    threadAbortEvent.Set();
                }


                // With an interval of 0 the loop runs again at once without waiting; a Set() on
                // the handle cuts a positive wait short.
                if (serviceInterval > 0)
                    waitHandle.WaitOne(serviceInterval); // Wait for the specified number of ms, or until signaled.
            }
        }



        /// <summary>
        /// Provides notification when a State is entered or exited, as well as manages timeout preprocessing.
        /// </summary>
        private void ManageStates()
        {
            lock (threadLock)
            {
                // EnteringState is true only on the pass where state differs from nextState, so
                // StateProcessor can run entry code once.
                enteringState = !Equals(state, nextState);

                if (enteringState)                          // Notify implementor.
                {
                    // When state was cleared by ReenterState, lastState becomes the re-entered
                    // state itself instead of default.
                    lastState = !Equals(state, default(T)) 
                                    ? state : nextState;

                    // The transition event fires on the first pass and on real state changes, but
                    // not on a re-entry forced by ReenterState.
                    if (!Equals(state, default(T)) || firstPass)
                    {
                        state = nextState;
                        StateTransitionEvent(this, nextState);
                    }
                    else
                        state = nextState;

                    firstPass = false;
                }

                if (stateTimeout > 0 && timedout == false)  // State has features a configured timeout.
                {
                    DateTime now = DateTime.Now;
                    // Example: a 500 ms timeout fires on the first pass at least 5,000,000 ticks
                    // after the timer was set, so it can be late by up to one service interval.
                    if ((now.Ticks - stateTimer) >= stateTimeout)
                    {
                        timedout = true;    // Keep repeated Timeout notifications down to one per.
                        // During a re-entry state may still be default, so nextState is reported
                        // instead.
                        StateTimeoutEvent(this, state.Equals (default (T)) ? nextState : state);    // Notify implementor.
                    }   
                }
            }
        }


        #region StateTimeout
        /// <summary>
        /// Delegate method that facilitates notification of a State Timeout Event.
        /// If the state timeout is set to 0 the Event will never be sent.
        /// </summary>
        /// <param name="sender">The class that sent the event.</param>
        /// <param name="state">The state associated with the event.</param>
        public delegate void dStateTimeoutCallback(object sender, T state);

        /// <summary>
        /// External notification of a State Timeout Event.
        /// </summary>
        public event dStateTimeoutCallback StateTimeoutEvent = (a,b)=>{};
        #endregion StateTimeout


        #region StateTransition
        /// <summary>
        /// Delegate method that facilitates notification of a State Transition Event.
        /// This event is sent when a State transition change occurs. Upon receiving this event,
        /// StateProcessor may need to:
        ///     - Initialize a module that will be used in the incoming state
        ///     - Provide visual feedback for state flow to the UI
        ///     - Start state timeout for the state
        /// </summary>
        /// <param name="sender">The state machine that's sending the state transition event.</param>
        /// <param name="newState">The new state that is being entered.</param>
        public delegate void dStateTransitionCallback (object sender, T newState);

        /// <summary>
        /// External notification of a State Transition Event.
        /// </summary>
        public event dStateTransitionCallback StateTransitionEvent = (a,b)=>{};
        #endregion StateTransition



        #region Suspended
        /// <summary>
        /// Delegate method that facilitates notification that the State Machine has been
        /// Suspended and is waiting to be issued a resume command.
        /// </summary>
        /// <param name="sender">The state machine that's sending the suspended event.</param>
        /// <param name="state">The state in which suspension occurred.</param>
        public delegate void dSuspendedCallback (object sender, T state);

        /// <summary>
        /// External notification of Supension Event.
        /// </summary>
        public event dSuspendedCallback SuspendEvent = (a,b)=>{};
        #endregion Suspended

    }
}
