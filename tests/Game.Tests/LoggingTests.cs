/*
 * Checks the game's Log wrapper over NLog inside this process: immediate calls reach console and
 * log file, buffered calls reach the file only when written, and buffered events are mailed over
 * STARTTLS to a local Python aiosmtpd server. LoggingGame sets HOME, PlayerLoop.dataPath and
 * INTERPLANETARY_SMTP before Initialization.InitializeGame runs once for the class, then deletes
 * its temp home at the end. SendReport issues a fresh localhost certificate from a given root for
 * each call, and the send succeeds only when that root matches the one written to email.cer.
 * ReadLogFile flushes NLog before reading, so each assertion sees what was written so far.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Interplanetary;
using NLog;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Starts the game once for this class, as MenuInit.Awake does, with HOME (logs) and
	// Application.dataPath (Data/email.cer) in a temp folder and the report's SMTP server on this machine.
	public sealed class LoggingGame : IDisposable
	{
		public readonly string Home;

		public LoggingGame()
		{
			// A fresh, uniquely named folder, so logs and email.cer start empty for each run of
			// the class.
			Home = Directory.CreateTempSubdirectory("interplanetary-logging-").FullName;
			string data = Path.Combine(Home, "data");
			// Copies the repository's data tree, so the tests can write email.cer without touching
			// the repository's files.
			foreach (string file in Directory.GetFiles(Path.Combine(HostRun.RepoRoot, "data"), "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(data, Path.GetRelativePath(Path.Combine(HostRun.RepoRoot, "data"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			// Makes sure the Data folder exists even if the copied tree lacks it, since email.cer
			// is written there.
			Directory.CreateDirectory(Path.Combine(data, "Data"));
			// Set before InitializeGame, so the log path resolves under Home; the first test
			// checks Home/.NORDERIO/Interplanetary/logs/current_log.txt.
			Environment.SetEnvironmentVariable("HOME", Home);
			PlayerLoop.dataPath = data;
			// Port 0 makes the system choose a free loopback port; the listener is stopped right
			// away so the Python server can bind that port later.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Environment.SetEnvironmentVariable("INTERPLANETARY_SMTP", "localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port);
			probe.Stop();
			// Must come after the environment variables and dataPath above, so the game picks them
			// up.
			Initialization.InitializeGame();
		}

		public void Dispose()
		{
			Directory.Delete(Home, true);
		}
	}

	/// <summary>
	/// The engine's objects are shared across the process, so this class runs in the non-parallel
	/// Engine collection.
	/// </summary>
	[Collection("Engine")]
	public class LoggingTests : IClassFixture<LoggingGame>
	{
		/// <summary>
		/// The mail body must start and end with this line.
		/// </summary>
		private const string Notice = "This message was sent automatically by the Interplanetary video game application.";

		// An aiosmtpd server on the INTERPLANETARY_SMTP port: STARTTLS required, any login accepted,
		// the message that arrives saved (headers, then the decoded body) to a file.
		private const string SmtpServer = @"
import sys, ssl, email, email.policy
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult
port, cert, key, out = sys.argv[1:5]
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
class Handler:
    async def handle_DATA(self, server, session, envelope):
        m = email.message_from_bytes(envelope.content, policy=email.policy.default)
        with open(out, 'w') as f:
            f.write(''.join('%s: %s\n' % item for item in m.items()) + '\n' + m.get_content())
        return '250 OK'
c = Controller(Handler(), hostname='127.0.0.1', port=int(port), tls_context=context, require_starttls=True,
               authenticator=lambda *args: AuthResult(success=True))
c.start()
print('ready', flush=True)
sys.stdin.read()
c.stop()
";

		private readonly LoggingGame m_game;

		/// <summary>
		/// xUnit builds one LoggingGame for the class and hands the same instance to every test.
		/// </summary>
		public LoggingTests(LoggingGame game)
		{
			m_game = game;
		}

		[Fact]
		public void ImmediateCallsGoToConsoleAndFileAtTheirLevels()
		{
			string console = CaptureConsole(() =>
			{
				Log log = new Log("FileReader");
				log.LogTrace("immediate trace");
				log.LogDebug("immediate debug");
				log.LogInfo("immediate info");
				log.LogWarning("immediate warning");
				log.LogError("immediate error", new InvalidOperationException("immediate exception"));
				log.LogFatal("immediate fatal");
				// A WARNING entry from a second class goes to the file under its own logger name,
				// while the TRACE entry is dropped from both outputs.
				new Log("SoundManager").LogEntry(LoggingLevel.WARNING, "other class warning");
				new Log("SoundManager").LogEntry(LoggingLevel.TRACE, "trace entry dropped");
			});
			string file = ReadLogFile();

			Assert.Equal(Path.Combine(m_game.Home, ".NORDERIO", "Interplanetary", "logs", "current_log.txt"), FilePaths.GetPathToLogFile("current_log.txt"));
			// Console: every level from Trace; file: "_i" loggers from Debug, "logger level date" then the message.
			Assert.Matches(@"FileReader_i Trace: \d\d:\d\d:\d\d immediate trace", console);
			// Trace shows on the console but the file takes only Debug and up.
			Assert.DoesNotContain("immediate trace", file);
			foreach (string level in new[] { "Debug", "Info", "Warn", "Error", "Fatal" })
			{
				Assert.Matches(@"FileReader_i " + level + @": \d\d:\d\d:\d\d immediate ", console);
				// Each file entry is "logger level date-time" on one line and the message on the
				// next.
				Assert.Matches(@"FileReader_i " + level + @" \d\d\.\d\d\.\d{4}-\d\d:\d\d:\d\d\nimmediate ", file);
			}
			// The exception text follows the error message on its own line.
			Assert.Contains("immediate error\nSystem.InvalidOperationException: immediate exception", file);
			Assert.Matches(@"SoundManager_i Warn \S+\nother class warning\n", file);
			Assert.DoesNotContain("trace entry dropped", console + file);
		}

		[Fact]
		public void BufferedCallsReachTheFileOnlyWhenWritten()
		{
			Log log = new Log("GameStart");
			log.BufferInfo("buffered info");
			log.BufferLogEntry(LoggingLevel.ERROR, "buffered error");
			// A buffered entry stays out of the file until the buffer is written.
			Assert.DoesNotContain("buffered", ReadLogFile());

			Log.WriteBudfferedMessagesToFile();
			string file = ReadLogFile();
			// Buffered entries come from "_b" loggers, while immediate ones use "_i".
			Assert.Matches(@"GameStart_b Info \S+\nbuffered info\n", file);
			Assert.Matches(@"GameStart_b Error \S+\nbuffered error\n", file);
		}

		[Fact]
		public void TheBufferedEventsAreSentByMail()
		{
			X509Certificate2 root = MakeRoot("Interplanetary Test Root");
			// The root's public certificate is saved where the mail code looks for email.cer, and
			// SendReport's server certificate is then issued by this same root.
			File.WriteAllBytes(FilePaths.GetPathToDataFile("email.cer"), root.Export(X509ContentType.Cert));
			new Log("GameManager").BufferError("report entry");

			string mail = SendReport(root);

			Assert.Contains("Subject: Report concerning the Interplanetary game.\n", mail);
			Assert.Contains("From: reports@mail.example\n", mail);
			Assert.Contains("To: reports@mail.example\n", mail);
			string body = mail.Substring(mail.IndexOf("\n\n") + 2);
			Assert.StartsWith("\n" + Notice + "\n", body);
			// Each event is laid out as logger, level, date and time, a blank line, then the
			// message.
			Assert.Matches(@"\nGameManager_b \w+ \d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d\n\nreport entry\n\n", body);
			Assert.EndsWith("\n" + Notice + "\n", body);
		}

		[Fact]
		public void TheServerCertificateMustChainToTheRootInEmailCer()
		{
			X509Certificate2 root = MakeRoot("Interplanetary Test Root");
			File.WriteAllBytes(FilePaths.GetPathToDataFile("email.cer"), root.Export(X509ContentType.Cert));

			new Log("GameManager").BufferError("refused report");
			// A server certificate from another root must make the send throw with a rejection
			// message, even though email.cer is unchanged.
			Exception refused = Assert.ThrowsAny<Exception>(() => SendReport(MakeRoot("Another Root")));
			Assert.Contains("remote certificate was rejected", refused.ToString());

			new Log("GameManager").BufferError("accepted report");
			// After the refused send, a new entry goes out once the server's issuer matches
			// email.cer again.
			Assert.Contains("accepted report", SendReport(root));
		}

		private static X509Certificate2 MakeRoot(string name)
		{
			// A self-signed CA: basic constraints mark it as an authority and key usage allows
			// certificate signing; validity runs from a day ago to a day ahead.
			CertificateRequest request = new CertificateRequest("CN=" + name, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
			return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
		}

		// Starts the SMTP server with a localhost certificate issued by the given root, sends the
		// buffered events by mail and returns the message that arrived.
		private string SendReport(X509Certificate2 issuer)
		{
			// Holds the certificate, key and received message for this call; it is deleted in the
			// finally block.
			string folder = Directory.CreateTempSubdirectory("interplanetary-smtp-").FullName;
			using RSA key = RSA.Create(2048);
			CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
			names.AddDnsName("localhost");
			request.CertificateExtensions.Add(names.Build());
			// Signed with the issuer's private key, which MakeRoot's CreateSelfSigned keeps; valid
			// one hour either way, with a random 8-byte serial number.
			X509Certificate2 server = request.Create(issuer, DateTimeOffset.Now.AddHours(-1), DateTimeOffset.Now.AddHours(1), RandomNumberGenerator.GetBytes(8));
			// The server certificate comes first and its issuer second, so load_cert_chain sends
			// the whole chain.
			File.WriteAllText(Path.Combine(folder, "server.pem"), server.ExportCertificatePem() + "\n" + issuer.ExportCertificatePem() + "\n");
			File.WriteAllText(Path.Combine(folder, "server.key"), key.ExportPkcs8PrivateKeyPem());
			string received = Path.Combine(folder, "received.eml");

			ProcessStartInfo info = new ProcessStartInfo("/usr/bin/python3") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			info.ArgumentList.Add("-c");
			info.ArgumentList.Add(SmtpServer);
			// The port is the part after the colon in "localhost:port", as the fixture set it.
			info.ArgumentList.Add(Environment.GetEnvironmentVariable("INTERPLANETARY_SMTP").Split(':')[1]);
			info.ArgumentList.Add(Path.Combine(folder, "server.pem"));
			info.ArgumentList.Add(Path.Combine(folder, "server.key"));
			info.ArgumentList.Add(received);
			using Process smtp = Process.Start(info);
			try
			{
				// The script prints "ready" only after the controller has started, so the send
				// cannot reach an unbound port.
				if (smtp.StandardOutput.ReadLine() != "ready")
				{
					Assert.Fail("The SMTP server did not start (needs Debian's python3-aiosmtpd: apt-get install -y python3-aiosmtpd):\n" + smtp.StandardError.ReadToEnd());
				}
				Log.SendBufferedMessagesToEMail();
				return File.ReadAllText(received);
			}
			finally
			{
				// Closing stdin ends the script's sys.stdin.read, so it stops the controller; if
				// it has not exited after 10 s it is killed.
				smtp.StandardInput.Close();
				if (!smtp.WaitForExit(10000))
				{
					smtp.Kill();
				}
				Directory.Delete(folder, true);
			}
		}

		private static string CaptureConsole(Action action)
		{
			TextWriter original = Console.Out;
			StringWriter captured = new StringWriter();
			Console.SetOut(captured);
			try
			{
				action();
			}
			finally
			{
				// Restores the console in finally, so a throwing action does not leave later
				// output captured.
				Console.SetOut(original);
			}
			return captured.ToString();
		}

		private static string ReadLogFile()
		{
			// Flushes NLog's targets first, and a log file that does not exist yet reads as empty.
			LogManager.Flush();
			if (!File.Exists(FilePaths.GetPathToLogFile("current_log.txt")))
			{
				return "";
			}
			using FileStream stream = new FileStream(FilePaths.GetPathToLogFile("current_log.txt"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
			return new StreamReader(stream).ReadToEnd();
		}
	}
}
