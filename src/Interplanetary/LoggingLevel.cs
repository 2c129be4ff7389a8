/*
 * Six logging severities, ordered from TRACE at zero to FATAL.
 */
using NLog;

namespace Interplanetary
{
    public enum LoggingLevel
    {
        TRACE,
        DEBUG,
        INFO,
        WARNING,
        ERROR,
        FATAL
    }
}
