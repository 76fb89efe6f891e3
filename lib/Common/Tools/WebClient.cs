using System;
using System.Text;

namespace Common.Tools
{
    /// <summary>
    /// Downloads a URL's body as UTF-8 text with an HTTP GET; errors are thrown to the caller.
    /// </summary>
    public class WebClient : IWebClient
    {
        public string GetString(Uri uri)
        {
            using (var client = new System.Net.WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(uri);
            }
        }
    }
}
