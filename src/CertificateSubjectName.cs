/*
 * Parses an X.500 distinguished name into a fixed set of string properties. The constructor builds
 * a key-to-value dictionary from the name's one-attribute-per-line text form. It then looks up
 * each property by its short and long attribute names. An attribute absent from the name leaves
 * its property null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates
{
    public class CertificateSubjectName
    {
        public CertificateSubjectName(X500DistinguishedName subjectName)
        {
            var subjectLines = GetSubjectDictionary(subjectName);

            CountryCode = GetValue(subjectLines, "C", "CountryName");
            SerialNumber = GetValue(subjectLines, "SerialNumber");
            Locality = GetValue(subjectLines, "L", "Locality");
            Organization = GetValue(subjectLines, "O", "OrganizationName");
            OrganizationalUnit = GetValue(subjectLines, "OU", "OrganizationalUnitName");
            CommonName = GetValue(subjectLines, "CN", "CommonName");
            EmailAddress = GetValue(subjectLines, "E", "EmailAddress");
        }

        public string? CountryCode { get; }
        public string? SerialNumber { get; }
        public string? Locality { get; }
        public string? Organization { get; }
        public string? OrganizationalUnit { get; }
        public string? CommonName { get; }
        public string? EmailAddress { get; }

        /// <summary>
        /// Throws if a line has no '='; a repeated attribute key, e.g. two OU entries, keeps its first
        /// value.
        /// </summary>
        private static IDictionary<string, string> GetSubjectDictionary(X500DistinguishedName subjectName)
        {
            // Format(true) writes one attribute per line. For a line such as CN=Server=1, the key
            // is CN, the text before the first '=', and the value is Server=1, everything after
            // it.
            return subjectName
                .Format(true)
                .Split(
                    new[] { Environment.NewLine },
                    StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Trim())
                .Select(a => new { SubjectLine = a, SplitIndex = a.IndexOf('=') })
                .GroupBy(
                    a => a.SubjectLine.Remove(a.SplitIndex),
                    a => a.SubjectLine.Substring(a.SplitIndex + 1))
                .ToDictionary(a => a.Key, a => a.First());
        }

        private static string? GetValue(IEnumerable<KeyValuePair<string, string>> dictionary, params string[] keys)
        {
            // Keys are compared ignoring case against every alias, so both CN and CommonName fill
            // CommonName. When nothing matches, FirstOrDefault returns null.
            return dictionary
                .Where(a => keys.Any(b => b.Equals(a.Key, StringComparison.InvariantCultureIgnoreCase)))
                .Select(a => a.Value)
                .FirstOrDefault();
        }
    }
}
