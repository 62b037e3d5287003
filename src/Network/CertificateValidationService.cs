/*
 * Decides whether a TLS server certificate is accepted, and hands its private check out as a
 * RemoteCertificateValidationCallback through Callback. Per-host exceptions stored by AddException
 * are looked up during validation from the host of the HttpWebRequest that raised the callback, so
 * they must be added before that request connects. A missing certificate is always rejected, while
 * a name mismatch and the chain errors in suppressedChainStatusErrors are tolerated only for hosts
 * whose exception is true. A rejected chain is written to the log element by element.
 */
using Axis.LoggerRegistryConfig;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace StreamingAssistant.Network
{
    class CertificateValidationService
    {
        /// <summary>
        /// Chain statuses ignored for excepted hosts: certificates outside their validity period
        /// and a root that is not trusted. Any other status flag still rejects the chain.
        /// </summary>
        private X509ChainStatusFlags suppressedChainStatusErrors = X509ChainStatusFlags.NotTimeValid | X509ChainStatusFlags.UntrustedRoot;

        /// <summary>
        /// Keys are compared with the default string comparer, which is ordinal and case-sensitive,
        /// so a host must be stored exactly as it appears in the request address.
        /// </summary>
        private Dictionary<string, bool> hostExceptions = new Dictionary<string, bool>();

        public RemoteCertificateValidationCallback Callback
        {
            // Each read builds a new delegate bound to this instance, so exceptions added after
            // the delegate is taken still apply.
            get { return ValidateServerCertificate; }
        }

        public void AddException(string host, bool allowUntrustedCertificates)
        {
            // Indexer assignment: adding the same host again overwrites the earlier value instead
            // of throwing. Passing false keeps the host under full checking, and a null host
            // throws ArgumentNullException.
            hostExceptions[host] = allowUntrustedCertificates;
        }

        private bool ValidateServerCertificate(
          object sender,
          X509Certificate certificate,
          X509Chain chain,
          SslPolicyErrors sslPolicyErrors)
        {
            // Only an HttpWebRequest sender gives a host to look up. With any other sender the
            // exception stays false and every check applies.
            HttpWebRequest httpWebRequest = sender as HttpWebRequest;

            bool allowUntrustedCertificates = false;

            if (httpWebRequest != null)
            {
                string host = httpWebRequest.Address.Host;
                if (hostExceptions.ContainsKey(host))
                {
                    allowUntrustedCertificates = hostExceptions[host];
                }
            }
            

            // The first matching branch decides. For example, a name mismatch on an excepted host
            // skips the second branch and reaches the chain check; if the chain flag is not set,
            // the certificate is accepted.
            if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
            {
                Log.Error("Certificate not available.");
                return false;
            }
            else if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch) && !allowUntrustedCertificates)
            {
                Log.Error("Certificate name mismatch");
                return false;
            }
            else if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
            {
                // The policy flag alone is not enough to reject, because the element statuses may
                // hold only errors that this host is allowed to ignore.
                bool chainAccepted = CheckX509ChainErrors(chain, allowUntrustedCertificates);

                if (!chainAccepted)
                {
                    Log.Error("Certificate chain errors");
                    LogX509Chain(chain);
                    return false;
                }
            }
            // Reached when there are no error flags, or only tolerated ones.
            return true;
        }

        /// <summary>
        /// Check the chain errors for a given X509Chain.
        /// </summary>
        private bool CheckX509ChainErrors(X509Chain chain, bool allowUntrustedCertificates)
        {
            // Every status of every element must be clear after masking; the first remaining flag
            // rejects the whole chain.
            foreach (X509ChainElement current in chain.ChainElements)
            {
                X509ChainStatus[] elementStatus = ElementStatus(current, chain);

                for (int i = 0; i < elementStatus.Length; i++)
                {
                    X509ChainStatusFlags chainStatus = elementStatus[i].Status;

                    if (allowUntrustedCertificates)
                    {
                        // Example: NotTimeValid | UntrustedRoot masks to NoError and passes, but
                        // RevocationStatusUnknown keeps its bit and the chain is rejected.
                        chainStatus &= ~suppressedChainStatusErrors;
                    }

                    if (chainStatus != X509ChainStatusFlags.NoError)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// An element's own statuses. Mono's chain leaves them out (null), and then the chain's status
        /// stands for the element.
        /// </summary>
        private static X509ChainStatus[] ElementStatus(X509ChainElement element, X509Chain chain)
        {
            return element.ChainElementStatus ?? chain.ChainStatus;
        }

        /// <summary>
        /// Log the information contained in the X509 Certificate Chain.
        /// </summary>
        private void LogX509Chain(X509Chain chain)
        {
            Log.Info("Chain Element Information");
            Log.Info("Number of chain elements: {0}", chain.ChainElements.Count);
            Log.Info("Chain elements synchronized? {0}", chain.ChainElements.IsSynchronized);

            foreach (X509ChainElement current in chain.ChainElements)
            {
                // Uses the same helper as CheckX509ChainErrors, so the logged statuses match the
                // ones that were checked.
                X509ChainStatus[] elementStatus = ElementStatus(current, chain);
                Log.Info("Element issuer name: {0}", current.Certificate.Issuer);
                Log.Info("Element certificate valid until: {0}", current.Certificate.NotAfter);
                Log.Info("Element certificate is valid: {0}", current.Certificate.Verify());
                Log.Info("Element error status length: {0}", elementStatus.Length);
                Log.Info("Element information: {0}", current.Information);
                Log.Info("Number of element extensions: {0}", current.Certificate.Extensions.Count);

                // Per-element statuses are printed only when the chain as a whole reports at least
                // one status.
                if (chain.ChainStatus.Length >= 1)
                {
                    for (int i = 0; i < elementStatus.Length; i++)
                    {
                        Log.Info("{0} - {1}", elementStatus[i].Status.ToString(), elementStatus[i].StatusInformation);
                    }
                }
            }
        }
    }
}
