namespace Quest.Toad.Processing.Callbacks
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;

    /// <summary>
    /// A multiple process.
    /// </summary>
    /// <example>
    /// <code>
    /// var multipleProcess = new MultiProcess(MultiProcessTypes.StepByStep);
    /// 
    /// multipleProcess.AddProcess();
    /// multipleProcess.AddProcess();
    /// 
    /// multipleProcess.BeginProcess();
    /// 
    /// // -- Call this code on your another thread (worker) -- //
    /// {
    ///     for (int i = 0; i &lt; 2; i++)
    ///     {
    ///         var callBack = multipleProcess.NextProcess();
    /// 
    ///         callBack.SendText("Process " + i);
    ///         
    ///         for (int u = 0; u &lt;= 3000; u++)
    ///         {
    ///             callBack.SendPercent(u / 30);
    ///         }
    ///     }
    /// }
    /// 
    /// multipleProcess.EndProcess();
    /// </code>
    /// </example>
    public sealed class MultiProcess : ClassWithCallBack
    {
        #region Fields
        /// <summary>
        /// Syncronization object.
        /// </summary>
        private readonly object m_parallelSyncObj = new object();

        /// <summary>
        /// Processes.
        /// </summary>
        private List<SingleProcess> m_processes;

        /// <summary>
        /// Status of multi processing.
        /// </summary>
        private MultiProcessStatuses m_status;

        /// <summary>
        /// Multiple process type.
        /// </summary>
        private readonly MultiProcessTypes m_type = MultiProcessTypes.StepByStep;

        /// <summary>
        /// Current multi process strategy.
        /// </summary>
        private CallBackStrategy m_strategy;

        /// <summary>
        /// Set when the strategy is built, until NextProcess hands out its first process.
        /// </summary>
        private bool m_firstProcessPending;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Multiple processes type.</param>
        public MultiProcess(MultiProcessTypes type) : this(type, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Multiple processes type.</param>
        /// <param name="callBack">Call back object.</param>
        public MultiProcess(MultiProcessTypes type, ICallBack callBack)
            : base(callBack)
        {
            // Replaces the StepByStep field default.
            m_type = type;
        }
        #endregion

        /// <summary>
        /// Current callback.
        /// </summary>
        public ICallBack CurrentProcess
        {
            get
            {
                // Null before BeginProcess or the first NextProcess, and after EndProcess or
                // Clear. Under Parallel the strategy throws NotSupportedException instead.
                if (ReferenceEquals(m_strategy, null))
                {
                    return null;
                }
                return m_strategy.CurrentProcess.CallBack;
            }
        }

        /// <summary>
        /// Callback by process index.
        /// </summary>
        /// <param name="index">Process index.</param>
        /// <returns>Callback.</returns>
        public ICallBack this[int index]
        {
            // index is the id AddProcess returned. It throws if no process was added yet or if the
            // index is out of range.
            [DebuggerStepThrough]
            get { return m_processes[index].CallBack; }
        }

        /// <summary>
        /// Creates process list.
        /// </summary>
        /// <param name="capacity">Length of process list.</param>
        public void InitProcessList(int capacity)
        {
            // Only blocks while Processing. In other states any existing processes are discarded.
            if (m_status == MultiProcessStatuses.Processing)
            {
                throw new ApplicationException("Can't use this method. MultiProcess already started.");
            }

            // capacity is only an initial size, not a limit.
            m_processes = new List<SingleProcess>(capacity);
        }

        /// <summary>
        /// Adds process with default weight.
        /// </summary>
        /// <returns></returns>
        public int AddProcess()
        {
            // A weight of 1, so processes added this way count equally.
            return AddProcess(1);
        }

        /// <summary>
        /// Adds process <see cref="SingleProcess"/> with specified weight <see cref="SingleProcess.Factor"/>.
        /// </summary>
        /// <param name="processWeightOrPercentLimit">Process weight or process percent limitation.</param>
        /// <returns>Process id.</returns>
        public int AddProcess(int processWeightOrPercentLimit)
        {
            if (ReferenceEquals(m_processes, null))
            {
                // Each new process gets the current count as its Id, so Id always equals its list
                // index. The step-by-step strategies index Processes by Id and rely on this.
                InitProcessList(1);
            }
            // Create process
            var process = new SingleProcess(m_processes.Count, processWeightOrPercentLimit);
            // Add event handler for internal percent
            process.InternalCallBack += singleProgress_PercentCallBack;
            // Add cancel support
            process.CallBack.CancelMethod = CallBackCancelMethod;
            // Add text translator
            process.CallBack.TextChange += (sender, e) => this.CallBack.SendText(e.Text);
            // Add process
            m_processes.Add(process);
            // Return id identifer
            return m_processes.Count - 1;
        }

        /// <summary>
        /// Adds the necessary counts.
        /// </summary>
        /// <param name="count">The count.</param>
        public void AddProcesses(int count)
        {
            // A zero or negative count adds nothing.
            for (int i = 0; i < count; i++)
            {
                AddProcess();
            }
        }

        /// <summary>
        /// Adds range of processes ith specified weight<see cref="SingleProcess.Factor"/>.
        /// </summary>
        /// <param name="processWeightOrPercentLimits">Process weights or process percent limitations.</param>
        public void AddRangeProcess(params int[] processWeightOrPercentLimits)
        {
            // If array is empty then return
            if (processWeightOrPercentLimits.Length == 0)
            {
                // Returns before any list is created, so a later GetStrategy still throws if
                // nothing else was added.
                return;
            }
            // Create process list
            if (ReferenceEquals(m_processes, null))
            {
                // The capacity is used only if no list exists yet. Otherwise the values are
                // appended after earlier processes.
                InitProcessList(processWeightOrPercentLimits.Length);
            }
            // Add all processes
            for (var i = 0; i < processWeightOrPercentLimits.Length; i++)
            {
                // For StepByStepPercentLimit the values act as cumulative percent limits, in
                // ascending order, ending at 100.
                AddProcess(processWeightOrPercentLimits[i]);
            }
        }

        /// <summary>
        /// Begins multiply processing.
        /// </summary>
        public override void BeginProcess()
        {
            // GetStrategy sets the status to Processing and throws when no process has been added.
            base.BeginProcess();
            m_strategy = GetStrategy();
            m_firstProcessPending = true;
        }

        /// <summary>
        /// Start next process.
        /// </summary>
        public ICallBack NextProcess()
        {
            // If callBackStrategy is null then create
            if (ReferenceEquals(m_strategy, null))
            {
                // The first call without BeginProcess builds the strategy, as BeginProcess does.
                m_strategy = GetStrategy();
                m_firstProcessPending = true;
            }
            // The first call returns process 0 without advancing. Later calls advance and return
            // null after the last process.
            if (m_firstProcessPending)
            {
                m_firstProcessPending = false;
                return m_strategy.CurrentProcess.CallBack;
            }

            //  Try to go next
            return (m_strategy.NextProcess()) ? m_strategy.CurrentProcess.CallBack : null;
        }

        /// <summary>
        /// Ends multiply processing.
        /// </summary>
        public override void EndProcess()
        {
            // Shares the lock with percent forwarding, so no percent is sent after the status
            // becomes None.
            lock (m_parallelSyncObj)
            {
                // Set status to None.
                m_status = MultiProcessStatuses.None;
                m_strategy = null;
                base.EndProcess();
            }
        }

        /// <summary>
        /// Clears process.
        /// </summary>
        public void Clear()
        {
            // The next AddProcess creates a new list. The strategy is rebuilt on the next
            // BeginProcess or NextProcess.
            m_processes = null;
            m_strategy = null;
        }

        /// <summary>
        /// Callback cancel method, which will be called via callback.
        /// </summary>
        /// <returns></returns>
        private bool CallBackCancelMethod()
        {
            // Every child process reports cancellation from the parent callback.
            return CallBack.Cancelled;
        }

        /// <summary>
        /// Gets strategy for multi process.
        /// </summary>
        /// <returns>Strategy.</returns>
        private CallBackStrategy GetStrategy()
        {
            // Processing blocks InitProcessList and allows percent forwarding.
            m_status = MultiProcessStatuses.Processing;
            // Check
            if (m_processes == null || m_processes.Count == 0)
            {
                throw new ApplicationException("Initialize and add processes before use multi process");
            }

            // Create strategy.
            switch (m_type)
            {
                // Each strategy gets the shared process list, not a copy.
                case MultiProcessTypes.Parallel:
                    return new Parallel(m_processes);
                case MultiProcessTypes.StepByStep:
                    return new StepByStep(m_processes);
                case MultiProcessTypes.StepByStepPercentLimit:
                    return new StepByStepPercentLimit(m_processes);
            }
            // Cant to be here
            throw new ApplicationException("Wrong logical branch.");
        }

        /// <summary>
        /// Percent callback.
        /// </summary>
        /// <param name="sender"><see cref="Object"/> instance which raise the event.</param>
        /// <param name="e">Callback event arguments.</param>
        private void singleProgress_PercentCallBack(object sender, InternalPercentCallBackEventArgs e)
        {
            // Sanity check.
            if (CurrentPercent == 100 || m_status == MultiProcessStatuses.None)
            {
                // Updates are dropped once the total reaches 100 or processing has ended.
                return;
            }
            // If we still processing.
            if (m_status == MultiProcessStatuses.Processing)
            {
                // Send percent and count of send bytes only for cuttent process.
                // Lock object for avoid parallelism.
                lock (m_parallelSyncObj)
                {
                    // Check process status; EndProcess clears the strategy under this lock.
                    if (m_status == MultiProcessStatuses.Processing)
                    {
                        // Calculate percent and send message.
                        this.SendPercent(m_strategy.Calculate(e));
                    }
                }
            }
        }

        #region Nested type: InternalPercentCallBackEventArgs
        /// <summary>
        /// Arguments for internal callback event.
        /// </summary>
        internal class InternalPercentCallBackEventArgs : CallBackEventArgs
        {
            /// <summary>
            /// -1 until set by the constructor.
            /// </summary>
            private readonly Int32 m_id = -1;

            public InternalPercentCallBackEventArgs(Int32 processId, Int32 pCurrentPercent) : base(pCurrentPercent)
            {
                m_id = processId;
            }

            public Int32 Id
            {
                [DebuggerStepThrough]
                get { return m_id; }
            }
        }
        #endregion

        #region Nested type: CallBackStrategy
        /// <summary>
        /// Turns one process's percent into an overall percent. The list must be non-null and
        /// non-empty.
        /// </summary>
        private abstract class CallBackStrategy
        {
            private readonly List<SingleProcess> m_processes;

            protected CallBackStrategy(List<SingleProcess> processes)
            {
                // Check
                if (ReferenceEquals(processes, null))
                {
                    throw new ArgumentNullException("processes");
                }
                if (processes.Count == 0)
                {
                    throw new ArgumentException("Processes list is empty", "processes");
                }
                // Store
                m_processes = processes;
            }

            /// <summary>
            /// Important! Do not use this method for Parallel.
            /// </summary>
            /// <exception cref="NotSupportedException">Parallel not support <see cref="CurrentProcess"/>.</exception>
            public virtual SingleProcess CurrentProcess
            {
                get
                {
                    // Only the step-by-step strategies override this.
                    throw new NotSupportedException();
                }
            }

            protected List<SingleProcess> Processes
            {
                [DebuggerStepThrough]
                get { return m_processes; }
            }

            /// <summary>
            /// Important! Do not use this method for Parallel.
            /// </summary>
            /// <exception cref="NotSupportedException">Parallel not support process switching.</exception>
            public virtual bool NextProcess()
            {
                throw new NotSupportedException();
            }

            public abstract int Calculate(InternalPercentCallBackEventArgs e);
        }
        #endregion

        #region Nested type: StepByStepBase
        private abstract class StepByStepBase : CallBackStrategy
        {
            protected SingleProcess m_currentProcess;

            /// <summary>
            /// Starts at the first process, which the base constructor guarantees exists.
            /// </summary>
            protected StepByStepBase(List<SingleProcess> processes) : base(processes)
            {
                m_currentProcess = processes[0];
            }

            public sealed override SingleProcess CurrentProcess
            {
                [DebuggerStepThrough]
                get { return m_currentProcess; }
            }

            public override bool NextProcess()
            {
                // Return results.
                if (ReferenceEquals(m_currentProcess, null) || m_currentProcess.Id == Processes.Count - 1)
                {
                    // Stays on the last process and does not wrap around.
                    return false;
                }

                // Valid because Id equals list index.
                m_currentProcess = Processes[m_currentProcess.Id + 1];
                return true;
            }
        }
        #endregion

        #region Nested type: StepByStep
        private sealed class StepByStep : StepByStepBase
        {
            private Int32 m_completedProcessPercent;
            private readonly Int32 m_allProcessWeight;

            public StepByStep(List<SingleProcess> processes)
                : base(processes)
            {
                m_completedProcessPercent = 0;
                m_allProcessWeight = 0;
                // Calculate allProcklessWeight
                foreach (SingleProcess singleProcess in processes)
                {
                    // If every Factor is 0, the total is 0 and the divisions below throw
                    // DivideByZeroException.
                    m_allProcessWeight += singleProcess.Factor;
                }
            }

            public override bool NextProcess()
            {
                var result = base.NextProcess();
                // If success then
                if (result)
                {
                    // Update completedProcessPercent
                    m_completedProcessPercent = 0;
                    for (Int32 i = 0; i < CurrentProcess.Id; i++)
                    {
                        // Integer division per finished step. With Factors 1, 1, 1 (total 3) each
                        // finished step adds 33.
                        m_completedProcessPercent += (100*Processes[i].Factor)/m_allProcessWeight;
                    }
                }
                return result;
            }

            /// <summary>
            /// An event from a later process moves the current process forward without NextProcess.
            /// An event from an earlier process is scaled by the current Factor. Example with
            /// Factors 1, 1, 1: process 2 at 100% gives 66 + 100*1/3 = 99.
            /// </summary>
            public override Int32 Calculate(InternalPercentCallBackEventArgs e)
            {
                // Update completedProcessPercent
                if (m_currentProcess.Id < e.Id)
                {
                    // Calculate completed weight
                    m_completedProcessPercent = 0;
                    for (Int32 i = 0; i < e.Id; i++)
                    {
                        m_completedProcessPercent += (100*Processes[i].Factor)/m_allProcessWeight;
                    }
                    // Set current process
                    m_currentProcess = Processes[e.Id];
                }
                // Return result
                return m_completedProcessPercent + (e.Percent*m_currentProcess.Factor)/m_allProcessWeight;
            }
        }
        #endregion

        #region Nested type: StepByStepPercentLimit
        private sealed class StepByStepPercentLimit : StepByStepBase
        {
            private Int32 m_currentInterval;
            private Int32 m_currentPercentLimit;

            public StepByStepPercentLimit(List<SingleProcess> processes)
                : base(processes)
            {
                m_currentPercentLimit = 0;
                // The first process covers 0 up to its own Factor.
                m_currentInterval = CurrentProcess.Factor;
            }

            /// <summary>
            /// Moves the interval and the limit to the next process, as Calculate does.
            /// </summary>
            public override bool NextProcess()
            {
                var result = base.NextProcess();
                if (result)
                {
                    m_currentInterval = m_currentProcess.Factor - Processes[m_currentProcess.Id - 1].Factor;
                    m_currentPercentLimit = Processes[m_currentProcess.Id - 1].Factor;
                }
                return result;
            }

            /// <summary>
            /// Example with Factors 30, 70, 100: the first event from process 1 at 50%, while
            /// process 0 is current, gives 30 + 50*40/100 = 50.
            /// </summary>
            public override int Calculate(InternalPercentCallBackEventArgs e)
            {
                // Check
                if (m_currentProcess.Id < e.Id)
                {
                    m_currentProcess = Processes[e.Id];
                    // e.Id - 1 is valid because e.Id is greater than the current Id, which is at
                    // least 0.
                    m_currentInterval = m_currentProcess.Factor - Processes[e.Id - 1].Factor;
                    m_currentPercentLimit = Processes[e.Id - 1].Factor;
                }
                // Return increment
                return m_currentPercentLimit + (e.Percent*m_currentInterval)/100;
            }
        }
        #endregion

        #region Nested type: Parallel
        /// <summary>
        /// Ignores e's percent and averages every process's current percent, weighted by Factor.
        /// </summary>
        private sealed class Parallel : CallBackStrategy
        {
            private readonly Int32 m_allProcessWeight;

            public Parallel(List<SingleProcess> processes)
                : base(processes)
            {
                m_allProcessWeight = 0;
                // Calculate m_allProcklessWeight
                foreach (SingleProcess singleProcess in processes)
                {
                    m_allProcessWeight += singleProcess.Factor;
                }
            }

            public override int Calculate(InternalPercentCallBackEventArgs e)
            {
                Int32 result = 0;
                foreach (SingleProcess singleProcess in Processes)
                {
                    result += singleProcess.CallBack.CurrentPercent*singleProcess.Factor;
                }

                // Example with Factors 1 and 3 at 100% and 20%: (100 + 60)/4 = 40. A total of 0
                // throws DivideByZeroException.
                return result/m_allProcessWeight;
            }
        }
        #endregion
    }
}
