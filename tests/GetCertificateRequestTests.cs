/*
 * Checks that GetCertificateRequest's string constructor accepts only exact enum member names and
 * defaults the store name to My. It also checks that null arguments raise ArgumentNullException
 * naming the parameter.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Norvira.Certificates.Tests
{
    public class GetCertificateRequestTests
    {
        [Fact]
        public void StringConstructorParsesExactNamesOnly()
        {
            var request = new GetCertificateRequest("CurrentUser", "FindBySubjectName", "Norvira", "Root");
            Assert.Equal(StoreLocation.CurrentUser, request.StoreLocation);
            Assert.Equal(X509FindType.FindBySubjectName, request.FindType);
            Assert.Equal(StoreName.Root, request.StoreName);
            Assert.Equal(StoreName.My, new GetCertificateRequest("CurrentUser", "FindBySubjectName", "Norvira").StoreName);

            // Plain Enum.Parse accepts the numeric and comma-list forms. These must still throw,
            // as must wrong case and the empty string.
            foreach (var storeLocation in new[] { "currentuser", "1", "CurrentUser,LocalMachine", "" })
            {
                Assert.Throws<ArgumentException>(() => new GetCertificateRequest(storeLocation, "FindBySubjectName", "Norvira"));
            }
        }

        [Fact]
        public void NullArgumentsThrowArgumentNullException()
        {
            var exception = Assert.Throws<ArgumentNullException>(() => new GetCertificateRequest(X509FindType.FindBySubjectName, null!));
            // The exception must name "findValue", not just be thrown.
            Assert.Equal("findValue", exception.ParamName);
            Assert.Throws<ArgumentNullException>(() => CertificateHelper.GetCertificate(null!));
        }
    }
}
