/*
 * Fetches the product's version list from a web endpoint on a background task and returns one
 * entry. CreateUrl builds the query, RequestProductVersionInfo downloads the XML text, and
 * ParseProductVersionInfo turns each ProductVersion element into a ProductVersion in document
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Xml.Linq;
using System.Threading.Tasks;
using System.Text;

namespace StreamingAssistant.CheckForUpdate
{
    class CheckForUpdateService : ICheckForUpdateService
    {
        public Task<ProductVersion> RequestLatestVersionAsync(Version currentversion, bool initialCheck)
        {
            return Task<ProductVersion>.Factory.StartNew(() =>
            {
                string productInformation = RequestProductVersionInfo(currentversion, initialCheck);
                // Last picks the final element in document order, not the highest version number.
                // The parse step throws when no elements exist, so Last never sees an empty list.
                return ParseProductVersionInfo(productInformation).Last();
            });
        }

        private string RequestProductVersionInfo(Version currentversion, bool initialCheck)
        {
            Uri url = CreateUrl(currentversion, initialCheck);

            WebClient downloadClient = new WebClient();
            // DownloadString blocks, but it runs inside the task started above, so any download
            // failure surfaces through the returned task.
            return downloadClient.DownloadString(url.ToString());
        }

        private IEnumerable<ProductVersion> ParseProductVersionInfo(string productInfo)
        {
            var elements = XDocument.Load(new StringReader(productInfo)).Descendants("ProductVersion");
            // With no ProductVersion elements, this makes the task fault with this message.
            if (elements.Count() == 0)
            {
                throw new Exception("Could not find product version element");
            }

            IList<ProductVersion> versions = new List<ProductVersion>();
            foreach (var productVersion in elements)
            {
                // Each element needs Version, ReleaseDate and Link attributes. A missing attribute
                // makes Value throw on null, and malformed text throws from the Version,
                // DateTime.Parse or Uri constructors.
                var version = new ProductVersion(
                    new Version(productVersion.Attribute("Version").Value),
                    DateTime.Parse(productVersion.Attribute("ReleaseDate").Value),
                    new Uri(productVersion.Attribute("Link").Value));

                versions.Add(version);
            }
            return versions;
        }

        private Uri CreateUrl(Version currentversion, bool initialCheck)
        {            
            var baseUrlBuilder = new StringBuilder();
            baseUrlBuilder.AppendFormat(
                "http://www.vendor.example/r?keyword=prodversion&product=asa&current={0}&os={1}&lang={2}",
                currentversion, Environment.OSVersion.Version, "en");
            if (initialCheck)
            {
                // The initial flag is sent as a bare key with no value.
                baseUrlBuilder.Append("&initial");
            }
            return new Uri(baseUrlBuilder.ToString());
        }
    }

    class ProductVersion
    {
        public ProductVersion(Version version, DateTime publicationDate, Uri link)
        {
            Version = version;
            PublicationDate= publicationDate;
            Link = link;
        }

        public Version Version { get;  private set; }

        public DateTime PublicationDate { get;  private set; }

        public Uri Link { get;  private set; }
    }
}
