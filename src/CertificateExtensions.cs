/*
 * Extension methods that parse a certificate's distinguished name into a CertificateSubjectName
 * and test whether a certificate's private key can actually be loaded, not just flagged as
 * present.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates
{
    public static class CertificateExtensions
    {
        public static CertificateSubjectName Normalize(this X500DistinguishedName distinguishedName)
        {
            return new CertificateSubjectName(distinguishedName);
        }

        public static CertificateSubjectName? GetNormalizedSubject(this X509Certificate2? certificate)
        {
            // A null certificate yields null instead of throwing.
            return certificate?.SubjectName.Normalize();
        }

        public static bool CanAccessPrivateKey(this X509Certificate2 certificate)
        {
            if (!certificate.HasPrivateKey)
            {
                // no private key at all
                return false;
            }

            try
            {
                // The public key's algorithm OID picks the matching typed getter; any other
                // algorithm gives null, which returns false.
                var privateKey = certificate.PublicKey.Oid.Value switch
                {
                    "1.2.840.113549.1.1.1" => (AsymmetricAlgorithm?) certificate.GetRSAPrivateKey(),
                    "1.2.840.10040.4.1" => certificate.GetDSAPrivateKey(),
                    "1.2.840.10045.2.1" => certificate.GetECDsaPrivateKey(),
                    _ => null
                };

                return privateKey != null;
            }
            catch (CryptographicException)
            {
                // A getter that throws CryptographicException while loading the key is reported as
                // false rather than passed on.
                return false;
            }
        }
    }
}
