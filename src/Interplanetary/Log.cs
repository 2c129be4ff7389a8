/*
 * Wraps NLog so that each named log owns two loggers: one whose Debug-and-above messages go to the
 * log file at once, and one whose messages wait in a buffer until flushed. InitializeLogging must
 * run first. It builds console, trace, file and mail targets, wraps the file and mail targets in
 * buffering wrappers held in static fields, and binds targets to loggers by name suffix. Instances
 * then log through the immediate methods or the Buffer methods, and the static flush methods push
 * what the wrappers hold to the file or mail target. Console and trace output receive every
 * message from both loggers without delay.
 */
using System;
using System.Diagnostics;
using Interplanetary.Internal;
using NLog;
using NLog.Config;
using NLog.Common;
using NLog.Layouts;
using NLog.Targets;
using UnityEngine;

namespace Interplanetary
{
    /// <summary>
    /// Instances hold only their two NLog loggers; the targets and rules are static and shared by
    /// every instance.
    /// </summary>
    public class Log
    {
        #region Initialization

        /// <summary>
        /// Appended to the caller's name for the immediate logger; the file rule matches it with
        /// the pattern "*_i".
        /// </summary>
        private const string m_immediateLoggerSuffix = "_i";
        /// <summary>
        /// Appended to the caller's name for the buffering logger; the buffered file rule matches
        /// it with the pattern "*_b".
        /// </summary>
        private const string m_bufferingLoggerSuffix = "_b";

        // Necessary for getting all buffered events into the log event.
        private static BufferingWrapperTarget m_bufferingFileWrapper;
        /// <summary>
        /// Collects Debug-and-above events from every logger, because its rule uses "*", until
        /// SendBufferedMessagesToEMail flushes it.
        /// </summary>
        private static BufferingWrapperTarget m_bufferingEMailWrapper;

        /// <summary>
        /// Its name ends in the immediate suffix, so its Debug-and-above events are written to the
        /// file target directly.
        /// </summary>
        private NLog.Logger m_immediateLogger;
        /// <summary>
        /// Its name ends in the buffering suffix, so it reaches the file only through the buffering
        /// wrapper.
        /// </summary>
        private NLog.Logger m_bufferingLogger;

        /// <summary>
        /// For loggerName "Network" this requests the NLog loggers "Network_i" and "Network_b",
        /// whose suffixes select the rules set up in InitializeLogging.
        /// </summary>
        public Log(string loggerName)
        {
            string immediateLoggerName = loggerName + m_immediateLoggerSuffix;
            string bufferingLoggerName = loggerName + m_bufferingLoggerSuffix;

            m_immediateLogger = LogManager.GetLogger(immediateLoggerName);
            m_bufferingLogger = LogManager.GetLogger(bufferingLoggerName);
        }

