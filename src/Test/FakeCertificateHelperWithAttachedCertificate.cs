/*
 * Test double for ICertificateHelper that ignores every lookup argument and returns the
 * certificate given to its constructor. Chain validation reports a fixed result.
 */
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates.Test
{
    public class FakeCertificateHelperWithAttachedCertificate : ICertificateHelper
    {
        private readonly X509Certificate2 _certificateToReturn;
        /// <summary>
        /// Defaults to true, so with the one-argument constructor every chain check passes.
        /// </summary>
        private bool _isCertificatesChainValid = true;

        public FakeCertificateHelperWithAttachedCertificate(X509Certificate2 certificateToReturn)
        {
            _certificateToReturn = certificateToReturn;
        }
        public FakeCertificateHelperWithAttachedCertificate(X509Certificate2 certificateToReturn, bool isCertificateValid)
        {
            _certificateToReturn = certificateToReturn;
            _isCertificatesChainValid = isCertificateValid;
        }

        /// <summary>
        /// Declared non-nullable, which still satisfies the interface's nullable return type.
        /// </summary>
        public X509Certificate2 GetCertificateByRequest(GetCertificateRequest request) => _certificateToReturn;

        public X509Certificate2 GetCertificateByTypeAndValue(X509FindType type, string certificateFindValue) => _certificateToReturn;

        public bool ValidateCertificatesChain(X509Certificate2 certificate2) => _isCertificatesChainValid;
    }
}
