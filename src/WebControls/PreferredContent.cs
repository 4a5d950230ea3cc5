/*
 * Renders a link on mobile devices that switches between the mobile and full site by adding a pct
 * query value to the current URL. It mirrors the channel's decision: a query value wins over the
 * cookie, and the link offers the version not currently chosen. On non-mobile devices the control
 * renders nothing.
 */
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.HtmlControls;
using Dorvatix.Mobile.Core.Extensions;
using Dorvatix.Mobile.MobileChannel.Util;
using EPiServer;

namespace Dorvatix.Mobile.MobileChannel.WebControls
{
    [ToolboxData("<{0}:PreferredContent runat=server></{0}:PreferredContent>")]
    public class PreferredContent : Control
    {
        [Category("Appearance"), DefaultValue(""), Localizable(true), Description("Link text"), Bindable(true)]
        public virtual string DesktopText { get; set; }

        [DefaultValue(""), Description("Link text"), Localizable(true), Bindable(true), Category("Appearance")]
        public virtual string MobileText { get; set; }

        [Localizable(true), Bindable(true), Category("Appearance"), DefaultValue(""), Description("CssClass")]
        public virtual string CssClass { get; set; }

        /// <summary>
        /// Current path and query with any pct value removed, so the link carries exactly one fresh
        /// pct value instead of keeping the old one.
        /// </summary>
        private string Path
        {
            get
            {
                var urlBuilder = new UrlBuilder(HttpContext.Current.Request.Url.PathAndQuery);
                urlBuilder.QueryCollection.Remove(ConstantHelper.PreferredContentType);

                return urlBuilder.ToString();
            }
        }

        protected override void CreateChildControls()
        {
            string url;
            string text;

            var request = HttpContext.Current.Request;
            var ckPct = request.Cookies.Get(ConstantHelper.PreferredContentCookieName);

            if (request.IsMobileDevice())
            {
                // Checked first so a fresh Mobile choice outranks an older Desktop cookie,
                // matching the channel, which rewrites the cookie in the same request; cookie
                // Desktop with ?pct=Mobile shows the full-version link.
                if (request.QueryString.Get(ConstantHelper.PreferredContentType) == "Mobile")
                {
                    text = string.IsNullOrEmpty(DesktopText) ? "Show full version" : DesktopText;
                    url = GetDesktopUrl(Path);
                }
                else if (ckPct != null && ckPct.Value == "Desktop" || request.QueryString.Get(ConstantHelper.PreferredContentType) == "Desktop")
                {
                    text = string.IsNullOrEmpty(MobileText) ? "Show mobile version" : MobileText;
                    url = GetMobileUrl(Path);
                }
                else
                {
                    // With no choice made yet the mobile site is showing, so the full-version link
                    // is offered.
                    text = string.IsNullOrEmpty(DesktopText) ? "Show full version" : DesktopText;
                    url = GetDesktopUrl(Path);
                }
            }
            else
            {
                // Invisible if not a mobile device
                Visible = false;
                return;
            }

            // Invisible if url or text is empty
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(text))
            {
                Visible = false;
                return;
            }

            // InnerText encodes the link text, so it is shown as plain text rather than markup.
            var link = new HtmlGenericControl("a");
            link.Attributes.Add("href", url);

            if (!string.IsNullOrEmpty(CssClass))
                link.Attributes.Add("class", CssClass);

            link.InnerText = text;
            Controls.Add(link);
        }

        private string GetMobileUrl(string url)
        {
            var builder = new UrlBuilder(url);
            builder.QueryCollection.Add(ConstantHelper.PreferredContentType, "Mobile");
            return builder.ToString();
        }

        private string GetDesktopUrl(string url)
        {
            var builder = new UrlBuilder(url);
            builder.QueryCollection.Add(ConstantHelper.PreferredContentType, "Desktop");
            return builder.ToString();
        }
    }
}
