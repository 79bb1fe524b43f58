/*
 * Holds the settings for a certificate store lookup: where to look, what to match and how
 * strictly. Constructors accept enum values, string names or a WCF client certificate
 * configuration element. FindType and FindValue are fixed at construction. The store, throw flags,
 * open flags and ValidOnly can be changed afterwards, as CertificateHelper does with an object
 * initializer.
 */
using Norvira.General;
using System.Security.Cryptography.X509Certificates;

namespace Norvira.Certificates
{
    using System.ServiceModel.Configuration;

    public class GetCertificateRequest
    {
        public GetCertificateRequest(
            X509InitiatorCertificateClientElement clientElement)
            : this(clientElement.X509FindType, clientElement.FindValue)
        {
            // Runs after the chained constructor and replaces the My and LocalMachine defaults
            // with the configured store.
            this.StoreName = clientElement.StoreName;
            this.StoreLocation = clientElement.StoreLocation;
        }
        public GetCertificateRequest(string storeLocation, string findType, object findValue, string? storeName = null)
        {
            Guard.IsNotNull(findValue, nameof(findValue));
            this.StoreLocation = EnumExtensions.ParseToEnumStrict<StoreLocation>(storeLocation);
            this.FindType = EnumExtensions.ParseToEnumStrict<X509FindType>(findType);
            this.FindValue = findValue;
            // A null storeName falls back to My instead of being parsed.
            this.StoreName = storeName != null ? EnumExtensions.ParseToEnumStrict<StoreName>(storeName) : StoreName.My;
        }
        public GetCertificateRequest(StoreLocation storeLocation, X509FindType findType, object findValue, StoreName? storeName = null)
        {
            Guard.IsNotNull(findValue, nameof(findValue));
            this.StoreLocation = storeLocation;
            this.FindType = findType;
            this.FindValue = findValue;
            this.StoreName = storeName ?? StoreName.My;
        }
        public GetCertificateRequest(X509FindType findType, object findValue)
        {
            Guard.IsNotNull(findValue, nameof(findValue));
            this.FindType = findType;
            this.FindValue = findValue;
        }

        public StoreName StoreName { get; set; } = StoreName.My;

        public StoreLocation StoreLocation { get; set; } = StoreLocation.LocalMachine;

        public X509FindType FindType { get; }

        public object FindValue { get; }

        /// <summary>
        /// With these defaults, CertificateHelper throws when it finds zero or several
        /// certificates, rather than returning null or the first match.
        /// </summary>
        public bool ThrowIfMultiple { get; set; } = true;

        public bool ThrowIfNoMatch { get; set; } = true;

        public OpenFlags OpenFlags { get; set; } = OpenFlags.ReadOnly;

        public bool ValidOnly { get; set; } = true;
    }
}
