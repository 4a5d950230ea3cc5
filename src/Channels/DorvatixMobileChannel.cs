/*
 * Decides on each request whether the mobile display channel applies. A mobile device is the
 * starting point. A pct query value then overrides it and is stored in a cookie whose lifetime
 * comes from ModuleSettings. Without a query value, an earlier cookie set to Desktop turns the
 * channel off. The PreferredContent control writes the same query value and reads the same cookie,
 * so both must agree on the strings Mobile and Desktop.
 */
using System.Web;
using Dorvatix.Mobile.MobileChannel.Util;
using Dorvatix.Mobile.Core.Extensions;
using EPiServer.Web;

namespace Dorvatix.Mobile.MobileChannel.Channels
{
    public class DorvatixMobileChannel : DisplayChannel
    {
        /// <summary>
        /// Determines whether the channel is valid for the specified context. Also checks if the PreferredContent cookie sign exists.
        /// </summary>
        /// <param name="context">The current HTTP context.</param>
        /// <returns>
        /// 	<c>true</c> if the channel is valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsActive(HttpContextBase context)
        {
            var isMobileDevice = context.Request.IsMobileDevice();
            if (isMobileDevice)
            {
                var qpct = context.Request.QueryString.Get(ConstantHelper.PreferredContentType);
                var ckpct = context.Request.Cookies.Get(ConstantHelper.PreferredContentCookieName);
                // Without a URL no cookie domain can be set, so the check below returns false
                // before any cookie is written, even for a mobile device.
                var domain = context.Request.Url != null ? context.Request.Url.Host : null;
                // A value of 0 yields DateTime.MinValue below, which ASP.NET sends as a session
                // cookie; a value of 30 expires the cookie thirty days from now.
                var cookieExpirationDays = ModuleSettings.Instance.PreferredContentCookieExpiration;


                if (domain == null)
                    return false;

                // A query value takes priority over an existing cookie, and the response cookie is
                // replaced so the choice persists on later requests without the query.
                if (!string.IsNullOrEmpty(qpct))
                {
                    switch (qpct)
                    {
                        case "Mobile":
                            var mobileCookie = new HttpCookie(ConstantHelper.PreferredContentCookieName)
                                                   {
                                                       Secure = false, Value = "Mobile", Domain = context.Request.Url.Host, Expires = cookieExpirationDays !=0? System.DateTime.Now.AddDays(cookieExpirationDays) :System.DateTime.MinValue
                                                   };
                            // Removing before adding leaves the response with a single cookie of
                            // this name.
                            context.Response.Cookies.Remove(ConstantHelper.PreferredContentCookieName);
                            context.Response.Cookies.Add(mobileCookie);
                            return true;
                        case "Desktop":
                            var desktopCookie = new HttpCookie(ConstantHelper.PreferredContentCookieName)
                                                {
                                                    Secure = false, Value = "Desktop", Domain = context.Request.Url.Host,Expires = cookieExpirationDays !=0? System.DateTime.Now.AddDays(cookieExpirationDays): System.DateTime.MinValue
                                                };
                            context.Response.Cookies.Remove(ConstantHelper.PreferredContentCookieName);
                            context.Response.Cookies.Add(desktopCookie);
                            // Stores Desktop and reports the channel inactive, so the full site
                            // renders on this mobile request.
                            return false;
                        // Any other pct value, including a different letter case since the switch
                        // compares exactly, leaves cookies untouched and deactivates the channel.
                        default:
                            return false;
                    }

                    
                }

                // Show desktop version if user selected this preferred content earlier
                if (ckpct != null)
                {
                    // Reached only when no pct query is present; a Mobile cookie or no cookie
                    // falls through to true.
                    if (ckpct.Value == "Desktop")
                        return false;
                }

            }
            
            // For a non-mobile device this is false regardless of query or cookie.
            return isMobileDevice;
        }

        public override string ResolutionId
        {
            get
            {
                // Links the channel to its preview size by type name, matching the Id the
                // resolution builds from GetType().FullName.
                return typeof(DorvatixMobileDisplayResolution).FullName;
            }
        }

        public override string ChannelName
        {
            get { return TagConstants.DorvatixMobile; }
        }

        public override string DisplayName
        {
            get { return "Mobile"; }
        }
    }
}
