/*
 * Tells from a request's User-Agent whether the visitor uses a mobile device, phone or tablet.
 * The channel and the PreferredContent control both ask it, so they agree on who is mobile.
 */
using System;
using System.Linq;
using System.Web;

namespace Dorvatix.Mobile.Core.Extensions
{
    public static class HttpRequestExtensions
    {
        private static readonly string[] MobileAgents =
        {
            "Mobile", "Android", "iPhone", "iPad", "iPod", "Windows Phone", "BlackBerry", "Opera Mini"
        };

        /// <summary>
        /// True when the User-Agent contains, ignoring case, a mobile device's name; false without one.
        /// </summary>
        public static bool IsMobileDevice(this HttpRequestBase request)
        {
            var userAgent = request.UserAgent;
            return userAgent != null
                   && MobileAgents.Any(name => userAgent.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Hands the request on to IsMobileDevice on HttpRequestBase.
        /// </summary>
        public static bool IsMobileDevice(this HttpRequest request)
        {
            return new HttpRequestWrapper(request).IsMobileDevice();
        }
    }
}
