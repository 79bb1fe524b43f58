/*
 * Looks up certificates in an X509 certificate store from a GetCertificateRequest and returns one
 * of them. GetCertificate runs the search through GetCertificates, which turns the matches into a
 * list sorted by latest expiry. ThrowForNoOrMultipleCertificatesFound then applies the request's
 * no-match and multiple-match flags before the first entry is picked. The instance methods wrap
 * these static ones for the ICertificateHelper interface.
 */
using Norvira.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates
{
    public class CertificateHelper : ICertificateHelper
    {


        public X509Certificate2? GetCertificateByTypeAndValue(X509FindType type, string certificateFindValue)
        {
            // Uses the two-argument request, so the store stays at its defaults, and turns off
            // both throw flags: no match returns null, and several matches return the one that
            // expires last.
            var request = new GetCertificateRequest(type, certificateFindValue)
            {
                OpenFlags = OpenFlags.OpenExistingOnly,
                ThrowIfNoMatch = false,
                ThrowIfMultiple = false
            };
            return GetCertificate(request);
        }
        /// <summary>
        /// Delegates entirely to X509Certificate2.Verify and its default chain checks.
        /// </summary>
        public bool ValidateCertificatesChain(X509Certificate2 certificate2) => certificate2.Verify();


        public X509Certificate2? GetCertificateByRequest(GetCertificateRequest request)
        {
            Guard.IsNotNull(request, nameof(request));
            return GetCertificate(request);
        }
        

        public static List<X509Certificate2> GetCertificates(GetCertificateRequest request)
        {
            Guard.IsNotNull(request, nameof(request));

            using var store = new X509Store(request.StoreName, request.StoreLocation);

            store.Open(request.OpenFlags);
            // With ValidOnly true, which is the default, Find keeps only the certificates it
            // judges valid.
            var certificates = store.Certificates.Find(request.FindType, request.FindValue, request.ValidOnly);
            store.Close();
            return GetListFromCollection(certificates);
        }

        private static List<X509Certificate2> GetListFromCollection(X509Certificate2Collection certificateCollection)
        {
            var result = new List<X509Certificate2>();

            foreach (var cert in certificateCollection)
            {
                result.Add(cert);
            }

            // Later NotAfter sorts first, so a caller that takes the first entry gets the
            // certificate that expires last.
            return result.OrderByDescending(certificate => certificate.NotAfter).ToList();
        }

        public static X509Certificate2? GetCertificate(GetCertificateRequest request)
        {
            Guard.IsNotNull(request, nameof(request));

            var certificateCollection = GetCertificates(request);
            ThrowForNoOrMultipleCertificatesFound(request, certificateCollection);

            // The list is empty here only when ThrowIfNoMatch is false, and the result is then
            // null.
            return certificateCollection.FirstOrDefault();
        }

        private static void ThrowForNoOrMultipleCertificatesFound(GetCertificateRequest request, List<X509Certificate2> certificateCollection)
        {
            if (certificateCollection.Count == 0 && request.ThrowIfNoMatch)
            {
                throw new Exception("Certifikat blev ikke fundet.");
            }

            if (certificateCollection.Count > 1 && request.ThrowIfMultiple)
            {
                throw new Exception("Mere end ét certifikat blev fundet.");
            }
        }
    }
}
