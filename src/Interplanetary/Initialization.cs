using System;
using System.Globalization;
using System.Net;
using System.Net.Security;
using Interplanetary.Internal;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using ServiceStack.Text;
using UnityEngine;

namespace Interplanetary
{
    /// <summary>
    /// Initializes underlying parts of the game in a conventient manner, due to how Unity
    /// apparently doesn't offer a way to use a static constructor across multiple scenes
    /// with clean code.
    /// 
    /// This should be called at least in the MainMenu scene. Evidence on other scenes isn't guaranteed.
    /// </summary>
    public static class Initialization
    {
        /// <summary>
        /// Have we already initialized?
        /// </summary>
        public static bool m_initialized = false;

        /// <summary>
        /// Initializes the game submodules. Allows calling to static constructors multiple times without
        /// accidentally halting on a recursive constructor call.
        /// 
        /// Basically a fake static constructor with no risk or running multiple times as long as you're
        /// careful about setting the bool properly.
        /// 
        /// This also acts as point where the underlying submodules can be configured and set up.
        /// </summary>
        public static void InitializeGame()
        {
            // The flag is set before any work is done, so a reentrant or repeated call returns at
            // once, even if a later step throws.
            if (!m_initialized)
            {
                m_initialized = true;

                // Validate server certificates with the mail certificate policy, needed when using the SMTP client.
                var certPolicy = new CertificatePolicy(FilePaths.GetPathToDataFile("email.cer"));
                // This replaces the process-wide certificate callback, so every HTTPS or SMTP
                // connection made through ServicePointManager uses this policy.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(certPolicy.ValidateServerCertificate);
                
                // Serializers are registered before logging and port forwarding, so any JSON
                // written during those steps already uses the vector formats.
                initializeServiceStackSerialization();

                // Initialize logging with the Unity console as an extra target.
                Log.InitializeLogging(initializeUnityConsoleTarget);

                // Port forwarding runs last, after logging exists, so its messages can be
                // recorded.
                UPnPForwarder.InitializePortForwarding();
            }
        }

        /// <summary>
        /// Initializes the console log target that writes logs to Unity's editor console. This should be included
        /// as a logging target in game configs, initializing a second time here would just waste resources.
        /// </summary>
        /// <param name="configuration">Configuration to put the target to.</param>
        private static void initializeUnityConsoleTarget(LoggingConfiguration configuration)
        {
            // Register nlog target.
            ConfigurationItemFactory.Default.Targets.RegisterDefinition("UnityConsole", typeof(UnityConsoleTarget));
            // The target is registered under the name "UnityConsole" first, so configurations can
            // refer to it by that type name.
            var consoleTarget = new UnityConsoleTarget();
            consoleTarget.Layout = "${logger} ${level}: ${date:format=HH\\:mm\\:ss} ${message}${newline}${exception:format=ToString:innerFormat=shortType,message,method:maxInnerExceptionLevel=5}${newline}";
            configuration.AddTarget("unity_console", consoleTarget);
            
            // Write all from Trace level to unity console.
            var unityConsoleRule = new LoggingRule("*", LogLevel.Trace, consoleTarget);
            // The rule uses the "*" pattern at Trace level, so every logger at every level reaches
            // the Unity console.
            configuration.LoggingRules.Add(unityConsoleRule);
        }

        /// <summary>
        /// Initializes custom serializers for ServiceStack.Text.
        /// </summary>
        private static void initializeServiceStackSerialization()
        {
            JsConfig<Vector3>.SerializeFn = delegate(Vector3 vector)
            {
                // F6 gives six decimals, for example "(1.000000, 2.500000, 0.000000)", which
                // vector3FromString reads back in.
                return string.Format(CultureInfo.InvariantCulture, "({0:F6}, {1:F6}, {2:F6})", vector.x, vector.y, vector.z);
            };

            JsConfig<Vector3>.DeSerializeFn = delegate(string vectorString)
            {
                // Deserialization must accept exactly the format produced by the serializer above.
                return vector3FromString(vectorString);
            };
            
            JsConfig<Quaternion>.SerializeFn = delegate(Quaternion quaternion)
            {
                return string.Format(CultureInfo.InvariantCulture, "({0:F6}, {1:F6}, {2:F6}, {3:F6})", quaternion.x, quaternion.y, quaternion.z, quaternion.w);
            };

            JsConfig<Quaternion>.DeSerializeFn = delegate(string quaternionString)
            {
                return quaternionFromString(quaternionString);
            };
        }

        /// <summary>
        /// Expects the form "(x, y, z)". The first and last characters are dropped whatever they
        /// are, and fewer than three components throws.
        /// </summary>
        private static Vector3 vector3FromString(string data)
        {
            // Remove parenthesis around the data.
            string noParenthesis = data.Substring(1, data.Length - 2);

            // Split in to tokens.
            String[] components = noParenthesis.Split(new char[] { ',' });

            // Numbers are written and read with the invariant culture, so the decimal separator
            // is always a dot and never clashes with the component separator.
            float x = float.Parse(components[0], CultureInfo.InvariantCulture);
            float y = float.Parse(components[1], CultureInfo.InvariantCulture);
            float z = float.Parse(components[2], CultureInfo.InvariantCulture);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Expects the form "(x, y, z, w)", matching the quaternion output above.
        /// </summary>
        private static Quaternion quaternionFromString(string data)
        {
            // Remove parentheses around the data.
            string noParenthesis = data.Substring(1, data.Length - 2);

            // Split in to tokens.
            String[] components = noParenthesis.Split(new char[] { ',' });

            float x = float.Parse(components[0], CultureInfo.InvariantCulture);
            float y = float.Parse(components[1], CultureInfo.InvariantCulture);
            float z = float.Parse(components[2], CultureInfo.InvariantCulture);
            float w = float.Parse(components[3], CultureInfo.InvariantCulture);
            return new Quaternion(x, y, z, w);
        }
    }
}
