/*
 * Abstracts certificate lookup and chain validation so callers can swap CertificateHelper for a
 * test fake.
 */
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates
{
    public interface ICertificateHelper
    {
        X509Certificate2? GetCertificateByRequest(GetCertificateRequest request);
        X509Certificate2? GetCertificateByTypeAndValue(X509FindType type, string certificateFindValue);
        bool ValidateCertificatesChain(X509Certificate2 certificate2);
    }
}