        /// <summary>
        /// Initializes NLog and sets up the logging targets.
        /// </summary>
        /// <param name="optionalTargetInitialization">An optional delegate that's invoked after the default targets and rules have been setup and added to the logging configuration.</param>
        public static void InitializeLogging(LoggingTargetInitialization optionalTargetInitialization)
        {
            // Errors inside NLog, such as a failing target, are rethrown to the code that logged
            // instead of being swallowed.
            LogManager.ThrowExceptions = true;
            // NLog's own diagnostic messages at Warn and above go to the nlog.txt path that
            // FilePaths gives.
            InternalLogger.LogFile = FilePaths.GetPathToLogFile("nlog.txt"); ;
            InternalLogger.LogLevel = LogLevel.Warn;

            var configuration = new LoggingConfiguration();

            var consoleTarget = new ConsoleTarget();
            var traceTarget = new TraceTarget();
            var fileTarget = new FileTarget();
            // The file target is used both directly and through this wrapper, so immediate events
            // and flushed buffered events end up in the same current_log.txt.
            m_bufferingFileWrapper = new BufferingWrapperTarget(fileTarget);
            var mailTarget = new MailTarget();
            m_bufferingEMailWrapper = new BufferingWrapperTarget(mailTarget);

            // The console layout renders inner exceptions with stack traces, up to five levels
            // deep. The trace layout below leaves out StackTrace and the newline between message
            // and exception.
            consoleTarget.Layout = "${logger} ${level}: ${date:format=HH\\:mm\\:ss} ${message}${newline}" +
            "${exception:format=ToString:innerFormat=shortType,message,StackTrace,method:maxInnerExceptionLevel=5}${newline}";

            traceTarget.Layout = "${logger} ${level}: ${date:format=HH\\:mm\\:ss} ${message}" +
            "${exception:format=ToString:innerFormat=shortType,message,method:maxInnerExceptionLevel=5}${newline}";

            // The active log file; the daily archives are cut from it.
            fileTarget.FileName = FilePaths.GetPathToLogFile("current_log.txt");

            // Don't forget: In C# escape characters have to be escaped.
            fileTarget.Layout = "${logger} ${level} ${date:format=dd\\.MM\\.yyyy-HH\\:mm\\:ss}${newline}" +
                                "${message}${newline}${exception:format=ToString:innerFormat=shortType,message,method:maxInnerExceptionLevel=5}${newline}";

            fileTarget.LineEnding = LineEndingMode.Default; // LF on Unix, CRLF on Windows.

            // Log file rolling / archiving.
            fileTarget.ArchiveFileName = FilePaths.GetPathToLogFile("${date:format=dddd-dd-MM-yyyy}-{#}.log");
            // Once a day the current file is moved to the archive name, where {#} takes the
            // archive number; rolling numbering shifts older archives up so the newest keeps the
            // lowest number.
            fileTarget.ArchiveEvery = FileArchivePeriod.Day;
            fileTarget.ArchiveNumbering = ArchiveNumberingMode.Rolling;
            fileTarget.MaxArchiveFiles = 7; // One week log.
            fileTarget.ConcurrentWrites = true; // For running unit tests.

            mailTarget.Subject = "Report concerning the Interplanetary game.";

            mailTarget.Header = "${newline}This message was sent automatically by the Interplanetary video game application." +
            "${newline}";

            mailTarget.Footer = "${newline}This message was sent automatically by the Interplanetary video game application." +
            "${newline}";

            mailTarget.Layout = "${newline}${logger} ${date:format=dddd dd.MM.yyyy HH\\:mm\\:ss}${newline}" +
                "${newline}${message}${newline}" +
                "${newline}${exception:format=ToString}${newline}";

            // Plain-text body; the header and footer surround the layout-rendered events in each
            // mail.
            mailTarget.Html = false;
            mailTarget.To = "reports@mail.example";
            mailTarget.From = "reports@mail.example";
            mailTarget.SmtpUserName = "reports@mail.example";
            mailTarget.SmtpPassword = "<SMTP_PASSWORD>";
            mailTarget.SmtpPort = 587;
            mailTarget.SmtpAuthentication = SmtpAuthenticationMode.Basic;
            mailTarget.SmtpServer = "smtp.gmail.com";
            mailTarget.EnableSsl = true;
            // System.Net mail settings from the application configuration are ignored, so only the
            // values set here apply.
            mailTarget.UseSystemNetMailSettings = false;
            // Runs and tests point the report at another SMTP server: INTERPLANETARY_SMTP=host:port.
            string[] smtpOverride = Environment.GetEnvironmentVariable("INTERPLANETARY_SMTP")?.Split(':');
            // For INTERPLANETARY_SMTP set to "localhost:2525", the server becomes localhost and
            // the port 2525, replacing the values above. When the variable is unset, the ?. yields
            // null and the defaults stay.
            if (smtpOverride != null) { mailTarget.SmtpServer = smtpOverride[0]; mailTarget.SmtpPort = int.Parse(smtpOverride[1]); }

            // The two wrappers are registered as targets of their own, next to the file and mail
            // targets they wrap.
            configuration.AddTarget("console", consoleTarget);
            configuration.AddTarget("trace", traceTarget);
            configuration.AddTarget("file", fileTarget);
            configuration.AddTarget("buffering_file", m_bufferingFileWrapper);
            configuration.AddTarget("buffering_email", m_bufferingEMailWrapper);

            // Different rules for different logger suffices.
            var consoleRule = new LoggingRule("*", LogLevel.Trace, consoleTarget);
            // The console and trace rules match every logger from Trace upward, so buffered
            // messages reach them immediately, not only at a flush.
            configuration.LoggingRules.Add(consoleRule);
            var traceRule = new LoggingRule("*", LogLevel.Trace, traceTarget);
            configuration.LoggingRules.Add(traceRule);
            // Trace events from immediate loggers stay below this Debug minimum and reach only
            // console and trace.
            var fileRule = new LoggingRule("*" + m_immediateLoggerSuffix, LogLevel.Debug, fileTarget);
            configuration.LoggingRules.Add(fileRule);
            // Buffered loggers have no direct file rule, so their events wait in the wrapper until
            // WriteBudfferedMessagesToFile runs.
            var bufFileRule = new LoggingRule("*" + m_bufferingLoggerSuffix, LogLevel.Debug, m_bufferingFileWrapper);
            configuration.LoggingRules.Add(bufFileRule);
            // The pattern "*" makes the mail buffer collect events from immediate and buffering
            // loggers alike.
            var bufMailRule = new LoggingRule("*", LogLevel.Debug, m_bufferingEMailWrapper);
            configuration.LoggingRules.Add(bufMailRule);

            // The delegate runs before the configuration is assigned, so any targets or rules it
            // adds take effect together with the defaults.
            if (optionalTargetInitialization != null)
            {
                optionalTargetInitialization(configuration);
            }

            // Assigning the configuration applies it to all loggers, including those already
            // obtained by Log constructors.
            LogManager.Configuration = configuration;
        }

