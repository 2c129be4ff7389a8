/*
 * Callback signature taking an NLog LoggingConfiguration as its only argument.
 */
using NLog.Config;

namespace Interplanetary
{
    public delegate void LoggingTargetInitialization(LoggingConfiguration configuration);
}
