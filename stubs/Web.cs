/*
 * Stands in for the CMS host: the display channel and preview resolution types that the plug-in
 * implements, and the UrlBuilder that edits a URL's query.
 */
using System.Collections.Specialized;
using System.Web;

namespace EPiServer.Web
{
    /// <summary>
    /// A channel the host asks on each request whether it applies.
    /// </summary>
    public abstract class DisplayChannel
    {
        public abstract bool IsActive(HttpContextBase context);

        public abstract string ResolutionId { get; }

        public abstract string ChannelName { get; }

        public abstract string DisplayName { get; }
    }

    /// <summary>
    /// A screen size the host previews a channel at.
    /// </summary>
    public interface IDisplayResolution
    {
        string Id { get; }

        string Name { get; }

        int Width { get; }

        int Height { get; }
    }
}

namespace EPiServer
{
    /// <summary>
    /// A path with its parsed, editable query.
    /// </summary>
    public class UrlBuilder
    {
        private readonly string _path;

        public UrlBuilder(string url)
        {
            var queryStart = url.IndexOf('?');
            _path = queryStart < 0 ? url : url.Substring(0, queryStart);
            QueryCollection = HttpUtility.ParseQueryString(queryStart < 0 ? "" : url.Substring(queryStart + 1));
        }

        public NameValueCollection QueryCollection { get; private set; }

        /// <summary>
        /// The path with the query rebuilt and URL-encoded; no '?' when the query is empty.
        /// </summary>
        public override string ToString()
        {
            var query = QueryCollection.ToString();
            return query.Length == 0 ? _path : _path + "?" + query;
        }
    }
}
