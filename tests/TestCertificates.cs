using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates.Tests
{
    /// <summary>
    /// The self-signed RSA test certificates in Certificates/ (A expires after B), and CAs from
    /// Mono's LocalMachine Root store, which the system CA bundle trusts.
    /// </summary>
    internal static class TestCertificates
    {
        public static X509Certificate2 A => Load("norvira-a.pfx");

        public static X509Certificate2 B => Load("norvira-b.pfx");

        public static X509Certificate2 FromRoot(string subjectName)
        {
            using var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            return store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false)[0];
        }

        private static X509Certificate2 Load(string fileName)
        {
            return new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates", fileName), "");
        }
    }

    /// <summary>
    /// Puts certificates into a store and takes them out again on Dispose.
    /// </summary>
    internal sealed class StoredCertificates : IDisposable
    {
        private readonly X509Store _store;
        private readonly X509Certificate2Collection _certificates;

        public StoredCertificates(StoreName storeName, StoreLocation storeLocation, params X509Certificate2[] certificates)
        {
            _store = new X509Store(storeName, storeLocation);
            _store.Open(OpenFlags.ReadWrite);
            _certificates = new X509Certificate2Collection(certificates);
            _store.AddRange(_certificates);
        }

        public void Dispose()
        {
            _store.RemoveRange(_certificates);
            _store.Close();
        }
    }
}
