/*
 * Holds the name the mobile channel reports as ChannelName.
 */
namespace Dorvatix.Mobile.MobileChannel.Util
{
    public class TagConstants
    {
        public const string DorvatixMobile = "Dorvatix.Mobile";
    }
}
