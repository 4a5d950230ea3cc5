/*
 * Supplies a fixed preview screen size for the mobile channel, identified by its full type name
 * and reporting width 320 and height 480.
 */
using EPiServer.Web;

namespace Dorvatix.Mobile.MobileChannel.Util
{
    internal class DorvatixMobileDisplayResolution : IDisplayResolution
    {
        public string Id
        {
            get { return GetType().FullName; }
        }

        public string Name
        {
            get { return "Mobile (480x320)"; }
        }

        public int Width
        {
            get { return 320; }
        }

        public int Height
        {
            get { return 480; }
        }
    }
}
