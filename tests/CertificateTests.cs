/*
 * Checks the certificate extension methods and the helper against the test certificate files and
 * CAs from the machine Root store. They cover subject normalization by key, null certificates and
 * repeated keys, private key access, chain validation and the fake helper that returns its
 * attached certificate.
 */
using System.Security.Cryptography.X509Certificates;
using Norvira.Certificates.Test;
using Xunit;

namespace Norvira.Certificates.Tests
{
    public class CertificateTests
    {
        [Fact]
        public void SubjectFieldsAreReadByKey()
        {
            var subject = TestCertificates.A.GetNormalizedSubject()!;

            Assert.Equal("DK", subject.CountryCode);
            // The surrounding quotes are part of the expected value, so the serial number is
            // returned as it appears in the formatted name and is not unquoted.
            Assert.Equal("\"CVR:1234=UID:99\"", subject.SerialNumber);
            Assert.Equal("Aarhus", subject.Locality);
            Assert.Equal("Norvira", subject.Organization);
            Assert.Equal("Test", subject.OrganizationalUnit);
            Assert.Equal("Norvira Test A", subject.CommonName);
            Assert.Equal("test@norvira.example", subject.EmailAddress);
        }

        [Fact]
        public void SubjectWithoutFieldOrCertificateOrWithRepeatedKey()
        {
            Assert.Null(TestCertificates.B.GetNormalizedSubject()!.CountryCode);
            // A null certificate gives a null subject rather than throwing.
            Assert.Null(((X509Certificate2?) null).GetNormalizedSubject());

            // Mono's Format(true) writes this name from CN down, so OU=B is the first OU line.
            var repeated = new X500DistinguishedName("DC=com, DC=example, OU=A, OU=B, CN=Norvira").Normalize();
            Assert.Equal("B", repeated.OrganizationalUnit);
            Assert.Equal("Norvira", repeated.CommonName);
        }

        [Fact]
        public void PrivateKeyIsAccessibleOnlyWithTheKey()
        {
            var withKey = TestCertificates.A;

            Assert.True(withKey.CanAccessPrivateKey());
            // Building a certificate from RawData keeps only the public part, so the same
            // certificate without its key must report false.
            Assert.False(new X509Certificate2(withKey.RawData).CanAccessPrivateKey());
        }

        [Fact]
        public void ChainIsValidOnlyForTrustedCertificate()
        {
            ICertificateHelper helper = new CertificateHelper();

            // A CA taken from the trusted Root store builds a valid chain. Self-signed A is in no
            // trusted store, so its chain fails.
            Assert.True(helper.ValidateCertificatesChain(TestCertificates.FromRoot("DigiCert Assured ID Root CA")));
            Assert.False(helper.ValidateCertificatesChain(TestCertificates.A));
        }

        [Fact]
        public void FakeReturnsAttachedCertificate()
        {
            var certificate = TestCertificates.A;
            ICertificateHelper fake = new FakeCertificateHelperWithAttachedCertificate(certificate);

            // The find values match nothing, so the fake ignores the request and returns the very
            // instance it was given.
            Assert.Same(certificate, fake.GetCertificateByRequest(new GetCertificateRequest(X509FindType.FindByThumbprint, "none")));
            Assert.Same(certificate, fake.GetCertificateByTypeAndValue(X509FindType.FindBySubjectName, "none"));
            Assert.True(fake.ValidateCertificatesChain(certificate));
            Assert.False(new FakeCertificateHelperWithAttachedCertificate(certificate, false).ValidateCertificatesChain(certificate));
        }
    }
}
