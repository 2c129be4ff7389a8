/*
 * Decides whether a server's TLS certificate is accepted, using a signature that fits .NET's
 * remote certificate validation callback. A certificate with no policy errors is accepted as it
 * is. If the only errors are chain errors, a chain is rebuilt with a root certificate read from
 * the configured file path. The certificate is then accepted only if that chain ends at that same
 * root and reports no statuses beyond a short tolerated set.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Interplanetary
{
    public class CertificatePolicy {
        /// <summary>
        /// Path to the certificate file that is read whenever a chain has to be rebuilt.
        /// </summary>
        private string m_pathToRootCertificate;

        public CertificatePolicy (string pathToRootCertificate) {
            m_pathToRootCertificate = pathToRootCertificate;
        }

        /// <summary>
        /// Name mismatch, a missing certificate or a null chain all leave the result false; only
        /// chain errors can be turned into acceptance.
        /// </summary>
        public bool ValidateServerCertificate (Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            Log my_logger = new Log ("certificate_policy");
            bool errorResolved = false;

            // The platform's own validation already passed, so the root file is not read.
            if (sslPolicyErrors == SslPolicyErrors.None) {
                errorResolved = true;
            } else if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) == 0
                       && certificate != null && chain != null) {
                // The root is read from disk on each validation that reaches this branch.
                X509Certificate2 localCertificate = new X509Certificate2 (X509Certificate.CreateFromCertFile (m_pathToRootCertificate));
                X509Certificate2 serverCertificate = new X509Certificate2 (certificate);
                bool chainBuilt = false;
                try {
                    chain.ChainPolicy.ExtraStore.Add (localCertificate);
                    // This lets Build succeed when the file's root is absent from the system trust
                    // store; the thumbprint check below limits acceptance to that root.
                    chain.ChainPolicy.VerificationFlags |= X509VerificationFlags.AllowUnknownCertificateAuthority;
                    // If Build throws, chainBuilt stays false and the certificate is rejected.
                    chainBuilt = chain.Build (serverCertificate);
                } catch (Exception) {
                }

                X509ChainElementCollection elements = chain.ChainElements;
                // The last chain element is the root end, so a chain ending at any other root is
                // rejected even when it built.
                if (chainBuilt && elements.Count > 0
                    && string.Equals (elements[elements.Count - 1].Certificate.Thumbprint, localCertificate.Thumbprint, StringComparison.OrdinalIgnoreCase)) {
                    errorResolved = true;
                    foreach (X509ChainStatus chainStatus in chain.ChainStatus) {
                        // UntrustedRoot is expected because the root is only in ExtraStore, and
                        // RevocationStatusUnknown is tolerated; any other status, for example an
                        // expired certificate, rejects.
                        if (chainStatus.Status != X509ChainStatusFlags.RevocationStatusUnknown
                            && chainStatus.Status != X509ChainStatusFlags.UntrustedRoot
                            && chainStatus.Status != X509ChainStatusFlags.NoError) {
                            errorResolved = false;
                            break;
                        }
                    }
                }
            }

            return errorResolved;
        }
    }
}
