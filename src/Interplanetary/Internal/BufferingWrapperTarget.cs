namespace Interplanetary.Internal
{
    using System.ComponentModel;
    using NLog.Common;
    using NLog.Targets;
    using NLog.Targets.Wrappers;

    /// <summary>
    /// The name in this attribute is the type name used in the NLog configuration.
    /// </summary>
    [Target("BufferingWrapperTarget", IsWrapper = true)]
    internal class BufferingWrapperTarget : WrapperTargetBase
    {
        /// <summary>
        /// Created in InitializeTarget, so Write and WriteBufferedEvents need the target to be
        /// initialised first.
        /// </summary>
        private LogEventInfoBuffer m_buffer;
        
        /// <summary>
        /// Gets or sets the number of log events that should be buffered.
        /// </summary>
        [DefaultValue(100)]
        public int BufferSize { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferingWrapperTarget" /> class.
        /// </summary>
        /// <remarks>
        /// Only used internal to create a <see cref="BufferingWrapperTarget" /> from XML.
        /// </remarks>
        private BufferingWrapperTarget()
          : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferingWrapperTarget" /> class.
        /// </summary>
        /// <param name="wrappedTarget">The wrapped target.</param>
        public BufferingWrapperTarget(Target wrappedTarget)
          : this(wrappedTarget, 100)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferingWrapperTarget" /> class.
        /// </summary>
        /// <param name="wrappedTarget">The wrapped target.</param>
        /// <param name="bufferSize"></param>
        public BufferingWrapperTarget(Target wrappedTarget, int bufferSize)
        {
            this.initialize(wrappedTarget, bufferSize);
        }

        private void initialize(Target wrappedTarget, int bufferSize)
        {
            WrappedTarget = wrappedTarget;
            BufferSize = bufferSize;
        }

        /// <summary>
        /// Starts an asynchronous flush operation.
        /// </summary>
        /// <param name="asyncContinuation">The asynchronous continuation.</param>
        protected override void FlushAsync(AsyncContinuation asyncContinuation)
        {            
            base.FlushAsync(asyncContinuation);
        }

        /// <summary>
        /// Initializes the target.
        /// </summary>
        protected override void InitializeTarget()
        {
            base.InitializeTarget();
            // A fixed capacity of BufferSize. The false argument turns off growing as needed.
            this.m_buffer = new LogEventInfoBuffer(BufferSize, false, 0);
        }

        /// <summary>
        /// Adds the specified log event to the buffer.
        /// </summary>
        /// <param name="logEvent">The log event.</param>
        protected override void Write(AsyncLogEventInfo logEvent)
        {
            // Volatile layout values, such as the time or the thread, are computed now, so they
            // reflect when the event was logged rather than when it is written.
            this.WrappedTarget.PrecalculateVolatileLayouts(logEvent.LogEvent);
            this.m_buffer.Append(logEvent);
        }

        /// <summary>
        /// Manual write our buffered events to the wrapped target.
        /// </summary>
        public void WriteBufferedEvents()
        {
            // The buffer is cleared before writing. If the write below fails, these events are not
            // kept.
            AsyncLogEventInfo[] buffAsyncInfo = this.m_buffer.GetEventsAndClear();
            
            try
            {
                WrappedTarget.WriteAsyncLogEvents(buffAsyncInfo);
            }
            catch (NLog.NLogRuntimeException)
            { /*Target is already closed, just ignore*/
            }
        }
    }
}
