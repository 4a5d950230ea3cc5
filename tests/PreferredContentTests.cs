/*
 * The PreferredContent link: which version it offers, its URL, and its text and class.
 */
using System.IO;
using System.Web.UI;
using Dorvatix.Mobile.MobileChannel.WebControls;
using Xunit;

namespace Dorvatix.Mobile.MobileChannel.Tests
{
    /// <summary>
    /// Renders the control against HttpContext.Current and checks the exact HTML.
    /// </summary>
    public class PreferredContentTests
    {
        private static string Render(PreferredContent control, string userAgent, string query = "x=1", string cookie = null)
        {
            // The returned context is not needed, since the control reads HttpContext.Current.
            Requests.Context(userAgent, query, cookie);
            // FindControl calls EnsureChildControls, so the link is built before rendering. The id
            // matches no control.
            control.FindControl("ensure-child-controls");
            var writer = new StringWriter();
            control.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }

        [Fact]
        public void PhoneIsOfferedTheFullVersion()
        {
            // The existing pct is replaced, not repeated, and "&" is encoded in the href.
            Assert.Equal("<a href=\"/page?x=1&amp;pct=Desktop\">Show full version</a>", Render(new PreferredContent(), Requests.Phone, "x=1&pct=Mobile"));
        }

        /// <summary>
        /// A pct in the query decides over the cookie; the cookie counts only when the query has
        /// none.
        /// </summary>
        [Theory]
        [InlineData("x=1", "DorvatixMobilePreferredContent=Desktop", "pct=Mobile\">Show mobile version<")]
        [InlineData("x=1&pct=Desktop", null, "pct=Mobile\">Show mobile version<")]
        [InlineData("x=1&pct=Mobile", "DorvatixMobilePreferredContent=Desktop", "pct=Desktop\">Show full version<")]
        public void QueryOutranksCookie(string query, string cookie, string expected)
        {
            Assert.Contains(expected, Render(new PreferredContent(), Requests.Phone, query, cookie));
        }

        [Fact]
        public void SetTextsAndClassAreUsedAndEncoded()
        {
            var control = new PreferredContent { DesktopText = "Full <site>", MobileText = "Mobile", CssClass = "switch" };
            // The text is HTML-encoded, and the class attribute appears only when CssClass is set.
            Assert.Equal("<a href=\"/page?x=1&amp;pct=Desktop\" class=\"switch\">Full &lt;site&gt;</a>", Render(control, Requests.Phone));
            control = new PreferredContent { MobileText = "Small & fast" };
            Assert.Contains(">Small &amp; fast</a>", Render(control, Requests.Phone, "pct=Desktop"));
        }

        [Fact]
        public void DesktopRendersNothing()
        {
            // A desktop agent renders nothing, even when asked for the desktop version.
            Assert.Equal("", Render(new PreferredContent(), Requests.Desktop, "pct=Desktop"));
        }
    }
}
