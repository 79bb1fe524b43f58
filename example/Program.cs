/*
 * Reads a store location, find type, find value and optional store name from the command line,
 * builds a GetCertificateRequest from them and looks up one certificate through
 * ICertificateHelper. It then prints the certificate's normalized subject fields, expiry,
 * thumbprint, chain validity and private key access. Any exception goes to standard error as its
 * message alone and gives exit code 1.
 */
using System;

namespace Norvira.Certificates.Example
{
    /// <summary>
    /// Usage: Norvira.Certificates.Example.exe storeLocation findType findValue [storeName]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With fewer than three arguments, the usage text is printed before any parsing;
            // arguments past the fourth are ignored.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: Norvira.Certificates.Example.exe storeLocation findType findValue [storeName]");
                return 1;
            }

            try
            {
                // A missing store name is passed as null, which the request turns into
                // StoreName.My. An inexact enum name throws ArgumentException, which is caught
                // below.
                var request = new GetCertificateRequest(args[0], args[1], args[2], args.Length > 3 ? args[3] : null);
                ICertificateHelper helper = new CertificateHelper();
                var certificate = helper.GetCertificateByRequest(request)!;
                var subject = certificate.GetNormalizedSubject()!;

                Console.WriteLine($"C: {subject.CountryCode}");
                Console.WriteLine($"SERIALNUMBER: {subject.SerialNumber}");
                Console.WriteLine($"L: {subject.Locality}");
                Console.WriteLine($"O: {subject.Organization}");
                Console.WriteLine($"OU: {subject.OrganizationalUnit}");
                Console.WriteLine($"CN: {subject.CommonName}");
                Console.WriteLine($"E: {subject.EmailAddress}");
                // The "u" format writes yyyy-MM-dd HH:mm:ssZ without converting NotAfter to UTC.
                Console.WriteLine($"NotAfter: {certificate.NotAfter:u}");
                Console.WriteLine($"Thumbprint: {certificate.Thumbprint}");
                Console.WriteLine($"Chain valid: {helper.ValidateCertificatesChain(certificate)}");
                Console.WriteLine($"Private key accessible: {certificate.CanAccessPrivateKey()}");
                return 0;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                return 1;
            }
        }
    }
}