        /// <summary>
        /// Writes all previously buffered log events to the log file.
        /// </summary>
        /// <remarks>Ideally this would have been configured in the init, but currently it's not possible to do so. See this issue for more information: https://github.com/NLog/NLog/issues/439.</remarks>
        public static void WriteBudfferedMessagesToFile()
        {
            // Before InitializeLogging has run, the field is null and the call does nothing.
            if (m_bufferingFileWrapper != null)
            {
                m_bufferingFileWrapper.WriteBufferedEvents();
            }
        }

        public static void SendBufferedMessagesToEMail()
        {
            // Before InitializeLogging has run, the field is null and nothing is sent.
            if (m_bufferingEMailWrapper != null)
            {
                m_bufferingEMailWrapper.WriteBufferedEvents();
            }
        }

        #endregion

        #region Immediate Logging

        /// <summary>
        /// Maps the game's LoggingLevel to the matching immediate method. TRACE and any unlisted
        /// value log nothing, so trace output requires calling LogTrace directly.
        /// </summary>
        public void LogEntry(LoggingLevel level, string logEntry)
        {
            switch (level)
            {
                case LoggingLevel.TRACE:
                    break;
                case LoggingLevel.DEBUG: LogDebug(logEntry); break;
                case LoggingLevel.INFO: LogInfo(logEntry); break;
                case LoggingLevel.WARNING: LogWarning(logEntry); break;
                case LoggingLevel.ERROR: LogError(logEntry); break;
                case LoggingLevel.FATAL: LogFatal(logEntry); break;
            }
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless the calling code is built with
        /// DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogTrace(string traceMessage)
        {
            m_immediateLogger.Trace(traceMessage);
        }

        public void LogDebug(string debugMessage)
        {
            m_immediateLogger.Debug(debugMessage);
        }

        public void LogInfo(string infoMessage)
        {
            m_immediateLogger.Info(infoMessage);
        }

        public void LogWarning(string warningMessage)
        {
            m_immediateLogger.Warn(warningMessage);
        }

        public void LogError(string errorMessage)
        {
            m_immediateLogger.Error(errorMessage);
        }

        public void LogFatal(string fatalMessage)
        {
            m_immediateLogger.Fatal(fatalMessage);
        }

        /// <summary>
        /// Uses the same mapping as the message-only overload and passes the exception along, so
        /// the ${exception} part of each layout renders it.
        /// </summary>
        public void LogEntry(LoggingLevel level, string logEntry, Exception exceptionToLog)
        {
            switch (level)
            {
                case LoggingLevel.TRACE:
                    break;
                case LoggingLevel.DEBUG: LogDebug(logEntry, exceptionToLog); break;
                case LoggingLevel.INFO: LogInfo(logEntry, exceptionToLog); break;
                case LoggingLevel.WARNING: LogWarning(logEntry, exceptionToLog); break;
                case LoggingLevel.ERROR: LogError(logEntry, exceptionToLog); break;
                case LoggingLevel.FATAL: LogFatal(logEntry, exceptionToLog); break;
            }
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless the calling code is built with
        /// DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogTrace(string traceMessage, Exception exceptionToLog)
        {
            // Attaches the exception to the log event instead of formatting it into the message
            // text.
            m_immediateLogger.TraceException(traceMessage, exceptionToLog);
        }

        public void LogDebug(string debugMessage, Exception exceptionToLog)
        {
            m_immediateLogger.DebugException(debugMessage, exceptionToLog);
        }

        public void LogInfo(string infoMessage, Exception exceptionToLog)
        {
            m_immediateLogger.InfoException(infoMessage, exceptionToLog);
        }

        public void LogWarning(string warningMessage, Exception exceptionToLog)
        {
            m_immediateLogger.WarnException(warningMessage, exceptionToLog);
        }

        public void LogError(string errorMessage, Exception exceptionToLog)
        {
            m_immediateLogger.ErrorException(errorMessage, exceptionToLog);
        }

        public void LogFatal(string fatalMessage, Exception exceptionToLog)
        {
            m_immediateLogger.FatalException(fatalMessage, exceptionToLog);
        }

        #endregion

        #region Buffered Logging

        /// <summary>
        /// Uses the same level mapping but goes to the buffering logger. Console and trace show
        /// these events at once, while the file and mail targets get them only when flushed.
        /// </summary>
        public void BufferLogEntry(LoggingLevel level, string logEntry)
        {
            switch (level)
            {
                case LoggingLevel.TRACE:
                    break;
                case LoggingLevel.DEBUG: BufferDebug(logEntry); break;
                case LoggingLevel.INFO: BufferInfo(logEntry); break;
                case LoggingLevel.WARNING: BufferWarning(logEntry); break;
                case LoggingLevel.ERROR: BufferError(logEntry); break;
                case LoggingLevel.FATAL: BufferFatal(logEntry); break;
            }
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless the calling code is built with
        /// DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void BufferTrace(string traceMessage)
        {
            m_bufferingLogger.Trace(traceMessage);
        }

        public void BufferDebug(string debugMessage)
        {
            // The event is held by both the file wrapper and the mail wrapper until each one is
            // flushed.
            m_bufferingLogger.Debug(debugMessage);
        }

        public void BufferInfo(string infoMessage)
        {
            m_bufferingLogger.Info(infoMessage);
        }

        public void BufferWarning(string warningMessage)
        {
            m_bufferingLogger.Warn(warningMessage);
        }

        public void BufferError(string errorMessage)
        {
            m_bufferingLogger.Error(errorMessage);
        }

        public void BufferFatal(string fatalMessage)
        {
            m_bufferingLogger.Fatal(fatalMessage);
        }

        /// <summary>
        /// Maps levels like BufferLogEntry, with TRACE and unlisted values dropped, and attaches
        /// the exception to the buffered event.
        /// </summary>
        public void BufferEntry(LoggingLevel level, string logEntry, Exception exceptionToLog)
        {
            switch (level)
            {
                case LoggingLevel.TRACE:
                    break;
                case LoggingLevel.DEBUG: BufferDebug(logEntry, exceptionToLog); break;
                case LoggingLevel.INFO: BufferInfo(logEntry, exceptionToLog); break;
                case LoggingLevel.WARNING: BufferWarning(logEntry, exceptionToLog); break;
                case LoggingLevel.ERROR: BufferError(logEntry, exceptionToLog); break;
                case LoggingLevel.FATAL: BufferFatal(logEntry, exceptionToLog); break;
            }
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless the calling code is built with
        /// DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void BufferTrace(string traceMessage, Exception exceptionToLog)
        {
            m_bufferingLogger.TraceException(traceMessage, exceptionToLog);
        }

        public void BufferDebug(string debugMessage, Exception exceptionToLog)
        {
            m_bufferingLogger.DebugException(debugMessage, exceptionToLog);
        }

        public void BufferInfo(string infoMessage, Exception exceptionToLog)
        {
            m_bufferingLogger.InfoException(infoMessage, exceptionToLog);
        }

        public void BufferWarning(string warningMessage, Exception exceptionToLog)
        {
            m_bufferingLogger.WarnException(warningMessage, exceptionToLog);
        }

        public void BufferError(string errorMessage, Exception exceptionToLog)
        {
            m_bufferingLogger.ErrorException(errorMessage, exceptionToLog);
        }

        public void BufferFatal(string fatalMessage, Exception exceptionToLog)
        {
            m_bufferingLogger.FatalException(fatalMessage, exceptionToLog);
        }

        #endregion
    }
}
