/*
 * Adds test certificates to real CurrentUser or LocalMachine stores through StoredCertificates and
 * checks how CertificateHelper finds them. The cases cover a single match, several matches, no
 * match, sort order, the by-type-and-value lookup in LocalMachine My, and a request built from a
 * client certificate configuration element. Each using var removes the added certificates when its
 * test method returns.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Configuration;
using Xunit;

namespace Norvira.Certificates.Tests
{
    /// <summary>
    /// Tests of one class run one after another, so no test sees another's stored certificates.
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// A and B are self-signed and untrusted, so ValidOnly must be off for them to be found at
        /// all.
        /// </summary>
        private static GetCertificateRequest Request(string subjectName) =>
            new GetCertificateRequest(StoreLocation.CurrentUser, X509FindType.FindBySubjectName, subjectName) { ValidOnly = false };

        [Fact]
        public void GetCertificateByRequestFindsStoredCertificate()
        {
            using var stored = new StoredCertificates(StoreName.My, StoreLocation.CurrentUser, TestCertificates.A);
            ICertificateHelper helper = new CertificateHelper();

            Assert.Equal(TestCertificates.A.Thumbprint, helper.GetCertificateByRequest(Request("Norvira Test A"))!.Thumbprint);
        }

        [Fact]
        public void SeveralMatchesThrowOrGiveTheLatestExpiring()
        {
            // Both subjects contain "Norvira Test", and subject-name search matches substrings. B
            // is added first, so the order seen later comes from sorting, not from insertion.
            using var stored = new StoredCertificates(StoreName.My, StoreLocation.CurrentUser, TestCertificates.B, TestCertificates.A);

            // Assert.Throws<Exception> demands exactly Exception, not a subclass, along with this
            // exact message.
            var exception = Assert.Throws<Exception>(() => CertificateHelper.GetCertificate(Request("Norvira Test")));
            Assert.Equal("Mere end ét certifikat blev fundet.", exception.Message);
            var request = Request("Norvira Test");
            request.ThrowIfMultiple = false;
            // With ThrowIfMultiple off, the match with the latest NotAfter is returned, which is
            // A.
            Assert.Equal(TestCertificates.A.Thumbprint, CertificateHelper.GetCertificate(request)!.Thumbprint);
        }

        [Fact]
        public void NoMatchThrowsOrGivesNull()
        {
            using var stored = new StoredCertificates(StoreName.My, StoreLocation.CurrentUser, TestCertificates.A);

            // Only A is stored, so "Norvira Test B" matches nothing.
            var exception = Assert.Throws<Exception>(() => CertificateHelper.GetCertificate(Request("Norvira Test B")));
            Assert.Equal("Certifikat blev ikke fundet.", exception.Message);
            var request = Request("Norvira Test B");
            request.ThrowIfNoMatch = false;
            Assert.Null(CertificateHelper.GetCertificate(request));

            // ValidOnly keeps its default here. A is stored and matches by name but is untrusted,
            // so it is filtered out and the result is null, which shows the default filters
            // invalid certificates.
            var validOnly = new GetCertificateRequest(StoreLocation.CurrentUser, X509FindType.FindBySubjectName, "Norvira Test A") { ThrowIfNoMatch = false };
            Assert.Null(CertificateHelper.GetCertificate(validOnly));
        }

        [Fact]
        public void GetCertificatesSortsLatestExpiryFirst()
        {
            using var stored = new StoredCertificates(StoreName.My, StoreLocation.CurrentUser, TestCertificates.B, TestCertificates.A);

            var certificates = CertificateHelper.GetCertificates(Request("Norvira Test"));
            // A expires after B, so A comes first even though it was added second.
            Assert.Equal(new[] { TestCertificates.A.Thumbprint, TestCertificates.B.Thumbprint }, certificates.ConvertAll(c => c.Thumbprint));
            // No match gives an empty list, not an exception.
            Assert.Empty(CertificateHelper.GetCertificates(Request("Norvira Nothing")));
        }

        [Fact]
        public void GetCertificateByTypeAndValueSearchesLocalMachineMyLeniently()
        {
            var rootCa = TestCertificates.FromRoot("DigiCert Assured ID Root CA");
            var rootG2 = TestCertificates.FromRoot("DigiCert Assured ID Root G2");
            // A is added from RawData, so this store holds it without a private key.
            using var stored = new StoredCertificates(StoreName.My, StoreLocation.LocalMachine, rootCa, rootG2, new X509Certificate2(TestCertificates.A.RawData));
            ICertificateHelper helper = new CertificateHelper();

            Assert.Equal(rootCa.Thumbprint, helper.GetCertificateByTypeAndValue(X509FindType.FindByThumbprint, rootCa.Thumbprint)!.Thumbprint);
            // The name matches both CAs, yet no exception is thrown and G2 is the expected result.
            Assert.Equal(rootG2.Thumbprint, helper.GetCertificateByTypeAndValue(X509FindType.FindBySubjectName, "DigiCert Assured ID Root")!.Thumbprint);
            // A is present but untrusted, and the lookup gives null rather than throwing.
            Assert.Null(helper.GetCertificateByTypeAndValue(X509FindType.FindBySubjectName, "Norvira Test A"));
        }

        [Fact]
        public void RequestFromClientCertificateElementFindsCertificate()
        {
            using var stored = new StoredCertificates(StoreName.TrustedPeople, StoreLocation.CurrentUser, TestCertificates.A);
            var element = new X509InitiatorCertificateClientElement
            {
                X509FindType = X509FindType.FindByThumbprint,
                FindValue = TestCertificates.A.Thumbprint,
                StoreName = StoreName.TrustedPeople,
                StoreLocation = StoreLocation.CurrentUser
            };

            // A is untrusted, so ValidOnly is turned off as in Request.
            var request = new GetCertificateRequest(element) { ValidOnly = false };

            // Found only when find type, find value, store name and store location are all carried over.
            Assert.Equal(TestCertificates.A.Thumbprint, CertificateHelper.GetCertificate(request)!.Thumbprint);
        }
    }
}
