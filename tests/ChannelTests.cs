/*
 * The channel's decision per request, its identity and preview size, and the settings it reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Dorvatix.Mobile.Core.Extensions;
using Dorvatix.Mobile.MobileChannel.Channels;
using Dorvatix.Mobile.MobileChannel.Util;
using EPiServer.Events.Clients;
using EPiServer.PlugIn;
using EPiServer.Web;
using Xunit;

namespace Dorvatix.Mobile.MobileChannel.Tests
{
    /// <summary>
    /// Runs each channel decision on a real System.Web request built by Requests, and reads
    /// settings saved through the same process-wide PlugInSettings store, so results depend on the
    /// last SaveLifetime call.
    /// </summary>
    public class ChannelTests
    {
        /// <summary>
        /// Save replaces the whole value dictionary stored for ModuleSettings and then raises
        /// SettingsChanged, so the lifetime is the only stored property after each call.
        /// </summary>
        private static void SaveLifetime(int days)
        {
            PlugInSettings.Save(typeof(ModuleSettings), new Dictionary<string, object> { { "PreferredContentCookieExpiration", days } });
        }

        /// <summary>
        /// The channel takes HttpContextBase, so the real HttpContext is wrapped here.
        /// </summary>
        private static bool IsActive(HttpContext context)
        {
            return new DorvatixMobileChannel().IsActive(new HttpContextWrapper(context));
        }

        /// <summary>
        /// The Phone agent contains "iPhone" and "Mobile", and with no query or cookie the test
        /// expects the channel to be on.
        /// </summary>
        [Fact]
        public void PhoneGetsTheMobileChannel()
        {
            Assert.True(IsActive(Requests.Context(Requests.Phone)));
        }

        /// <summary>
        /// With 30 days and pct=Mobile the channel turns on and the cookie expires about thirty
        /// days from now; with 0 days and pct=Desktop it turns off and Expires stays
        /// DateTime.MinValue, which makes a session cookie.
        /// </summary>
        [Theory]
        [InlineData(30, "Mobile", true)]
        [InlineData(0, "Desktop", false)]
        public void PctIsStoredInOneCookieWithTheStoredLifetime(int days, string pct, bool active)
        {
            SaveLifetime(days);
            var context = Requests.Context(Requests.Phone, "pct=" + pct);

            Assert.Equal(active, IsActive(context));
            var cookie = context.Response.Cookies.Get("DorvatixMobilePreferredContent");
            Assert.Single(context.Response.Cookies.AllKeys);
            Assert.Equal(pct, cookie.Value);
            Assert.Equal(context.Request.Url.Host, cookie.Domain);
            var expected = days == 0 ? DateTime.MinValue : DateTime.Now.AddDays(days);
            // DateTime.Now is read after the channel ran, so a minute either way is allowed.
            Assert.InRange((cookie.Expires - expected).TotalMinutes, -1, 1);
        }

        /// <summary>
        /// "mobile" in lower case matches neither value, so it writes no cookie. A Desktop cookie
        /// turns a phone off, and pct=Mobile cannot turn on a desktop agent.
        /// </summary>
        [Fact]
        public void OtherPctOrDesktopCookieOrDesktopAgentTurnsTheChannelOff()
        {
            var otherPct = Requests.Context(Requests.Phone, "pct=mobile");
            Assert.False(IsActive(otherPct));
            Assert.Empty(otherPct.Response.Cookies.AllKeys);
            Assert.False(IsActive(Requests.Context(Requests.Phone, "", "DorvatixMobilePreferredContent=Desktop")));
            Assert.True(IsActive(Requests.Context(Requests.Phone, "", "DorvatixMobilePreferredContent=Mobile")));
            Assert.False(IsActive(Requests.Context(Requests.Desktop, "pct=Mobile")));
        }

        [Fact]
        public void ChannelNamesItselfAndItsPreviewResolution()
        {
            var channel = new DorvatixMobileChannel();
            // Single throws unless exactly one IDisplayResolution type in the channel's assembly
            // has the channel's ResolutionId; each is built through its parameterless constructor.
            var resolution = typeof(DorvatixMobileChannel).Assembly.GetTypes()
                .Where(t => typeof(IDisplayResolution).IsAssignableFrom(t))
                .Select(t => (IDisplayResolution)Activator.CreateInstance(t))
                .Single(r => r.Id == channel.ResolutionId);

            Assert.Equal("Dorvatix.Mobile", channel.ChannelName);
            Assert.Equal("Mobile", channel.DisplayName);
            Assert.Equal(320, resolution.Width);
            Assert.Equal(480, resolution.Height);
        }

        [Fact]
        public void SavedSettingsResetTheCachedInstance()
        {
            var broadcasts = 0;
            // Event.Get returns one shared object per id, so this handler sees every raise of that
            // event in the process, including those from earlier saves here.
            Event.Get(new Guid("041e847d-e44f-475b-96a2-4310fc75a49d")).Raised += (sender, e) => broadcasts++;
            SaveLifetime(5);
            var settings = ModuleSettings.Instance;
            Assert.Equal(5, settings.PreferredContentCookieExpiration);
            Assert.Same(settings, ModuleSettings.Instance);

            SaveLifetime(9);
            Assert.Equal(9, ModuleSettings.Instance.PreferredContentCookieExpiration);

            // Each reset builds a new instance; one change is still broadcast once.
            broadcasts = 0;
            // Saving the same value again still counts as one change.
            SaveLifetime(9);
            Assert.Equal(1, broadcasts);
        }

        [Theory]
        [InlineData(Requests.Phone, true)]
        [InlineData("Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X)", true)]
        [InlineData(Requests.Desktop, false)]
        [InlineData(null, false)]
        public void IsMobileDeviceReadsTheUserAgent(string userAgent, bool mobile)
        {
            // A null agent is false through the null check in IsMobileDevice, not through the name
            // search.
            Assert.Equal(mobile, Requests.Context(userAgent).Request.IsMobileDevice());
        }
    }
}
