/*
 * Builds real System.Web requests for the tests: a worker request that supplies the User-Agent,
 * the query and the cookies, wrapped in an HttpContext that also becomes HttpContext.Current.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorvatix.Mobile.MobileChannel.Tests
{
    internal class Requests : SimpleWorkerRequest
    {
        public const string Phone = "Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) Mobile/15E148";
        public const string Desktop = "Mozilla/5.0 (Windows NT 10.0; Win64; x64) Chrome/120.0";

        private readonly string _userAgent;
        private readonly string _cookie;

        static Requests()
        {
            // Outside a web host System.Web has no application root or path mapping, both of which
            // it needs to read its configuration when a cookie is made.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        private Requests(string userAgent, string query, string cookie)
            : base("/", Directory.GetCurrentDirectory(), "page", query, new StringWriter())
        {
            _userAgent = userAgent;
            _cookie = cookie;
        }

        public override string GetKnownRequestHeader(int index)
        {
            if (index == HeaderUserAgent)
                return _userAgent;
            return index == HeaderCookie ? _cookie : base.GetKnownRequestHeader(index);
        }

        public override string MapPath(string virtualPath)
        {
            return Directory.GetCurrentDirectory();
        }

        public static HttpContext Context(string userAgent, string query = "", string cookie = null)
        {
            HttpContext.Current = new HttpContext(new Requests(userAgent, query, cookie));
            return HttpContext.Current;
        }
    }
}
