using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using UnityEngine;

namespace Interplanetary.Internal
{
    /// <summary>
    /// NLog target class for displaying log messages in the Unity console.
    /// </summary>
    public class UnityConsoleTarget : TargetWithLayout
    {
        public UnityConsoleTarget()
            : base()
        {
        }

        /// <summary>
        /// Maps NLog levels to Unity console methods; a level not listed below is not shown.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            // Process message.
            var logMessage = Layout.Render(logEvent);

            // Send to correct Unity console.
            if (logEvent.Level == LogLevel.Trace || logEvent.Level == LogLevel.Info)
            {
                Debug.Log(logMessage);
            }
            else if (logEvent.Level == LogLevel.Warn)
            {
                Debug.LogWarning(logMessage);
            }
            else if (// Debug.LogError =>
                logEvent.Level == LogLevel.Debug ||
                logEvent.Level == LogLevel.Error ||
                logEvent.Level == LogLevel.Fatal)
            {
                Debug.LogError(logMessage);
            }
        }
    }
}
